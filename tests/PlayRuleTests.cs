/*
 * Starts the game through the Game harness with a save edited by WithSave, an optional clock hour
 * and a script of steps such as wait, click, scroll, key, pause and resume. Each test then checks
 * the fisher, spawner, album, event, background or popup objects it finds in the scene. Blocks
 * passed to Game.Run make changes or call events directly, Game.Field and Game.Call reach members
 * by name, and Game.Data is the live save, so a test can change flags mid-run. Deep in metres
 * follows the test data as 10 × DeepLevel + 50: level 10 is 150, 15 is 200, 20 is 250 and 25 is
 * 300.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on: profit, dive speed, spawns, album, events, time of day,
/// back key and offline pay, each played on the game scene or called on a state set up for it.</summary>
public class PlayRuleTests
{
    /// <summary>
    /// An expression-bodied property, so it is looked up anew on each use and reads the fisher of
    /// whichever game is running.
    /// </summary>
    static Fisher Fisher => Game.Find<Fisher>();

    /// <summary>
    /// Every fish object in the scene with this id, including one-off specials.
    /// </summary>
    static FishObject[] Fish(string id) => Game.FindAll<FishObject>().Where(f => f.ID == id).ToArray();

    /// <summary>
    /// Specials are the fish whose Index is −1; SingleOrDefault gives null when none spawned and
    /// throws if two did.
    /// </summary>
    static FishObject Special(string id) => Fish(id).SingleOrDefault(f => f.Index == -1);

    // Golden ×2 and always-double ×2 stack (money, labels, total); rewards sort ascending by profit, golden doubled.
    [Fact]
    public void CatchProfitStacksBothDoublingsAndSortsAscendingWithGoldenDoubled()
    {
        using var game = new Game().WithSave(d =>
        {
            d.RewardLevel = 5;
            d.HaveFishList.AddRange(new[] { "Fish2", "Fish5", "Fish7", "Fish8" });
        }).Start("wait 0.5");
        game.Run(() =>
        {
            var spawner = Game.Find<FishSpawner>();
            foreach (var id in new[] { "Fish8", "Fish5", "Fish2", "Fish7" })
            {
                // The null check skips empty entries of FishObjectsCommon; First throws if the
                // spawner holds no fish of that id.
                var fish = spawner.FishObjectsCommon.First(f => f != null && f.ID == id);
                Assert.False(fish.IsGolden);
                // Only Fish5 turns golden, so its 12 becomes 24 and it sorts after Fish7 (22) and
                // before Fish8 (30).
                if (id == "Fish5")
                {
                    fish.SetGolden();
                }
                Fisher.AddFishList(fish, out _);
            }
            // Raised before TotalMath runs; the asserted 174 is the 87 of the four catches doubled
            // by this flag.
            PlayerPrefsManager.IsAlwaysDouble = true;
            Fisher.TotalMath();
        });

        // Fish8 30, Fish5 12 golden, Fish2 11, Fish7 22: 2 × (30 + 24 + 11 + 22).
        Assert.Equal(174, Game.Data.Money);
        // Reads the private catch list by name and keeps only the ids, to check the ascending
        // order.
        var order = ((List<GetFishState>)Game.Field(Fisher, "GetFishStateList")).Select(s => s.ID);
        Assert.Equal(new[] { "Fish2", "Fish7", "Fish5", "Fish8" }, order);
        // Gives the reward rows time to appear before their labels are read.
        game.Do("wait 0.7");
        var labels = Game.FindAll<RewardElement>().Select(e => ((Text)Game.Field(e, "TextProfit")).text).ToArray();
        // Fish5 golden: 12 × 2 = 24, doubled again by always-double to 48.
        Assert.Contains("+$48", labels);
        // With always-double on, the total shows in PopupTotalNoDouble, whose Earn holds the
        // already doubled 174.
        game.Do("until PopupTotalNoDouble");
        Assert.Equal(174L, Game.Field(Game.Find<PopupTotalNoDouble>(), "Earn"));
        // Waits for the fisher to be Idle again before the game is disposed.
        game.Do("until Idle");
    }

    // Dive speed is unchanged before album page 2 is claimed, then speed × (1 + speed/100 × Deep/600).
    [Fact]
    public void DeepDifferentSpeedGrowsWithDepthOnlyAfterPageTwo()
    {
        using var game = new Game().WithSave(d => d.DeepLevel = 25).Start("wait 0.1");
        // Before page 2 is claimed the speed passes through unchanged, so exact equality holds.
        Assert.Equal(20f, Fisher.DeepDifferentSpeed(20f));
        // Setting the flag on the live save is enough; no restart is needed.
        Game.Data.IsAlbumFinishAndGetPage2 = true;
        // Deep 300: 20 × (1 + 0.2 × 0.5).
        Assert.Equal(22f, Fisher.DeepDifferentSpeed(20f), 3);
    }

    // A table fish spawns at Deep ≥ DeepMin − 10; a saved rare slot spawns one fish, golden for state 2; no golden roll until an unlock.
    [Fact]
    public void StartSpawnsByDepthAndGoldenOnlyAfterAnUnlock()
    {
        using var game = new Game().WithSave(d =>
        {
            d.DeepLevel = 10;
            // Slot states 0, 2, 0: only the middle slot is saved as golden.
            d.FishObjectRareSave["Fish13"] = new FishObjectSave("Fish13") { State = new List<int> { 0, 2, 0 } };
        }).Start("wait 0.5");

        // Deep 150: Fish16 (DeepMin 160) spawns, Fish17 (DeepMin 200) does not.
        Assert.Equal(4, Fish("Fish16").Length);
        Assert.Empty(Fish("Fish17"));
        // Exactly three Fish13 objects, one per saved slot, and no Fish13 special.
        Assert.Equal(new[] { 0, 1, 2 }, Fish("Fish13").Select(f => f.Index).OrderBy(i => i));
        var golden = Fish("Fish13").Where(f => f.IsGolden).Select(f => f.Index);
        // Only index 1, the slot saved with state 2, is golden.
        Assert.Equal(new[] { 1 }, golden);
        // Apart from Fish13 and the specials (Index −1), nothing starts golden because no golden
        // unlock is set.
        Assert.DoesNotContain(Game.FindAll<FishObject>(), f => f.IsGolden && f.ID != "Fish13" && f.Index != -1);

        var spawner = Game.Find<FishSpawner>();
        // Calls the private SetGold coroutine 300 times and drains each with MoveNext, so its
        // steps run at once instead of over frames; the many calls give the random roll repeated
        // chances.
        void Roll()
        {
            game.Run(() =>
            {
                for (int i = 0; i < 300; i++)
                {
                    var routine = (IEnumerator)Game.Call(spawner, "SetGold", "Fish16", (byte)0);
                    while (routine.MoveNext())
                    {
                    }
                }
            });
        }
        Roll();
        // With no unlock, 300 rolls turn no Fish16 golden.
        Assert.DoesNotContain(Fish("Fish16"), f => f.IsGolden);
        // IsOpenGoldenFish3 is the unlock that lets the same rolls produce a golden Fish16.
        Game.Data.IsOpenGoldenFish3 = true;
        Roll();
        Assert.Contains(Fish("Fish16"), f => f.IsGolden);
    }

    // Specials: golden Fish3 at 65 m, Fish18 at 125 m until their unlocks; Fish37 at 200 m from Deep 250 unless unlocked and owned.
    [Theory]
    [InlineData(2, false, false, false, false, true, true, false)]
    [InlineData(19, true, true, false, false, false, false, false)]
    [InlineData(20, false, false, true, false, true, true, true)]
    [InlineData(20, false, false, false, true, true, true, true)]
    [InlineData(20, false, false, true, true, true, true, false)]
    public void SpecialFishFollowTheirUnlocks(int deepLevel, bool openGoldenFish3, bool openGolden, bool openDoubleClick,
        bool ownFish37, bool fish3, bool fish18, bool fish37)
    {
        // Rows: level 2 shows Fish3 and Fish18; level 19 with both golden unlocks shows none; at
        // level 20 Fish37 appears unless double click is open and Fish37 is owned.
        using var game = new Game().WithSave(d =>
        {
            // Levels 2, 19 and 20 are Deep 70, 240 and 250; Fish37 needs Deep 250, so it never
            // shows below level 20.
            d.DeepLevel = (uint)deepLevel;
            d.IsOpenGoldenFish3 = openGoldenFish3;
            d.IsOpenGolden = openGolden;
            d.IsOpenDoubleClick = openDoubleClick;
            if (ownFish37)
            {
                d.HaveFishList.Add("Fish37");
            }
        }).Start("wait 0.1");

        // Each tuple pairs a special with its expected presence and its depth in metres.
        foreach (var (id, expected, depth) in new[] { ("Fish3", fish3, 65f), ("Fish18", fish18, 125f), ("Fish37", fish37, 200f) })
        {
            var special = Special(id);
            // The id is the message, naming which special broke the case.
            Assert.True(expected == (special != null), id);
            if (special != null)
            {
                // Specials sit below the surface, so local y is the negative depth, compared to 3
                // decimals.
                Assert.Equal(-depth, special.TransformFish.localPosition.y, 3);
                // Of the three specials only Fish3 is golden.
                Assert.Equal(id == "Fish3", special.IsGolden);
            }
        }
    }

    // The claimed pages pick the fisher's skin (1; 1+3; 1+3+4), the boat (2), the hook and its line point (3) and the cat (5).
    [Theory]
    [InlineData(new int[0], "", 0, 0, 0)]
    [InlineData(new[] { 1, 2 }, "1", 1, 0, 0)]
    [InlineData(new[] { 1, 3 }, "2", 0, 1, 0)]
    [InlineData(new[] { 1, 3, 4, 5 }, "3", 0, 1, 1)]
    public void ClaimedPagesDressTheFisher(int[] pages, string skin, int boat, int hook, int cat)
    {
        using var game = new Game().WithSave(d =>
        {
            foreach (int page in pages)
            {
                // Sets the public PlayerData fields IsAlbumFinishAndGetPage1 … 5 by name, so each
                // row's page numbers choose the flags.
                typeof(PlayerData).GetField("IsAlbumFinishAndGetPage" + page).SetValue(d, true);
            }
        }).Start("wait 0.1");
        // Exactly one of the four skin objects must be active; the empty suffix is the skin shown
        // with no pages.
        Assert.Equal(new[] { skin }, new[] { "", "1", "2", "3" }.Where(s => ((GameObject)Game.Field(Fisher, "GameObjectHolyFisher" + s)).activeSelf));
        // Sprite names carry the array index, so the chosen boat index reads back from the name.
        Assert.Equal("SpritesBoatFront[" + boat + "]", ((SpriteRenderer)Game.Field(Fisher, "SpriteRendererBoatFront")).sprite.name);
        Assert.Equal("SpritesBoatBack[" + boat + "]", ((SpriteRenderer)Game.Field(Fisher, "SpriteRendererBoatBack")).sprite.name);
        Assert.Equal("SpritesHook[" + hook + "]", ((SpriteRenderer)Game.Field(Fisher, "SpriteRendererHook")).sprite.name);
        // Hook 1 moves the line point from (0.217, 0.417) to (0, 0.35).
        Assert.Equal(hook == 1 ? new Vector3(0f, 0.35f) : new Vector3(0.217f, 0.417f), ((Transform)Game.Field(Fisher, "TransformHookPoint")).localPosition);
        // FindIndex gives the first active cat, −1 if none; page 5 makes cat 1 active in place of
        // cat 0.
        Assert.Equal(cat, Array.FindIndex((GameObject[])Game.Field(Fisher, "GameObjectsCat"), c => c.activeSelf));
    }

    // Only a complete page's gift claims (once, then the static view); claiming page 5 adds a slot.
    [Fact]
    public void AlbumGiftClaimsOnlyCompletePagesOnce()
    {
        using var game = new Game().WithSave(d =>
        {
            // Page 1 complete, page 2 without Fish9, page 5 complete.
            var owned = Enumerable.Range(1, 8).Concat(Enumerable.Range(10, 7)).Concat(Enumerable.Range(33, 8));
            // Ranges give Fish1–8, Fish10–16 and Fish33–40.
            d.HaveFishList.AddRange(owned.Select(i => "Fish" + i));
        }).Start("wait 0.5");
        var gift = Game.Find<PopupOpenGift>();
        // The check button's scale shows whether the gift is animating (below 1) or shown static
        // (1).
        var check = (RectTransform)Game.Field(gift, "RectTransformButtonCheck");
        game.Run(() => PopupAlbum.Instance.ShowPopup());

        // Scroll positions pick pages: 0 is page 1, 0.25 page 2 and 1 page 5.
        game.Do("scroll PopupAlbum.ScrollRectAlbum 0.25", "click PopupAlbum.GameObjectImageGetReward");
        Assert.False(gift.IsOpen);
        Assert.False(Game.Data.IsAlbumFinishAndGetPage2);

        game.Do("scroll PopupAlbum.ScrollRectAlbum 0", "click PopupAlbum.GameObjectImageGetReward");
        Assert.True(gift.IsOpen);
        Assert.True(Game.Data.IsAlbumFinishAndGetPage1);
        // A first claim plays the opening, caught mid-way with the button scaled below 1.
        Assert.True(check.localScale.x < 1f);
        // Waiting 2.5 s lets the opening finish before the check button is pressed.
        game.Do("wait 2.5", "click PopupOpenGift.GameObjectButtonCheck");
        Assert.False(gift.IsOpen);

        // A second click on a claimed page reopens the gift without claiming again.
        game.Do("click PopupAlbum.GameObjectImageGetReward");
        Assert.True(gift.IsOpen);
        Assert.Equal(1f, check.localScale.x);
        game.Do("click PopupOpenGift.GameObjectButtonCheck");

        // Before page 5 is claimed Fish13 still has 3 slots.
        Assert.Equal(3, Game.Data.GetFishObjectRareSave()["Fish13"].State.Count);
        game.Do("scroll PopupAlbum.ScrollRectAlbum 1", "click PopupAlbum.GameObjectImageGetReward");
        Assert.True(Game.Data.IsAlbumFinishAndGetPage5);
        // The page 5 claim lengthened Fish13 from 3 to 4 slots.
        Assert.Equal(4, Game.Data.GetFishObjectRareSave()["Fish13"].State.Count);
        Assert.Equal(3, Game.Data.GetFishObjectEpicSave()["Fish21"].State.Count);
    }

    // Time tip, every-50 m rate popup, Fish3 golden and golden unlock each open only under their conditions.
    [Fact]
    public void GameEventsOpenOnlyUnderTheirConditions()
    {
        // Hour 10 falls in the morning band; DeepLevel 14 is Deep 190, one level short of the time
        // tip.
        using var game = new Game().WithSave(d => d.DeepLevel = 14).Hour(10).Start("wait 0.1");
        var events = Game.Find<GameEventManager>();
        var rate = Game.Find<PopupRate>();
        var tips = Game.Find<PopupTipsTime>();
        // Out value of the latest event call.
        bool isDo = false;
        // Closes whatever opened, so each next step starts with no popup up.
        void CloseAll() => game.Run(() =>
        {
            if (rate.IsOpen)
            {
                rate.EscapeDo();
            }
            if (tips.IsOpen)
            {
                tips.EscapeDo();
            }
        });

        game.Run(() => events.OpenTimeSystemEvent(out isDo));
        // At level 14 nothing happens and the flag stays off.
        Assert.False(isDo || tips.IsOpen || Game.Data.IsOpenTimeSystem);
        Game.Data.DeepLevel = 15;
        game.Run(() => events.OpenTimeSystemEvent(out isDo));
        Assert.True(isDo && tips.IsOpen && Game.Data.IsOpenTimeSystem);
        CloseAll();
        // Once IsOpenTimeSystem is set, the tip does not open again.
        game.Run(() => events.OpenTimeSystemEvent(out isDo));
        Assert.False(isDo || tips.IsOpen);

        // Every 50 m: 200 without Fish18, 150 and 210 with it, and 200 twice.
        var rateShown = new List<bool>();
        // Rows are (DeepLevel, owns Fish18); levels 15, 10, 16 and 20 are Deep 200, 150, 210 and
        // 250.
        foreach (var (level, fish18) in new[] { (15u, false), (10u, true), (16u, true), (15u, true), (15u, true), (20u, true) })
        {
            Game.Data.DeepLevel = level;
            // Remove, then add if wanted, so the list holds Fish18 at most once.
            Game.Data.GetHaveFishList().Remove("Fish18");
            if (fish18)
            {
                Game.Data.GetHaveFishList().Add("Fish18");
            }
            game.Run(events.Every50Deep);
            rateShown.Add(rate.IsOpen);
            CloseAll();
        }
        // Without Fish18 nothing opens; with it Deep 200 opens once, the repeat at 200 does not,
        // 250 opens again, and 150 and 210 stay closed.
        Assert.Equal(new[] { false, false, false, true, false, true }, rateShown);

        Game.Data.GetHaveFishList().Remove("Fish18");
        // Without Fish18 the golden unlock stays off and no rate popup opens.
        game.Run(() => events.OpenGoldenEvent(out _));
        Assert.False(Game.Data.IsOpenGolden || rate.IsOpen);
        Game.Data.AddHaveFishList("Fish18");
        game.Run(() => events.OpenGoldenEvent(out _));
        // The golden unlock opens the rate popup as well as setting the flag.
        Assert.True(Game.Data.IsOpenGolden && rate.IsOpen);
        CloseAll();
        // Already unlocked, a second call opens nothing.
        game.Run(() => events.OpenGoldenEvent(out _));
        Assert.False(rate.IsOpen);

        // Fish3 owned but not in the golden list does not unlock.
        Game.Data.AddHaveFishList("Fish3");
        game.Run(events.OpenGoldenFish3Event);
        Assert.False(Game.Data.IsOpenGoldenFish3);
        // Removed so the golden list is tried on its own, which also does not unlock.
        Game.Data.GetHaveFishList().Remove("Fish3");
        Game.Data.AddHaveGoldenList("Fish3");
        game.Run(events.OpenGoldenFish3Event);
        Assert.False(Game.Data.IsOpenGoldenFish3);
        // With Fish3 in both lists the unlock is set.
        Game.Data.AddHaveFishList("Fish3");
        game.Run(events.OpenGoldenFish3Event);
        Assert.True(Game.Data.IsOpenGoldenFish3);
    }

    // Closing a total opens one event: the golden unlock, else the time tip, else the every-50 m popup.
    [Theory]
    [InlineData(typeof(PopupTotal))]
    [InlineData(typeof(PopupTotalNoDouble))]
    public void ClosingATotalRunsTheGameEventsInOrder(Type popupType)
    {
        using var game = new Game().WithSave(d =>
        {
            d.DeepLevel = 15;
            d.HaveFishList.Add("Fish18");
        }).Hour(10).Start("wait 0.1");
        // Single over exact types finds the one popup of the row's type; a subclass would not
        // match.
        var popup = (Component)Game.FindAll<MonoBehaviour>().Single(m => m.GetType() == popupType);
        var rate = Game.Find<PopupRate>();
        var tips = Game.Find<PopupTipsTime>();
        // Shows the total with 100 and closes it at once, which starts the event chain.
        void ShowAndClose() => game.Run(() =>
        {
            Game.Call(popup, "ShowPopup", 100L);
            Game.Call(popup, "EscapeDo");
        });

        // First close: Fish18 is owned, so the golden unlock runs and opens the rate popup, and
        // the time tip does not open.
        ShowAndClose();
        Assert.True(Game.Data.IsOpenGolden && rate.IsOpen);
        Assert.False(Game.Data.IsOpenTimeSystem || tips.IsOpen);
        game.Run(rate.EscapeDo);

        // Second close: golden is already open, so the time tip opens and the every-50 step does
        // not run, leaving EveryDeep50 at 0.
        ShowAndClose();
        Assert.True(Game.Data.IsOpenTimeSystem && tips.IsOpen);
        Assert.False(rate.IsOpen);
        Assert.Equal(0u, Game.Data.EveryDeep50);
        game.Run(tips.EscapeDo);

        // Third close: both earlier events are spent, so the Deep 200 rate popup opens and
        // EveryDeep50 becomes 196.
        ShowAndClose();
        Assert.False(tips.IsOpen);
        Assert.True(rate.IsOpen);
        Assert.Equal(196u, Game.Data.EveryDeep50);
    }

    // With the time system on the start hour picks the band (6–16 morning, 16–20 evening); off, Morning.
    [Theory]
    [InlineData(5, true, RealWorldTime.Night)]
    [InlineData(6, true, RealWorldTime.Morning)]
    [InlineData(15, true, RealWorldTime.Morning)]
    [InlineData(16, true, RealWorldTime.Evening)]
    [InlineData(19, true, RealWorldTime.Evening)]
    [InlineData(20, true, RealWorldTime.Night)]
    [InlineData(20, false, RealWorldTime.Morning)]
    public void StartPeriodFollowsTheHourBands(int hour, bool timeSystem, RealWorldTime expected)
    {
        // Rows: 5 and 20 give Night, 6 and 15 Morning, 16 and 19 Evening; with the system off,
        // hour 20 still gives Morning.
        using var game = new Game().WithSave(d => d.IsOpenTimeSystem = timeSystem).Hour(hour).Start("wait 0.1");
        Assert.Equal(expected, Game.Find<BackgroundControl>().Now);
    }

    // A resume re-checks the period when the fisher is idle, and leaves it during a dive.
    [Fact]
    public void ResumeRechecksThePeriodOnlyWhenIdle()
    {
        using var game = new Game().WithSave(d => d.IsOpenTimeSystem = true).Hour(10).Start("wait 0.1");
        var background = Game.Find<BackgroundControl>();
        Assert.Equal(RealWorldTime.Morning, background.Now);

        // At idle, the resume at hour 22 moves the period to Night; the 1.5 s wait comes before
        // the period is read.
        game.Hour(22).Do("pause", "resume", "wait 1.5");
        Assert.Equal(RealWorldTime.Night, background.Now);

        // The clock goes back to 10, but mid-dive the resume leaves the period at Night.
        game.Hour(10).Do("click UIManager.GameObjectTapPlay", "wait 0.5", "pause", "resume", "wait 1.5");
        Assert.NotEqual(FishingNowState.Idle, Fisher.NowState);
        Assert.Equal(RealWorldTime.Night, background.Now);
    }

    // Escape closes popups in InputKeyControl's order at idle and in the award state, and is ignored in a dive.
    [Fact]
    public void BackKeyClosesPopupsInOrderAndIsIgnoredDuringADive()
    {
        using var game = new Game().Start("wait 1");
        var rate = Game.Find<PopupRate>();
        var setting = Game.Find<PopupSetting>();
        var quit = Game.Find<PopupQuit>();
        var total = Game.Find<PopupTotal>();

        game.Run(() =>
        {
            // Setting opens first and rate second; Escape closes rate, then setting.
            setting.ShowPopup();
            rate.ShowPopup();
        });
        game.Do("key Escape");
        Assert.False(rate.IsOpen);
        Assert.True(setting.IsOpen);
        game.Do("key Escape");
        Assert.False(setting.IsOpen);
        Assert.False(quit.IsOpen);
        // With no popup open, Escape opens the quit popup, and the next Escape closes it.
        game.Do("key Escape");
        Assert.True(quit.IsOpen);
        game.Do("key Escape");
        Assert.False(quit.IsOpen);

        game.Run(() =>
        {
            // Forces the award state through the private context instead of playing a dive.
            var context = (FishingStateContext)Game.Field(Fisher, "FishingStateContext");
            context.SetState(new FishingStateTotalPlayFishAward(context, Fisher));
            total.ShowPopup(100L);
            rate.ShowPopup();
        });
        game.Do("key Escape");
        Assert.False(rate.IsOpen);
        Assert.True(total.IsOpen);
        // Closing the total in the award state brings the fisher back to Idle.
        game.Do("key Escape");
        Assert.False(total.IsOpen);
        Assert.Equal(FishingNowState.Idle, Fisher.NowState);

        game.Do("click UIManager.GameObjectTapPlay", "wait 1");
        Assert.NotEqual(FishingNowState.Idle, Fisher.NowState);
        // Mid-dive, Escape leaves the rate popup open and no quit popup appears.
        game.Run(() => rate.ShowPopup()).Do("key Escape");
        Assert.True(rate.IsOpen);
        Assert.False(quit.IsOpen);
    }

    // A start pays whole minutes since CloseTime × Offline; a save with no CloseTime pays nothing.
    [Fact]
    public void StartPaysWholeOfflineMinutesOnlyWithACloseTime()
    {
        using (var game = new Game().WithSave(d =>
        {
            d.Money = 100;
            d.OfflineLevel = 2;
            // CloseTime lies 10.9 minutes back on the unbiased clock; OfflineLevel 2 pays 6 a
            // minute and the 0.9 is dropped.
            d.CloseTime = UnbiasedTime.Instance.Now() - TimeSpan.FromMinutes(10.9);
        }).Start("wait 0.1"))
        {
            // 10 whole minutes × 6 a minute.
            Assert.Equal(160, Game.Data.Money);
        }
        using (var game = new Game().WithSave(d =>
        {
            d.Money = 100;
            d.OfflineLevel = 2;
        }).Start("wait 0.1"))
        {
            Assert.Equal(100, Game.Data.Money);
            // The offline popup does not open either.
            Assert.False(Game.Find<PopupOffline>().IsOpen);
        }
    }

    // A resume pays the minutes away, except after a pause for an ad, which pays nothing and clears the flag.
    [Fact]
    public void ResumePaysOfflineUnlessThePauseWasAnAd()
    {
        // Money starts at 0 here, as the first 5.5-minute pause shows by paying exactly 30.
        using var game = new Game().WithSave(d => d.OfflineLevel = 2).Start("wait 0.1");
        void Away(double minutes)
        {
            game.Do("pause");
            // Adds to the current offset, so each pause moves the clock another 5.5 minutes ahead.
            UnbiasedTime.SetOffset(UnbiasedTime.Offset + TimeSpan.FromMinutes(minutes));
            game.Do("resume");
        }

        Away(5.5);
        // 5.5 minutes pay 5 whole minutes × 6 = 30.
        Assert.Equal(30, Game.Data.Money);
        PlayerPrefsManager.IsPauseSeeAds = true;
        Away(5.5);
        // The ad pause pays nothing, and clearing its flag lets the next pause pay again: 30 + 30
        // = 60.
        Assert.Equal(30, Game.Data.Money);
        Assert.False(PlayerPrefsManager.IsPauseSeeAds);
        Away(5.5);
        Assert.Equal(60, Game.Data.Money);
    }
}

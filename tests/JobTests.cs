using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of JOBS.md, played through the game scene as example/ plays it.</summary>
public class JobTests
{
    static FishTable Table => SingletonTable<FishTable, FishData>.Instance;

    static long Worth(IEnumerable<GetFishState> catches) =>
        catches.Sum(c => Table.Profit(c.ID) * (c.IsGolden ? 2 : 1) * (PlayerPrefsManager.IsAlwaysDouble ? 2 : 1));

    /// <summary>A first start makes the save, spawns the start depth's fish and the two specials and
    /// shows the first levels greyed; a second start loads the save.</summary>
    [Fact]
    public void Start()
    {
        using var game = new Game().Start("show");
        Assert.True(File.Exists(Path.Combine(game.Save, "GameSave.dat")));
        Assert.Contains("[log] New Game", game.Output);
        Assert.Contains("[music] Morning", game.Output);
        Assert.Contains("money \"$0\"", game.Output);
        Assert.Contains("buy deep \"50m\" cost \"$20\" (grey)", game.Output);
        Assert.Contains("buy reward \"3\" cost \"$30\" (grey)", game.Output);
        Assert.Contains("buy offline \"+$2/min\" cost \"$50\" (grey)", game.Output);
        game.Do("wait 0.5");
        var fish = Game.FindAll<FishObject>();
        Assert.Contains(fish, f => f.ID == "Fish3" && f.Index == -1 && f.IsGolden);
        Assert.Contains(fish, f => f.ID == "Fish18" && f.Index == -1);
        Assert.All(fish.Where(f => f.Index >= 0), f => Assert.True(Table.DeepMin(f.ID) <= 60));
        Assert.True(fish.Count(f => f.Index >= 0) >= 10);

        game.Run(() => Game.Data.Money = 7).Start("show");
        Assert.DoesNotContain("New Game", game.Output);
        Assert.Contains("money \"$7\"", game.Output);
    }

    /// <summary>A trip casts, sinks, steers within the edges, reels up the fish that touch the hook
    /// up to the capacity, and settles: table profit credited, new fish recorded, the catch thrown out
    /// and respawned, reward labels and the total popup, then idle.</summary>
    [Fact]
    public void FishingTrip()
    {
        using var game = new Game().Start("wait 1", "click UIManager.GameObjectTapPlay", "wait 0.6");
        var fisher = Game.Find<Fisher>();
        Assert.Equal(FishingNowState.Throw, fisher.NowState);
        Assert.Contains("[sound] Throw", game.Output);
        game.Do("wait 1.5");
        Assert.True(Game.OnScreen(fisher.RectTransformTipsDragMove));
        game.Do("drag 2 1");
        Assert.Equal(fisher.RightLimit, fisher.Rigidbody2DHook.position.x, 3);
        Assert.False(Game.OnScreen(fisher.RectTransformTipsDragMove));
        Assert.True(PlayerPrefsManager.IsFirstDragMove);
        var hooked = (List<FishObject>)Game.Field(fisher, "GetFishObjectList");
        for (int i = 0; i < 80 && hooked.Count == 0 && fisher.NowState != FishingNowState.Total; i++) game.Do(i / 8 % 2 == 0 ? "drag -1 0.12" : "drag 1 0.12");
        Assert.Equal(hooked.Count + "/3", ((Text)Game.Field(fisher, "TextReward")).text);
        game.Do("until Total");
        var caught = (List<GetFishState>)Game.Field(fisher, "GetFishStateList");
        Assert.InRange(caught.Count, 1, 3);
        Assert.Equal(Worth(caught), Game.Data.Money);
        Assert.All(caught, c => Assert.Contains(c.ID, Game.Data.GetHaveFishList()));
        Assert.Equal(caught.Count, Game.FindAll<FishObject>().Count(f => f.NowState == FishObjectState.ThrowOut));
        game.Settle();
        Assert.True(Game.Find<PopupTotalNoDouble>().IsOpen);
        Assert.Contains("[sound] MoneyAdd", game.Output);
        game.Do("until Idle", "wait 0.5", "show");
        Assert.Contains("money \"$" + Game.Data.Money + "\"", game.Output);
        Assert.All(caught.Where(c => Table.Rank(c.ID) == 0), c => Assert.Equal(Table.MaxCount(c.ID), Game.FindAll<FishObject>().Count(f => f.ID == c.ID)));

        // A trip that catches nothing shows no popup and returns to idle.
        game.Run(() => Array.ForEach(Game.FindAll<FishObject>(), f => UnityEngine.Object.Destroy(f.gameObject))).Do("wait 0.1");
        long money = Game.Data.Money;
        game.Do("click UIManager.GameObjectTapPlay", "until Idle", "show");
        Assert.Equal(money, Game.Data.Money);
        Assert.False(Game.Find<PopupTotalNoDouble>().IsOpen);
    }

    /// <summary>A trip with new kinds shows one card a kind, X steps on and after the last runs the
    /// reward; the share button hands a screenshot to the share stand-in.</summary>
    [Fact]
    public void NewFishCard()
    {
        using var game = new Game().Start("wait 1").Cast().Do("until TotalShowNewFish");
        var share = Game.Find<PopupShare>();
        var kinds = (List<string>)Game.Field(share, "FishList");
        Assert.Equal(Table.NameLocal(kinds[0]), ((Text)Game.Field(share, "TextName")).text);
        Assert.Equal(Table.Size(kinds[0]) + "m", ((Text)Game.Field(share, "TextSize")).text);
        game.Do("down PopupShare.GameObjectButtonShare", "up PopupShare.GameObjectButtonShare", "wait 0.2");
        Assert.Contains("[share] " + Path.Combine(game.Save, "ScreenShot.png") + " (70 bytes)", game.Output);
        for (int i = 1; i < kinds.Count; i++)
        {
            game.Do("click PopupShare.GameObjectButtonX");
            Assert.Equal(Table.NameLocal(kinds[i]), ((Text)Game.Field(share, "TextName")).text);
        }
        game.Do("click PopupShare.GameObjectButtonX");
        Assert.False(share.IsOpen);
        Assert.Equal(FishingNowState.TotalPlayFishAward, Game.Find<Fisher>().NowState);
    }

    /// <summary>With Fish18 owned the trip ends in PopupTotal, whose x2 adds Earn once through an ad
    /// watched to its end and whose x3 adds it twice; without it PopupTotalNoDouble closes itself.</summary>
    [Fact]
    public void Totals()
    {
        using (var game = new Game().WithSave(d =>
        {
            d.HaveFishList.Add("Fish18");
            d.IsOpenGolden = true;
        }).Start("wait 1").Cast().Settle())
        {
            var total = Game.Find<PopupTotal>();
            Assert.True(total.IsOpen);
            long earn = (long)Game.Field(total, "Earn");
            long money = Game.Data.Money;
            game.Do("skipad", "click PopupTotal.GameObjectButtonCollectX2", "wait 2");
            Assert.Equal(money, Game.Data.Money);
            Assert.True(total.IsOpen);
            game.Do("click PopupTotal.GameObjectButtonCollectX2", "until Idle");
            Assert.Equal(money + earn, Game.Data.Money);
            Assert.Contains("[analytics] event ClickFishingDouble", game.Output);
            Assert.Contains("[ads] rewarded video shown", game.Output);

            // After the first total, x3 comes up at random; it adds Earn twice.
            var triple = (GameObject)Game.Field(total, "GameObjectButtonCollectX3");
            for (int i = 0; i < 200 && !triple.activeSelf; i++) game.Run(() => total.ShowPopup(100));
            money = Game.Data.Money;
            game.Do("skipad", "click PopupTotal.GameObjectButtonCollectX3");
            Assert.Equal(money, Game.Data.Money);
            game.Do("click PopupTotal.GameObjectButtonCollectX3", "until Idle");
            Assert.Equal(money + 200, Game.Data.Money);
        }
        using (var game = new Game().Start("wait 1").Cast().Settle())
        {
            Assert.True(Game.Find<PopupTotalNoDouble>().IsOpen);
            game.Do("wait 1.2");
            Assert.False(Game.Find<PopupTotalNoDouble>().IsOpen);
        }
    }

    /// <summary>Upgrades take their cost and move their level, label and cost on; they are refused
    /// when unaffordable, at the cap, or when the fisher is not idle.</summary>
    [Fact]
    public void Upgrades()
    {
        using var game = new Game().WithSave(d => d.Money = 100).Start("wait 1", "click UIManager.GameObjectButtonBuyDeep", "show");
        Assert.Equal(80, Game.Data.Money);
        Assert.Equal(60u, Game.Find<GameSystem>().Deep);
        Assert.Contains("buy deep \"60m\" cost \"$80\"", game.Output);
        Assert.Contains("[analytics] event FirstDeep60", game.Output);
        game.Do("click UIManager.GameObjectButtonBuyReward", "click UIManager.GameObjectButtonBuyOffline", "show");
        Assert.Equal(0, Game.Data.Money);
        Assert.Equal(4, Game.Find<GameSystem>().Reward);
        Assert.Contains("buy offline \"+$4/min\" cost \"$200\" (grey)", game.Output);
        game.Do("click UIManager.GameObjectButtonBuyReward");
        Assert.Equal(1u, Game.Data.RewardLevel);

        game.WithSave(d =>
        {
            d.Money = 1000000000;
            d.DeepLevel = 95;
            d.RewardLevel = 95;
            d.OfflineLevel = 1000;
        }).Start("wait 1", "click UIManager.GameObjectButtonBuyDeep", "click UIManager.GameObjectButtonBuyReward", "click UIManager.GameObjectButtonBuyOffline", "show");
        Assert.Equal(1000000000, Game.Data.Money);
        Assert.Contains("buy deep \"1000m\" cost \"Max\" (grey)", game.Output);

        // A resume mid-dive pays offline money and puts the buttons back while the fisher dives.
        game.WithSave(d => d.Money = 1000).Start("wait 1", "click UIManager.GameObjectTapPlay", "wait 1.5", "pause", "clock +1", "resume", "click PopupOffline.GameObjectButtonCollect");
        long money = Game.Data.Money;
        game.Do("click UIManager.GameObjectButtonBuyDeep");
        Assert.Equal(money, Game.Data.Money);
        Assert.Equal(0u, Game.Data.DeepLevel);
    }

    /// <summary>After an absence the start pays whole minutes × Offline once and shows PopupOffline;
    /// a pause and resume pays the same way, and x2 plays an ad and, once it is watched to its end, adds
    /// the amount once more.</summary>
    [Fact]
    public void OfflinePay()
    {
        using var game = new Game().Start("wait 1", "quit");
        game.Clock(2).Start("show", "click PopupOffline.GameObjectButtonCollect");
        Assert.Contains("popup PopupOffline: TextEarn \"+$240\"", game.Output);
        Assert.Equal(240, Game.Data.Money);
        Assert.False(Game.Find<PopupOffline>().IsOpen);
        game.Start("wait 1");
        Assert.Equal(240, Game.Data.Money);
        Assert.False(Game.Find<PopupOffline>().IsOpen);

        game.Do("pause", "clock +0.5", "resume", "skipad", "click PopupOffline.GameObjectButtonCollectX2", "wait 3.5");
        Assert.Equal(300, Game.Data.Money);
        Assert.True(Game.Find<PopupOffline>().IsOpen);
        game.Do("click PopupOffline.GameObjectButtonCollectX2", "wait 3.5");
        Assert.Equal(360, Game.Data.Money);
        Assert.Equal("+$120", ((Text)Game.Field(Game.Find<PopupOffline>(), "TextEarn")).text);
        Assert.False(Game.Find<PopupOffline>().IsOpen);
        Assert.Contains("[analytics] event ClickOfflineDouble", game.Output);
    }

    /// <summary>The album opens on page 1 with its dots, a swipe changes page and dot, caught fish
    /// show in colour with a star when golden, a caught fish's card opens, and a complete page's
    /// gift grants its perk once, then shows the static view.</summary>
    [Fact]
    public void Album()
    {
        using var game = new Game().WithSave(d =>
        {
            d.HaveFishList.AddRange(Enumerable.Range(1, 9).Select(i => "Fish" + i));
            d.HaveGoldenList.Add("Fish3");
        }).Start("wait 1", "click UIManager.GameObjectButtonAlbum", "show");
        Assert.EndsWith("[ads] banner hidden", game.Output.Split("> show")[0].Trim());
        Assert.Contains("page 1 of 5, red dot 1, gift SpritesCanGet[1]: Fish1 colour, Fish2 colour, Fish3 colour star,", game.Output);
        game.Do("scroll PopupAlbum.ScrollRectAlbum 0.25", "show");
        Assert.Contains("page 2 of 5, red dot 2, gift SpritesCanGet[0]: Fish9 colour, Fish10 silhouette,", game.Output);
        game.Do("click PopupAlbum.GameObjectImageGetReward");
        Assert.False(Game.Find<PopupOpenGift>().IsOpen);
        game.Do("scroll PopupAlbum.ScrollRectAlbum 0", "click AlbumElement#2");
        Assert.Equal("Anglerfish", ((Text)Game.Field(Game.Find<PopupShare>(), "TextName")).text);
        game.Do("key Escape", "click PopupAlbum.GameObjectImageGetReward");
        Assert.True(Game.Find<PopupOpenGift>().IsOpen);
        Assert.True(Game.Data.IsAlbumFinishAndGetPage1);
        Assert.True(((GameObject)Game.Field(Game.Find<Fisher>(), "GameObjectHolyFisher1")).activeSelf);
        game.Do("wait 2.5", "click PopupOpenGift.GameObjectButtonCheck");
        game.Start("wait 1", "click UIManager.GameObjectButtonAlbum", "click PopupAlbum.GameObjectImageGetReward", "show");
        Assert.Contains("gift SpritesItem[0], buffs shown 0" + Environment.NewLine, game.Output);
    }

    /// <summary>At Deep 250 the first dive stops at the tutorial point with the tip shown and fish and
    /// bubbles paused, until a double tap unlocks double tap; later a double tap ends a dive early. One
    /// tap in a slow frame, whose fixed steps all see it, is no double tap.</summary>
    [Fact]
    public void DoubleTap()
    {
        using var game = new Game().WithSave(d => d.DeepLevel = 20).Start("wait 1", "click UIManager.GameObjectTapPlay", "until ReadyDoubleClick", "wait 1");
        var fisher = Game.Find<Fisher>();
        IEnumerator SecondFixedStep()
        {
            yield return null;
            fisher.FixedUpdateDo();
        }
        void TapInASlowFrame()
        {
            game.Run(() =>
            {
                Input.Press();
                fisher.StartCoroutine(SecondFixedStep());
            }).Do("wait 0.02");
            Input.Release();
        }
        TapInASlowFrame();
        game.Do("wait 0.5");
        Assert.False(Game.Data.IsOpenDoubleClick);
        Assert.Equal(179f, Game.Find<GameSystem>().TransformFishMap.position.y);
        Assert.True(Game.OnScreen(TipsDoubleClick.Instance));
        Assert.All(Game.FindAll<FishObject>(), f => Assert.Equal(FishObjectState.Pause, f.NowState));
        var bubble = Game.Find<BubbleObject>().transform;
        float y = bubble.position.y;
        game.Do("wait 0.5");
        Assert.Equal(y, bubble.position.y);
        game.Do("doubletap");
        Assert.True(Game.Data.IsOpenDoubleClick);
        Assert.Equal(FishingNowState.GetDownSpeedDown, fisher.NowState);
        Assert.False(Game.OnScreen(TipsDoubleClick.Instance));

        game.Settle().Do("click PopupRate.GameObjectButtonX", "click PopupTotal.GameObjectButtonCollect", "until Idle",
            "click PopupTipsTime.GameObjectButtonGetIt", "click UIManager.GameObjectTapPlay", "wait 4");
        TapInASlowFrame();
        Assert.Equal(FishingNowState.GetDown, fisher.NowState);
        game.Do("wait 0.5", "doubletap");
        Assert.Equal(FishingNowState.GetDownSpeedDown, fisher.NowState);
        Assert.InRange(Game.Find<GameSystem>().TransformFishMap.position.y, 25f, 100f);
    }

    /// <summary>After the unlocks golden fish come from the saved slots (state 2, yellow), rare and
    /// epic slots keep their states across runs, and the specials follow FishSpawner's rules.</summary>
    [Fact]
    public void GoldenAndSpecialFish()
    {
        using var game = new Game().WithSave(d =>
        {
            d.DeepLevel = 20;
            d.IsOpenGolden = true;
            d.IsOpenGoldenFish3 = true;
        }).Start("wait 1");
        Assert.DoesNotContain(Game.FindAll<FishObject>(), f => f.Index == -1 && f.ID != "Fish37");
        Assert.Contains(Game.FindAll<FishObject>(), f => f.Index == -1 && f.ID == "Fish37");
        game.Run(() =>
        {
            Game.Data.SetRareState("Fish13", 0, (int)FishGetState.golden);
            Game.Data.Save();
        }).Start("wait 1");
        var golden = Game.FindAll<FishObject>().Single(f => f.ID == "Fish13" && f.Index == 0);
        Assert.True(golden.IsGolden);
        Assert.Equal(Color.yellow, golden.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Equal(2, Game.Data.GetFishObjectRareSave()["Fish13"].State[0]);
    }

    /// <summary>The music and sound toggles switch icon and audio and are kept across runs; the rate
    /// button opens the store page and logs it.</summary>
    [Fact]
    public void Settings()
    {
        using var game = new Game().Start("wait 1", "click UIManager.GameObjectButtonSetting", "click PopupSetting.GameObjectImageMusic",
            "click PopupSetting.GameObjectImageSound", "show", "down PopupSetting.ButtonRate", "up PopupSetting.ButtonRate");
        Assert.Contains("music Morning (muted) | sounds muted", game.Output);
        Assert.Contains("ImageMusic SpritesMusic[1], ImageSound SpritesSound[1]", game.Output);
        Assert.Contains("[analytics] event RateFromSetting", game.Output);
        Assert.Contains("[url] market://details?id=" + Application.identifier, game.Output);
        game.Start("show");
        Assert.Contains("music Morning (muted) | sounds muted", game.Output);
        Assert.DoesNotContain("[music]", game.Output);
    }

    /// <summary>Rate opens the store page and the popup never shows again; X closes it; coming back to
    /// the app while it is open closes it.</summary>
    [Fact]
    public void RatePopup()
    {
        using var game = new Game().Start("wait 1");
        var rate = Game.Find<PopupRate>();
        game.Run(rate.ShowPopup).Do("click PopupRate.GameObjectButtonX");
        Assert.False(rate.IsOpen);
        game.Run(rate.ShowPopup).Do("pause", "resume");
        Assert.False(rate.IsOpen);
        game.Run(rate.ShowPopup).Do("click PopupRate.GameObjectButtonRate");
        Assert.Contains("[url] market://details?id=", game.Output);
        Assert.Contains("[analytics] event Rate_3 {Rate_3=True}", game.Output);
        game.Do("pause", "resume").Run(rate.ShowPopup);
        Assert.False(rate.IsOpen);
    }

    /// <summary>The shop shows the store's price; a buy goes to the store, which answers unpaid, until a
    /// test approves one, which turns always-double on and shows the bought mark.</summary>
    [Fact]
    public void Shop()
    {
        using var game = new Game().WithSave(d => d.HaveFishList.Add("Fish1")).Start("wait 1", "click UIManager.GameObjectButtonIAP", "click PopupIAP.ButtonBuy");
        var shop = Game.Find<PopupIAP>();
        Assert.Equal("$1.99", ((Text)Game.Field(shop, "TextPrice")).text);
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'double'", game.Output);
        Assert.False(PlayerPrefsManager.IsAlwaysDouble);
        UnityPurchasing.ApproveNextPurchase();
        game.Do("click PopupIAP.ButtonBuy");
        Assert.True(PlayerPrefsManager.IsAlwaysDouble);
        Assert.Equal(Color.white, ((Image)Game.Field(shop, "ImageIsBuy")).color);
        Assert.False(((Button)Game.Field(shop, "ButtonBuy")).gameObject.activeSelf);
    }

    /// <summary>At idle the back key closes the top popup, else opens the quit popup, whose X closes
    /// it and Yes quits; in the new-fish state it closes the card.</summary>
    [Fact]
    public void BackKey()
    {
        using var game = new Game().Start("wait 1", "click UIManager.GameObjectButtonSetting", "key Escape");
        Assert.False(Game.Find<PopupSetting>().IsOpen);
        Assert.False(Game.Find<PopupQuit>().IsOpen);
        game.Do("key Escape", "click PopupQuit.GameObjectButtonX");
        Assert.False(Game.Find<PopupQuit>().IsOpen);
        game.Cast().Do("until TotalShowNewFish", "key Escape", "key Escape", "key Escape", "key Escape");
        Assert.False(Game.Find<PopupShare>().IsOpen);
        game.Do("until Idle", "key Escape", "click PopupQuit.GameObjectButtonYes");
        Assert.False(Engine.Running);
        Assert.Contains("[app] quit", game.Output);
    }

    /// <summary>With the time system open the period follows the device hour (background, colours,
    /// music), and a resume re-checks it through the time-skip overlay; music muted meanwhile comes
    /// back at full volume.</summary>
    [Fact]
    public void TimeOfDay()
    {
        using var game = new Game().WithSave(d => d.IsOpenTimeSystem = true).Hour(17).Start("wait 1", "show");
        Assert.Equal(RealWorldTime.Evening, Game.Find<BackgroundControl>().Now);
        Assert.Contains("period Evening | music Evening", game.Output);
        Assert.Contains("sky SpriteSkyEvening", game.Output);
        game.Do("click UIManager.GameObjectButtonSetting", "click PopupSetting.GameObjectImageMusic", "click PopupSetting.GameObjectButtonX");
        game.Hour(21).Do("pause", "resume", "wait 0.5", "show");
        Assert.Contains("time-skip overlay on screen", game.Output);
        game.Do("wait 1", "show");
        Assert.Equal(RealWorldTime.Night, Game.Find<BackgroundControl>().Now);
        Assert.Contains("period Night | music Night", game.Output);
        Assert.Equal(Color.white, ((Text)Game.Field(Game.Find<GameSystem>(), "TextMoney")).color);
        game.Do("click PopupOffline.GameObjectButtonCollect", "click UIManager.GameObjectButtonSetting", "click PopupSetting.GameObjectImageMusic", "show");
        Assert.Contains("music Night | sounds on", game.Output);

        // At Deep 250 the deep sea has its own music below 205, and the period's comes back above 145.
        game.WithSave(d =>
        {
            d.DeepLevel = 20;
            d.IsOpenDoubleClick = true;
        }).Start("wait 1", "click UIManager.GameObjectTapPlay", "until GetUp", "wait 1");
        Assert.Contains("[music] DeepSea", game.Output);
        game.Do("until Total|TotalShowNewFish|TotalPlayFishAward", "wait 1");
        Assert.Contains("[music] Morning", game.Output.Split("[music] DeepSea")[1]);
    }

    /// <summary>A pause schedules the 24 h and 48 h reminders; start and focus cancel them.</summary>
    [Fact]
    public void Notifications()
    {
        using var game = new Game().Start("wait 1");
        Assert.Contains("[notifications] all cancelled", game.Output);
        game.Do("pause");
        var now = UnbiasedTime.Instance.Now();
        var times = UTNotifications.Manager.Instance.Scheduled.Select(s => DateTime.Parse(s.Substring(3, 16)) - now).ToArray();
        Assert.Equal(2, times.Length);
        Assert.InRange(times[0].TotalHours, 23.98, 24.0);
        Assert.InRange(times[1].TotalHours, 47.98, 48.0);
        game.Do("resume");
        Assert.Empty(UTNotifications.Manager.Instance.Scheduled);
    }

    /// <summary>The start sets the user properties; the first fishing is logged once.</summary>
    [Fact]
    public void Analytics()
    {
        using var game = new Game().Start("wait 1");
        foreach (var property in new[] { "DevicesID", "Language = English", "OpenTime", "FirstStartTime", "App Version = 1.0" })
        {
            Assert.Contains("[analytics] user property " + property, game.Output);
        }
        game.Trip().Trip();
        Assert.Single(game.Output.Split('\n'), l => l.StartsWith("[analytics] event FirstFishing"));
        game.Run(() => Game.Data.AddHaveFishList("Fish18"));
        Assert.Contains("[analytics] event FirstGetTurtle", game.Output);
    }

    /// <summary>The camera follows the hook and darkens with depth, the scale follows the map, the line
    /// ends at the hook point, bubbles rise and vanish, creatures play only on screen, and the banner
    /// shows at idle once a fish is owned and hides while fishing and in the album.</summary>
    [Fact]
    public void SceneLife()
    {
        using var game = new Game().WithSave(d => d.HaveFishList.Add("Fish1")).Start("wait 1");
        Assert.Contains("[ads] banner shown at the bottom", game.Output);
        var camera = Camera.main;
        var rest = camera.backgroundColor;
        var creature = Game.FindAll<CheckInCamera>().Single(c => c.name == "SeaCreature40");
        Assert.False(creature.GetComponent<UnityArmatureComponent>().animation.isPlaying);
        var bubble = Game.Find<BubbleObject>();
        float y = bubble.transform.position.y;
        game.Do("click UIManager.GameObjectTapPlay", "until GetUp");
        Assert.Contains("[ads] banner hidden", game.Output);
        var fisher = Game.Find<Fisher>();
        Assert.Equal(fisher.Rigidbody2DHook.position.y + 3f, camera.transform.position.y, 3);
        Assert.True(camera.backgroundColor.r < rest.r);
        Assert.Equal(Game.Find<GameSystem>().TransformFishMap.position.y, Game.Find<ScaleGroup>().transform.position.y, 3);
        var line = (LineRenderer)Game.Field(Game.Find<FishingLine>(), "LineRendererFishingLine");
        Assert.Equal(((Transform)Game.Field(fisher, "TransformHookPoint")).position, line.GetPosition(1));
        Assert.True(bubble == null || bubble.transform.position.y > y);
        Assert.True(creature.GetComponent<UnityArmatureComponent>().animation.isPlaying);
        game.Do("until Idle|PopupTotalNoDouble|TotalShowNewFish", "wait 15");
        Assert.True(bubble == null);
        Assert.False(creature.GetComponent<UnityArmatureComponent>().animation.isPlaying);
    }

    /// <summary>Fish swim between the screen edges and turn, hang on the hook, and are thrown out in an
    /// arc, shrink and vanish.</summary>
    [Fact]
    public void Fish()
    {
        using var game = new Game().Start("wait 1", "click UIManager.GameObjectTapPlay", "wait 0.1");
        var fish = Game.FindAll<FishObject>().Where(f => f.Index >= 0).ToArray();
        var seen = fish.ToDictionary(f => f, f => new HashSet<FishObjectState> { f.NowState });
        for (int i = 0; i < 40; i++)
        {
            game.Do("wait 0.25");
            foreach (var f in fish) seen[f].Add(f.NowState);
            Assert.All(fish, f => Assert.InRange(f.TransformCloneFish.position.x, -9f, 9f));
            if (Game.Find<Fisher>().NowState == FishingNowState.Total) break;
        }
        Assert.Contains(fish, f => seen[f].Contains(FishObjectState.MoveLeft) && seen[f].Contains(FishObjectState.MoveRight));
        var caught = fish.Where(f => seen[f].Contains(FishObjectState.HookUp)).ToArray();
        Assert.NotEmpty(caught);
        var thrown = caught[0];
        Assert.Equal(FishObjectState.ThrowOut, thrown.NowState);
        Assert.Null(thrown.TransformFish.parent);
        float start = thrown.TransformFish.position.y;
        game.Do("wait 0.4");
        Assert.True(thrown.TransformFish.position.y > start);
        game.Do("wait 1");
        Assert.True(thrown.TransformFish.localScale.x < 0.01f);
        game.Do("wait 0.2");
        Assert.True(thrown == null);
    }

    /// <summary>Every money or level change rewrites the save; a deleted save is not written again; a
    /// save cut short starts a new game.</summary>
    [Fact]
    public void Save()
    {
        using var game = new Game().WithSave(d => d.Money = 100).Start("wait 1", "click UIManager.GameObjectButtonBuyDeep");
        Assert.Contains("\"Money\":80,\"DeepLevel\":1,", game.SavedJson);
        game.Run(() => Game.Find<GameSystem>().RealMoney += 5);
        Assert.Contains("\"Money\":85,", game.SavedJson);
        game.Run(() =>
        {
            Game.Data.Delete();
            Game.Find<GameSystem>().RealMoney += 5;
        });
        Assert.False(File.Exists(Path.Combine(game.Save, "GameSave.dat")));

        File.WriteAllText(Path.Combine(game.Save, "GameSave.dat"), "{\"Money\":85,\"DeepLevel\":1");
        game.Start("wait 1", "show");
        Assert.Contains("[log] New Game", game.Output);
        Assert.Contains("money \"$0\"", game.Output);
    }

    /// <summary>SeaColor, not in the game scene, tints its camera by the camera's depth.</summary>
    [Fact]
    public void SeaColorTint()
    {
        using var game = new Game().Start("wait 0.1");
        var camera = Camera.main;
        game.Run(() =>
        {
            var tint = new GameObject("SeaColor", typeof(SeaColor)).GetComponent<SeaColor>();
            SceneKit.Set(tint, "CameraMain", camera);
            SceneKit.Set(tint, "TransformCamera", camera.transform);
            UnityEngine.Object.Destroy(Game.Find<CameraControl>());
        }).Do("wait 0.1");
        camera.transform.position = new Vector3(0, -100, -10);
        game.Do("wait 0.04");
        Assert.Equal((190f - 100f * 0.2f) / 255f, camera.backgroundColor.r, 4);
        Assert.Equal((255f - 100f * 0.2f) / 255f, camera.backgroundColor.b, 4);
    }

    /// <summary>The UTNotifications sample controls: text colour follows interactable, the more-button
    /// toggles its popup of items, a field shows Incorrect while invalid and the dependent button needs
    /// every field valid, values come back on a second run, and the waiting panel shows on initialize.</summary>
    [Fact]
    public void NotificationsSampleUi()
    {
        using var game = new Game();
        Host host = null;
        game.Run(() => host = Host.Load(game.Save, Host.SampleSceneName));
        var schedule = Game.Find<UTNotifications.ValidatedInputDependent>();
        var field = Game.FindAll<UTNotifications.ValidatedInputField>()[0];
        var waiting = Game.Find<UTNotifications.WaitForInitialized>();
        Assert.Null(waiting);
        game.Run(() =>
        {
            host.Do("click MoreButton");
            Assert.Equal(new[] { "Cancel all", "Schedule in 1 h" }, Game.Find<UTNotifications.Popup>().transform.GetComponentsInTree<Text>().Select(t => t.text));
            host.Do("click MoreButton");
            Assert.Null(Game.Find<UTNotifications.Popup>());
            host.Do("type ValidatedInputField#0 abc");
            host.Do("wait 0.04");
        });
        Assert.True(field.transform.Find("Incorrect").gameObject.activeSelf);
        Assert.False(schedule.GetComponent<Button>().interactable);
        Assert.Equal(schedule.GetComponent<UTNotifications.ButtonHelper>().DisabledColor, schedule.GetComponentInChildren<Text>().color);
        game.Run(() =>
        {
            host.Do("type ValidatedInputField#0 12");
            host.Do("wait 0.04");
            host.Do("type RememberValueInputField Kept");
            host.Do("click RememberValueToggle");
            host.Do("init");
        });
        Assert.False(field.transform.Find("Incorrect").gameObject.activeSelf);
        Assert.True(schedule.GetComponent<Button>().interactable);
        Assert.NotNull(Game.Find<UTNotifications.WaitForInitialized>());
        game.Run(() => Host.Load(game.Save, Host.SampleSceneName));
        Assert.Equal("Kept", Game.Find<UTNotifications.RememberValueInputField>().GetComponent<InputField>().text);
        Assert.True(Game.Find<UTNotifications.RememberValueToggle>().GetComponent<Toggle>().isOn);
    }
}

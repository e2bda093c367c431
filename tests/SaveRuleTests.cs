/*
 * Checks the save's setters, its load and fill-in of rare and epic slot lists, slot cooldowns and
 * the fish table's defaults. Most tests run on a started game through Game.Data; others build
 * FishObjectSave objects directly. Zeroed compares a slot dictionary with the table's ids of one
 * rank, rank 1 for rare and 2 for epic. EndsIn brackets a cooldown end between two clock reads.
 * UnbiasedTime.SetOffset moves the clock forward so cooldowns run out without waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The rules of the save (PlayerDataSystem), the rare/epic slots (FishObjectSave) and the fish table.</summary>
public class SaveRuleTests
{
    /// <summary>
    /// The fish table singleton; the rank, MaxCount and CD values checked below come from it.
    /// </summary>
    static FishTable Table => SingletonTable<FishTable, FishData>.Instance;

    /// <summary>
    /// JSON of a slot dictionary, so two dictionaries compare by value, CD_End included.
    /// </summary>
    static string Slots(Dictionary<string, FishObjectSave> slots) => JsonConvert.SerializeObject(slots);

    /// <summary>
    /// The id named by except skips the content check, but it must still be among the keys.
    /// </summary>
    static void Zeroed(Dictionary<string, FishObjectSave> slots, int rank, string except = null)
    {
        // The keys must be exactly the table ids of this rank; both sides are sorted, so order
        // does not matter.
        Assert.Equal(Table.ListID.Where(id => Table.Rank(id) == rank).OrderBy(id => id), slots.Keys.OrderBy(id => id));
        foreach (var pair in slots.Where(p => p.Key != except))
        {
            Assert.Equal(pair.Key, pair.Value.ID);
            // A zeroed list has one 0 per MaxCount slot, e.g. three zeros for a MaxCount of 3.
            Assert.Equal(new int[Table.MaxCount(pair.Key)], pair.Value.State);
        }
    }

    /// <summary>The cooldown ends the given minutes after the moment of the call.</summary>
    static void EndsIn(FishObjectSave save, int minutes)
    {
        // Now moves during the call, so the end is checked within a range rather than against one
        // value.
        var before = UnbiasedTime.Instance.Now();
        save.SetCD_End();
        Assert.InRange(save.CD_End, before.AddMinutes(minutes), UnbiasedTime.Instance.Now().AddMinutes(minutes));
    }

    /// <summary>Level sets cap at 95 / 95 / 1000, money at 0 … 999,999,999,999,999,999, and each set rewrites GameSave.dat.</summary>
    [Fact]
    public void SetsClampLevelsAndMoneyAndRewriteTheSave()
    {
        using var game = new Game().Start();
        string file = Path.Combine(game.Save, "GameSave.dat");
        void Stores(Action set, string field, long expected)
        {
            // Deleting the file first means its existence proves the setter itself wrote it.
            File.Delete(file);
            game.Run(set);
            Assert.True(File.Exists(file), field + " set did not write GameSave.dat");
            // The field is read back from the saved JSON, so the stored value is checked, not only
            // the property.
            Assert.Equal(expected, (long)JObject.Parse(game.SavedJson)[field]);
        }
        // One above each cap stores the cap; one below stays as set.
        Stores(() => Game.Data.DeepLevel = 96, "DeepLevel", 95);
        Stores(() => Game.Data.DeepLevel = 94, "DeepLevel", 94);
        Stores(() => Game.Data.RewardLevel = 500, "RewardLevel", 95);
        Stores(() => Game.Data.RewardLevel = 94, "RewardLevel", 94);
        Stores(() => Game.Data.OfflineLevel = 1001, "OfflineLevel", 1000);
        Stores(() => Game.Data.OfflineLevel = 999, "OfflineLevel", 999);
        // Negative money clamps to 0.
        Stores(() => Game.Data.Money = -1, "Money", 0);
        Stores(() => Game.Data.Money = 1, "Money", 1);
        // long.MaxValue clamps to eighteen nines; one less than the cap stays.
        Stores(() => Game.Data.Money = long.MaxValue, "Money", 999999999999999999);
        Stores(() => Game.Data.Money = 999999999999999998, "Money", 999999999999999998);
    }

    /// <summary>A new save has one zeroed MaxCount slot list per rare and epic row; a second start reads every saved value back exactly.</summary>
    [Fact]
    public void NewSaveFillsTheSlotsAndASecondStartReadsItBack()
    {
        using var game = new Game().Start();
        Zeroed(Game.Data.GetFishObjectRareSave(), 1);
        Zeroed(Game.Data.GetFishObjectEpicSave(), 2);
        game.Run(() =>
        {
            Game.Data.IsOpenGoldenFish3 = true;
            Game.Data.IsOpenTimeSystem = true;
            Game.Data.IsAlbumFinishAndGetPage2 = true;
            Game.Data.EveryDeep50 = 4;
            Game.Data.FirstUpgrade = true;
            Game.Data.RewardLevel = 7;
            Game.Data.OfflineLevel = 12;
            Game.Data.AddHaveFishList("Fish5");
            Game.Data.AddHaveFishList("Fish28");
            Game.Data.AddHaveGoldenList("Fish5");
            // Setting slot 1 of Fish28 to 2 (golden) gives [0, 2].
            Game.Data.SetRareState("Fish28", 1, 2);
            // Starts Fish28's cooldown, whose CD_End is then compared through the JSON below.
            Game.Data.SetRareCD("Fish28");
            Game.Data.SetEpicState("Fish40", 0, 1);
            Game.Data.DeepLevel = 3;
            Game.Data.Money = 123456789;
        });
        string rare = Slots(Game.Data.GetFishObjectRareSave()), epic = Slots(Game.Data.GetFishObjectEpicSave());

        // A second Start on the same game loads what the first run saved.
        game.Start();
        var data = Game.Data;
        Assert.Equal((123456789L, 3u, 7u, 12u, 4u), (data.Money, data.DeepLevel, data.RewardLevel, data.OfflineLevel, data.EveryDeep50));
        Assert.True(data.IsOpenGoldenFish3 && data.IsOpenTimeSystem && data.IsAlbumFinishAndGetPage2 && data.FirstUpgrade);
        // Flags never set read back false.
        Assert.False(data.IsOpenGolden || data.IsOpenDoubleClick || data.IsAlbumFinishAndGetPage1 || data.FirstFishing);
        // The lists keep their insertion order.
        Assert.Equal(new[] { "Fish5", "Fish28" }, data.GetHaveFishList());
        Assert.Equal(new[] { "Fish5" }, data.GetHaveGoldenList());
        Assert.Equal(new[] { 0, 2 }, data.GetFishObjectRareSave()["Fish28"].State);
        Assert.Equal(new[] { 1, 0 }, data.GetFishObjectEpicSave()["Fish40"].State);
        // JSON equality covers every slot, including untouched entries and CD_End.
        Assert.Equal(rare, Slots(data.GetFishObjectRareSave()));
        Assert.Equal(epic, Slots(data.GetFishObjectEpicSave()));
    }

    /// <summary>A save missing rare or epic entries gets them from the table and keeps the entries it has.</summary>
    [Fact]
    public void LoadFillsMissingSlotEntriesFromTheTable()
    {
        // Local time seven minutes ahead, expected back unchanged.
        var end = DateTime.Now.AddMinutes(7);
        using var game = new Game().WithSave(d =>
        {
            d.FishObjectRareSave["Fish3"] = new FishObjectSave("Fish3") { State = new List<int> { 2, 1, 0 }, CD_End = end };
            d.FishObjectEpicSave["Fish40"] = new FishObjectSave("Fish40") { State = new List<int> { 0, 2 } };
        }).Start();
        var rare = Game.Data.GetFishObjectRareSave();
        var epic = Game.Data.GetFishObjectEpicSave();
        // Missing ids come back zeroed, while the saved Fish3 and Fish40 keep their contents.
        Zeroed(rare, 1, "Fish3");
        Zeroed(epic, 2, "Fish40");
        Assert.Equal(new[] { 2, 1, 0 }, rare["Fish3"].State);
        Assert.Equal(end, rare["Fish3"].CD_End);
        Assert.Equal(new[] { 0, 2 }, epic["Fish40"].State);
    }

    /// <summary>A cooldown lasts the table's CD minutes, is not extended while running, restarts once over (halved, integer, with page 4), and never holds a rank-0 fish.</summary>
    [Fact]
    public void CooldownRunsTheTableMinutesOnce()
    {
        using var game = new Game().Start();
        var rare = new FishObjectSave("Fish3");
        // A new save has no cooldown running.
        Assert.True(rare.IsCD_Finish());
        // Fish3's table CD is 25 minutes.
        EndsIn(rare, 25);
        var first = rare.CD_End;
        Assert.False(rare.IsCD_Finish());

        // SetOffset sets the offset outright: 20 minutes in, the cooldown still runs and SetCD_End
        // keeps the first end.
        UnbiasedTime.SetOffset(TimeSpan.FromMinutes(20));
        rare.SetCD_End();
        Assert.Equal(first, rare.CD_End);
        Assert.False(rare.IsCD_Finish());

        // 26 minutes is past the 25-minute end.
        UnbiasedTime.SetOffset(TimeSpan.FromMinutes(26));
        Assert.True(rare.IsCD_Finish());
        game.Run(() => Game.Data.IsAlbumFinishAndGetPage4 = true);
        // Page 4 halves the CD: 25 / 2 = 12 in integer division.
        EndsIn(rare, 12);
        Assert.False(rare.IsCD_Finish());

        // Fish1 is rank 0: even with an end an hour ahead, the cooldown reads finished.
        var common = new FishObjectSave("Fish1") { CD_End = UnbiasedTime.Instance.Now().AddHours(1) };
        Assert.True(common.IsCD_Finish());
    }

    /// <summary>IsFull, HaveGold, GoldIndex and EmptyCount read the slot states (0 empty, 1 in the sea, 2 golden).</summary>
    [Fact]
    public void SlotQueriesReadTheStateList()
    {
        var save = new FishObjectSave("Fish3");
        // Rows are (state, IsFull, HaveGold, GoldIndex, EmptyCount); the list length varies by
        // row.
        foreach (var (state, full, gold, index, empty) in new[]
        {
            (new[] { 0, 0, 0 }, false, false, -1, 3),
            (new[] { 1, 2, 0 }, false, true, 1, 1),
            (new[] { 1, 1 }, true, false, -1, 0),
            (new[] { 2, 1, 2 }, true, true, 0, 0),
        })
        {
            save.State = state.ToList();
            // IsFull means no zeros, HaveGold any 2, GoldIndex the first 2 or −1 (0 in [2, 1, 2]),
            // and EmptyCount the number of zeros.
            Assert.Equal((full, gold, index, empty), (save.IsFull(), save.HaveGold(), save.GoldIndex(), save.EmptyCount()));
        }
    }

    /// <summary>AddOneState adds one empty slot to every rare and epic entry, and only once page 5 is claimed.</summary>
    [Fact]
    public void AddOneStateNeedsPage5()
    {
        using var game = new Game().Start();
        // Live slot objects from both dictionaries, so later changes show through them.
        var all = Game.Data.GetFishObjectRareSave().Values.Concat(Game.Data.GetFishObjectEpicSave().Values).ToList();
        // Copies of each list, taken before any call, to compare against.
        var before = all.Select(s => s.State.ToList()).ToList();
        // Without page 5 the call changes nothing.
        game.Run(() => Game.Data.AddOneState());
        Assert.Equal(before, all.Select(s => s.State));
        game.Run(() =>
        {
            Game.Data.IsAlbumFinishAndGetPage5 = true;
            Game.Data.AddOneState();
        });
        // Rare and epic entries together number 11.
        Assert.Equal(11, all.Count);
        // Each list gains exactly one 0 at its end.
        Assert.Equal(before.Select(s => s.Append(0)), all.Select(s => s.State));
    }

    /// <summary>Every table getter answers an unknown id with its neutral default instead of throwing.</summary>
    [Fact]
    public void FishTableGettersDefaultForAnUnknownId()
    {
        // An id the table has no row for.
        const string id = "Fish41";
        var t = Table;
        Assert.All(new[] { t.Name(id), t.NameLocal(id), t.InfoLocal(id), t.SmallIcon(id) }, s => Assert.Equal(string.Empty, s));
        Assert.All(new[] { t.Size(id), t.Rate(id), t.DeepMin(id), t.DeepMax(id), t.Speed(id), t.PivotX(id), t.PivotY(id),
            t.HookUpAngle(id), t.PictureScale(id), t.GameScale(id) }, f => Assert.Equal(0f, f));
        // The integer getters widen into one long array, so one check covers them all.
        Assert.All(new long[] { t.Rank(id), t.Path(id), t.Profit(id), t.AppearCount(id), t.MaxCount(id), t.CD(id) }, n => Assert.Equal(0L, n));
        // All three appear flags are false.
        Assert.False(t.AppearMorning(id) || t.AppearEvening(id) || t.AppearNight(id));
    }
}

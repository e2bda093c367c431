/*
 * Holds one fish's save record: a state slot per allowed catch, plus a cooldown end time checked
 * against UnbiasedTime.
 */
using System;
using System.Collections.Generic;

public class FishObjectSave
{
    public string ID = string.Empty;
    public List<int> State = new List<int>();
    public DateTime CD_End = default(DateTime);

    public FishObjectSave(string id)
    {
        this.ID = id;
        // There is one slot per MaxCount, each 0. An id missing from the table gives an empty
        // list, which IsFull reports as full.
        this.State = new List<int>(new int[SingletonTable<FishTable, FishData>.Instance.MaxCount(this.ID)]);
    }
    public void SetCD_End()
    {
        // A cooldown that is still running is not restarted or extended.
        if (DateTime.Compare(UnbiasedTime.Instance.Now(), this.CD_End) < 0) return;
        int cd = SingletonTable<FishTable, FishData>.Instance.CD(this.ID);
        // This halving uses integer division, so a 15-minute CD becomes 7.
        if (Singleton<PlayerDataSystem>.Instance.IsAlbumFinishAndGetPage4 == true) cd = cd / 2;
        this.CD_End = UnbiasedTime.Instance.Now().AddMinutes(cd);
    }
    public bool IsCD_Finish()
    {
        // A default CD_End is already past, and Rank.平民 fish are always ready.
        return DateTime.Compare(UnbiasedTime.Instance.Now(), this.CD_End) >= 0 || SingletonTable<FishTable, FishData>.Instance.Rank(this.ID) == (int)Rank.平民;
    }
    public bool IsFull()
    {
        return (this.State.IndexOf((int)FishGetState.throwOut) == -1);
    }
    public int EmptyCount()
    {
        return this.State.FindAll(state => state == (int)FishGetState.throwOut).Count;
    }
    public bool HaveGold()
    {
        return !(this.State.IndexOf((int)FishGetState.golden) == -1);
    }
    public int GoldIndex()
    {
        return this.State.IndexOf((int)FishGetState.golden);
    }
}

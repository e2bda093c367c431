/*
 * Owns the single PlayerData record and persists it as UTF-8 JSON in GameSave.dat under
 * Application.persistentDataPath. Load must run before any other member, since every property and
 * method reads PlayerData. Load either deserializes the file and adds records for rare and epic
 * fish listed in FishTable, or starts new data. Most setters clamp the value and then call Save at
 * once. The First flags, Version, CloseTime, the per-fish state and cooldown setters and
 * AddOneState change only memory and reach disk with the next Save. After Delete, Save writes
 * nothing while PlayerPrefsManager.IsDelete stays true.
 */
using UnityEngine;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

public class PlayerDataSystem : Singleton<PlayerDataSystem>
{
    /// <summary>
    /// Null until Load or NewData runs.
    /// </summary>
    private PlayerData PlayerData;

    private const string FileName = "GameSave.dat";
    /// <summary>
    /// The path is fixed at construction, so persistentDataPath is read once per instance.
    /// </summary>
    private string FilePath = Path.Combine(Application.persistentDataPath, FileName);

    public string Version { get => this.PlayerData.Version; set => this.PlayerData.Version = value; }
    public long Money
    {
        get
        {
            return this.PlayerData.Money;
        }
        set
        {
            this.PlayerData.Money = value;
            // Clamps to 999,999,999,999,999,999 (an 18-digit cap), so a caller adding to
            // a huge balance is capped here.
            if (this.PlayerData.Money >= 999999999999999999) this.PlayerData.Money = 999999999999999999;
            // Results of zero or less settle at 0. Every assignment writes the whole save to disk,
            // even when the value is unchanged.
            if (this.PlayerData.Money <= 0) this.PlayerData.Money = 0;
            this.Save();
        }
    }
    public uint DeepLevel
    {
        get
        {
            return this.PlayerData.DeepLevel;
        }
        set
        {
            this.PlayerData.DeepLevel = value;
            // Values above 95 are stored as 95; as a uint the level cannot go below 0.
            if (this.PlayerData.DeepLevel >= 95) this.PlayerData.DeepLevel = 95;
            this.Save();
        }
    }
    public uint RewardLevel
    {
        get
        {
            return this.PlayerData.RewardLevel;
        }
        set
        {
            this.PlayerData.RewardLevel = value;
            if (this.PlayerData.RewardLevel >= 95) this.PlayerData.RewardLevel = 95;
            this.Save();
        }
    }
    public uint OfflineLevel
    {
        get
        {
            return this.PlayerData.OfflineLevel;
        }
        set
        {
            this.PlayerData.OfflineLevel = value;
            // The offline level caps at 1000 rather than 95.
            if (this.PlayerData.OfflineLevel >= 1000) this.PlayerData.OfflineLevel = 1000;
            this.Save();
        }
    }

    public bool IsOpenGoldenFish3 { get => this.PlayerData.IsOpenGoldenFish3; set { this.PlayerData.IsOpenGoldenFish3 = value; this.Save(); } }
    public bool IsOpenGolden { get => this.PlayerData.IsOpenGolden; set { this.PlayerData.IsOpenGolden = value; this.Save(); } }
    public bool IsOpenTimeSystem { get => this.PlayerData.IsOpenTimeSystem; set { this.PlayerData.IsOpenTimeSystem = value; this.Save(); } }
    public bool IsOpenDoubleClick { get => this.PlayerData.IsOpenDoubleClick; set { this.PlayerData.IsOpenDoubleClick = value; this.Save(); } }
    public uint EveryDeep50 { get => this.PlayerData.EveryDeep50; set { this.PlayerData.EveryDeep50 = value; this.Save(); } }

    /// <summary>
    /// These flags change only memory and are written out by the next call that saves.
    /// </summary>
    public bool FirstFishing { get => this.PlayerData.FirstFishing; set => this.PlayerData.FirstFishing = value; }
    public bool FirstUpgrade { get => this.PlayerData.FirstUpgrade; set => this.PlayerData.FirstUpgrade = value; }
    public bool FirstDeep60 { get => this.PlayerData.FirstDeep60; set => this.PlayerData.FirstDeep60 = value; }
    public bool FirstDeep70 { get => this.PlayerData.FirstDeep70; set => this.PlayerData.FirstDeep70 = value; }
    public bool FirstDeep80 { get => this.PlayerData.FirstDeep80; set => this.PlayerData.FirstDeep80 = value; }
    public bool FirstDeep90 { get => this.PlayerData.FirstDeep90; set => this.PlayerData.FirstDeep90 = value; }
    public bool FirstDeep100 { get => this.PlayerData.FirstDeep100; set => this.PlayerData.FirstDeep100 = value; }
    public bool FirstGetTurtle { get => this.PlayerData.FirstGetTurtle; set => this.PlayerData.FirstGetTurtle = value; }
    public bool FirstDeep150 { get => this.PlayerData.FirstDeep150; set => this.PlayerData.FirstDeep150 = value; }
    public bool FirstDeep200 { get => this.PlayerData.FirstDeep200; set => this.PlayerData.FirstDeep200 = value; }

    public DateTime CloseTime { get => this.PlayerData.CloseTime; set => this.PlayerData.CloseTime = value; }

    public void AddHaveFishList(string id)
    {
        if (this.PlayerData.HaveFishList.Contains(id) == true) return;
        // The analytics call fires only on the first add, since a repeated id returns above.
        if (id == "Fish18") AnalyticsManager.FirstGetTurtle();
        this.PlayerData.HaveFishList.Add(id);
        this.Save();
    }
    public List<string> GetHaveFishList()
    {
        // Returns the live list, so callers that add to it skip the duplicate check and the save.
        return this.PlayerData.HaveFishList;
    }
    public bool CheckIsNewFish(string id)
    {
        return !this.PlayerData.HaveFishList.Contains(id);
    }

    public void AddHaveGoldenList(string id)
    {
        if (this.PlayerData.HaveGoldenList.Contains(id) == true) return;
        this.PlayerData.HaveGoldenList.Add(id);
        this.Save();
    }
    public List<string> GetHaveGoldenList()
    {
        return this.PlayerData.HaveGoldenList;
    }
    public bool CheckIsNewGolden(string id)
    {
        return !this.PlayerData.HaveGoldenList.Contains(id);
    }

    public Dictionary<string, FishObjectSave> GetFishObjectRareSave()
    {
        return this.PlayerData.FishObjectRareSave;
    }
    public Dictionary<string, FishObjectSave> GetFishObjectEpicSave()
    {
        return this.PlayerData.FishObjectEpicSave;
    }
    public void SetRareCD(string id)
    {
        // Throws KeyNotFoundException for an id that has no rare record. The new end time is not
        // saved here.
        this.PlayerData.FishObjectRareSave[id].SetCD_End();
    }
    public void SetEpicCD(string id)
    {
        this.PlayerData.FishObjectEpicSave[id].SetCD_End();
    }
    public void SetRareState(string id, int index, int state)
    {
        // The index must be within the fish's State list, and the change is not saved here.
        this.PlayerData.FishObjectRareSave[id].State[index] = state;
    }
    public void SetEpicState(string id, int index, int state)
    {
        this.PlayerData.FishObjectEpicSave[id].State[index] = state;
    }
    public bool RareFull(string id)
    {
        return this.PlayerData.FishObjectRareSave[id].IsFull();
    }
    public bool EpicFull(string id)
    {
        return this.PlayerData.FishObjectEpicSave[id].IsFull();
    }
    public bool RareHaveGold(string id)
    {
        return this.PlayerData.FishObjectRareSave[id].HaveGold();
    }
    public bool EpicHaveGold(string id)
    {
        return this.PlayerData.FishObjectEpicSave[id].HaveGold();
    }
    public void AddOneState()
    {
        // Each call while the page-5 flag is set adds one more throwOut slot to every rare and
        // epic record, so two calls add two slots. Nothing is saved here.
        if (this.IsAlbumFinishAndGetPage5 == false) return;
        foreach (var item in this.PlayerData.FishObjectRareSave)
        {
            item.Value.State.Add((int)FishGetState.throwOut);
        }
        foreach (var item in this.PlayerData.FishObjectEpicSave)
        {
            item.Value.State.Add((int)FishGetState.throwOut);
        }
    }

    /// <summary>
    /// Each page flag saves when set. The page-4 flag halves fish cooldowns in FishObjectSave, and
    /// the page-5 flag enables AddOneState.
    /// </summary>
    public bool IsAlbumFinishAndGetPage1 { get => this.PlayerData.IsAlbumFinishAndGetPage1; set { this.PlayerData.IsAlbumFinishAndGetPage1 = value; this.Save(); } }
    public bool IsAlbumFinishAndGetPage2 { get => this.PlayerData.IsAlbumFinishAndGetPage2; set { this.PlayerData.IsAlbumFinishAndGetPage2 = value; this.Save(); } }
    public bool IsAlbumFinishAndGetPage3 { get => this.PlayerData.IsAlbumFinishAndGetPage3; set { this.PlayerData.IsAlbumFinishAndGetPage3 = value; this.Save(); } }
    public bool IsAlbumFinishAndGetPage4 { get => this.PlayerData.IsAlbumFinishAndGetPage4; set { this.PlayerData.IsAlbumFinishAndGetPage4 = value; this.Save(); } }
    public bool IsAlbumFinishAndGetPage5 { get => this.PlayerData.IsAlbumFinishAndGetPage5; set { this.PlayerData.IsAlbumFinishAndGetPage5 = value; this.Save(); } }

    public void Save()
    {
        // Once Delete has run in this session, no save is written, so a later Load finds no file
        // and starts new data.
        if (PlayerPrefsManager.IsDelete == true) return;
        string data = JsonConvert.SerializeObject(PlayerData);
        byte[] bytes = Encoding.UTF8.GetBytes(data);

        try
        {
            // Written beside the save and then swapped in, so a failed write leaves the last save
            // whole.
            File.WriteAllBytes(FilePath + ".tmp", bytes);
            if (File.Exists(FilePath) == true) File.Replace(FilePath + ".tmp", FilePath, null);
            else File.Move(FilePath + ".tmp", FilePath);
        }
        catch (Exception e)
        {
            // Write failures are only logged. The caller gets no error, and the in-memory data
            // stays ahead of the file.
            Debug.Log(e);
        }
    }
    /// <summary>
    /// A missing file starts a new game, and so does a file that holds no save, such as corrupt
    /// or truncated JSON; the failure is logged.
    /// </summary>
    public void Load()
    {
        try
        {
            // A missing file is the normal first-run path and never reaches the catch blocks.
            if (File.Exists(FilePath) == false)
            {
                this.NewData();
                return;
            }

            byte[] bytes = File.ReadAllBytes(FilePath);
            string data = Encoding.UTF8.GetString(bytes);

            // Deserializing the literal null gives a null PlayerData. The Check calls then throw,
            // the general catch logs the error, and the null check at the end starts new data.
            this.PlayerData = JsonConvert.DeserializeObject<PlayerData>(data);
            // Adds records for fish added to the table since the save was written. Existing
            // records and their states are kept.
            this.CheckFishObjectRareSave();
            this.CheckFishObjectEpicSave();

            Debug.Log(data);
        }
        catch (FileNotFoundException e)
        {
            Debug.Log(e);
            this.NewData();
        }
        catch (Exception e)
        {
            // Any other failure is logged, and the null check below decides whether a new game
            // starts.
            Debug.Log(e);
        }
        if (this.PlayerData == null) this.NewData();
    }
    private void NewData()
    {
        this.PlayerData = new PlayerData();
        this.SetNewFishObjectSave();
        // Sets PlayerPrefsManager.IsNewData; the new data is not written to disk until something
        // calls Save.
        PlayerPrefsManager.IsNewData = true;
        Debug.Log("New Game");
    }
    public void Delete()
    {
        if (File.Exists(FilePath) == true)
        {
            File.Delete(FilePath);
            // IsDelete is set only when a file existed, and from then on Save returns early. The
            // in-memory data is left as it was.
            PlayerPrefsManager.IsDelete = true;
            Debug.Log("Delete File");
        }
    }
    private void SetNewFishObjectSave()
    {
        string id = string.Empty;
        for (int i = 0; i < SingletonTable<FishTable, FishData>.Instance.ListID.Count; i++)
        {
            id = SingletonTable<FishTable, FishData>.Instance.ListID[i];
            // Only Rank.稀有 and Rank.史詩 ids get a record; the rest are skipped.
            if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.稀有)
            {
                this.PlayerData.FishObjectRareSave.Add(id, new FishObjectSave(id));
            }
            else if (SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.史詩)
            {
                this.PlayerData.FishObjectEpicSave.Add(id, new FishObjectSave(id));
            }
        }
    }
    private void CheckFishObjectRareSave()
    {
        // A record count equal to the table's rare count is taken to mean nothing is missing, so
        // the scan is skipped.
        if (this.PlayerData.FishObjectRareSave.Count == SingletonTable<FishTable, FishData>.Instance.GetRareCount()) return;
        string id = string.Empty;
        for (int i = 0; i < SingletonTable<FishTable, FishData>.Instance.ListID.Count; i++)
        {
            id = SingletonTable<FishTable, FishData>.Instance.ListID[i];
            // Only missing ids are added. Records whose ids have left the table stay in the
            // dictionary.
            if (this.PlayerData.FishObjectRareSave.ContainsKey(id) == false && SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.稀有)
            {
                this.PlayerData.FishObjectRareSave.Add(id, new FishObjectSave(id));
            }
        }
    }
    private void CheckFishObjectEpicSave()
    {
        // Uses the same count shortcut and top-up as the rare version, for the epic dictionary and
        // Rank.史詩.
        if (this.PlayerData.FishObjectEpicSave.Count == SingletonTable<FishTable, FishData>.Instance.GetEpicCount()) return;
        string id = string.Empty;
        for (int i = 0; i < SingletonTable<FishTable, FishData>.Instance.ListID.Count; i++)
        {
            id = SingletonTable<FishTable, FishData>.Instance.ListID[i];
            if (this.PlayerData.FishObjectEpicSave.ContainsKey(id) == false && SingletonTable<FishTable, FishData>.Instance.Rank(id) == (int)Rank.史詩)
            {
                this.PlayerData.FishObjectEpicSave.Add(id, new FishObjectSave(id));
            }
        }
    }
}

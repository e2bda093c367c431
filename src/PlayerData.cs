/*
 * Holds everything the save keeps: money, the three upgrade levels, the unlock and first-time
 * flags, the close time, the fish and golden fish caught, the rare and epic slot saves by key, and
 * the album pages claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved game that PlayerDataSystem writes as JSON. The lists and slot dictionaries start empty,
/// never null.
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Takes the running app's version when the object is made.
    /// </summary>
    public string Version = Application.version;
    public long Money;
    public uint DeepLevel;
    public uint RewardLevel;
    public uint OfflineLevel;
    public uint EveryDeep50;

    public bool IsOpenGoldenFish3;
    public bool IsOpenGolden;
    public bool IsOpenTimeSystem;
    public bool IsOpenDoubleClick;

    public bool FirstFishing;
    public bool FirstUpgrade;
    public bool FirstDeep60;
    public bool FirstDeep70;
    public bool FirstDeep80;
    public bool FirstDeep90;
    public bool FirstDeep100;
    public bool FirstGetTurtle;
    public bool FirstDeep150;
    public bool FirstDeep200;

    /// <summary>
    /// default(DateTime) means no close has been saved, and GameSystem.PayOffline then pays
    /// nothing.
    /// </summary>
    public DateTime CloseTime;

    public List<string> HaveFishList = new List<string>();
    public List<string> HaveGoldenList = new List<string>();
    public Dictionary<string, FishObjectSave> FishObjectRareSave = new Dictionary<string, FishObjectSave>();
    public Dictionary<string, FishObjectSave> FishObjectEpicSave = new Dictionary<string, FishObjectSave>();

    public bool IsAlbumFinishAndGetPage1;
    public bool IsAlbumFinishAndGetPage2;
    public bool IsAlbumFinishAndGetPage3;
    public bool IsAlbumFinishAndGetPage4;
    public bool IsAlbumFinishAndGetPage5;
}

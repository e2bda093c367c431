using System;
using UnityEngine;

/// <summary>
/// The fishing states; Idle is the rest state at the surface, empty-handed.
/// </summary>
public enum FishingNowState
{
    Idle,
    Throw,
    GetDown,
    GetDownSpeedDown,
    ReadyDoubleClick,
    GetUp,
    FastUp,
    Total,
    TotalShowNewFish,
    TotalPlayFishAward,
}

public enum FishObjectState
{
    Idle,
    MoveLeft,
    MoveRight,
    Pause,
    HookUp,
    ThrowOut,
}

/// <summary>
/// Saved slot values of rare and epic fish: 0 empty, 1 in the sea, 2 golden.
/// </summary>
public enum FishGetState
{
    throwOut = 0,
    jump = 1,
    golden = 2,
}

/// <summary>
/// Fish rank: common, rare, epic.
/// </summary>
public enum Rank
{
    平民 = 0,
    稀有 = 1,
    史詩 = 2,
}

public enum RealWorldTime
{
    Morning,
    Evening,
    Night,
}

public enum SoundName
{
    ButtonYes,
    ButtonNo,
    Throw,
    HookDropSea,
    HookUp,
    FastUp,
    FishingUp,
    MoneyAdd,
    NewFish,
    TipsDoubleClick,
    TripleShow,
    AdsFinish,
    Offline,
    Drop,
    Rate,
}

/// <summary>
/// None is no track: MusicManager starts on it, so the first PlayBGM of any track plays.
/// </summary>
public enum BGMName
{
    None,
    Morning,
    Evening,
    Night,
    DeepSea,
}

public delegate void SkipTimeEvent();

public delegate void AfterBuyIAP();

[Serializable]
public class SoundData
{
    public SoundName Name;
    public AudioClip AudioClip;
}

[Serializable]
public class BGMData
{
    public BGMName Name;
    public AudioClip AudioClip;
}

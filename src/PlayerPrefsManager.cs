using UnityEngine;

/// <summary>
/// Settings kept in PlayerPrefs across runs, and flags of this run only. IsNewData, IsDelete,
/// IsLoading and IsPauseSeeAds are plain statics, never persisted: a persisted IsNewData would make
/// every later launch a new game.
/// </summary>
public static class PlayerPrefsManager
{
    public static bool IsNewData;
    public static bool IsDelete;
    public static bool IsLoading;
    public static bool IsPauseSeeAds;

    public static bool IsFirstDragMove { get => GetBool("IsFirstDragMove"); set => SetBool("IsFirstDragMove", value); }
    public static bool IsAlwaysDouble { get => GetBool("IsAlwaysDouble"); set => SetBool("IsAlwaysDouble", value); }
    public static bool IsMuteBGM { get => GetBool("IsMuteBGM"); set => SetBool("IsMuteBGM", value); }
    public static bool IsMuteSound { get => GetBool("IsMuteSound"); set => SetBool("IsMuteSound", value); }
    public static bool IsRate { get => GetBool("IsRate"); set => SetBool("IsRate", value); }
    public static bool IsOnceCommonTotal { get => GetBool("IsOnceCommonTotal"); set => SetBool("IsOnceCommonTotal", value); }

    public static int RateTimes { get => PlayerPrefs.GetInt("RateTimes", 0); set => PlayerPrefs.SetInt("RateTimes", value); }

    /// <summary>
    /// The first launch's time, set by GameSystem while still empty.
    /// </summary>
    public static string FirstStartTime { get => PlayerPrefs.GetString("FirstStartTime", string.Empty); set => PlayerPrefs.SetString("FirstStartTime", value); }

    private static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}

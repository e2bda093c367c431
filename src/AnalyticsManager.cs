/*
 * Reports player milestones to Firebase Analytics. Init copies the device id, language, open time,
 * first start time and app version into static fields. It then checks Firebase dependencies
 * asynchronously and, only if they are Available, sets IsInit and sends those values as user
 * properties. Each First* method uses a bool on PlayerDataSystem as a once-only guard: it returns
 * if the flag is already set, and otherwise sets it and logs an event whose name, parameter name
 * and value are the same string. None of the logging methods consult IsInit.
 */
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using System;

public class AnalyticsManager
{
    /// <summary>
    /// Becomes true only inside the dependency callback on success, so a failed check leaves it
    /// false and a later Init starts a new check. Two Init calls made before the first callback
    /// arrives each start a check.
    /// </summary>
    public static bool IsInit = false;

    private static string DevicesID = string.Empty;
    private static string Language = string.Empty;
    private static string OpenTime = string.Empty;
    private static string FirstStartTime = string.Empty;
    private static string AppVersion = string.Empty;

    public static void Init()
    {
        if (IsInit)
            return;

        DevicesID = SystemInfo.deviceUniqueIdentifier;
        Language = Application.systemLanguage.ToString();
        // The open time comes from UnbiasedTime rather than the device clock, and is stored with
        // the default DateTime string format.
        OpenTime = UnbiasedTime.Instance.Now().ToString();
        FirstStartTime = PlayerPrefsManager.FirstStartTime;
        AppVersion = Application.version;

        // The user properties are sent only after this callback runs, not when Init returns.
        FirebaseApp.CheckDependenciesAsync().ContinueWith(task =>
        {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                IsInit = true;

                FirebaseAnalytics.SetUserProperty("DevicesID", DevicesID);
                FirebaseAnalytics.SetUserProperty("Language", Language);
                FirebaseAnalytics.SetUserProperty("OpenTime", OpenTime);
                FirebaseAnalytics.SetUserProperty("FirstStartTime", FirstStartTime);
                FirebaseAnalytics.SetUserProperty("App Version", AppVersion);
            }
            else
            {
                Debug.LogError(
                  String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    public static void FirstFishing()
    {
        // The flag is set before the event is logged, so a second call returns early here even
        // while the first event is still being sent.
        if (Singleton<PlayerDataSystem>.Instance.FirstFishing)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstFishing = true;
        FirebaseAnalytics.LogEvent("FirstFishing", new Parameter("FirstFishing", "FirstFishing"));
    }

    public static void FirstUpgrade()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstUpgrade)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstUpgrade = true;
        FirebaseAnalytics.LogEvent("FirstUpgrade", new Parameter("FirstUpgrade", "FirstUpgrade"));
    }

    /// <summary>
    /// The depth milestones 60, 70, 80, 90, 100, 150 and 200 follow the same guard pattern, each
    /// with its own PlayerDataSystem flag.
    /// </summary>
    public static void FirstDeep60()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep60)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep60 = true;
        FirebaseAnalytics.LogEvent("FirstDeep60", new Parameter("FirstDeep60", "FirstDeep60"));
    }

    public static void FirstDeep70()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep70)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep70 = true;
        FirebaseAnalytics.LogEvent("FirstDeep70", new Parameter("FirstDeep70", "FirstDeep70"));
    }

    public static void FirstDeep80()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep80)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep80 = true;
        FirebaseAnalytics.LogEvent("FirstDeep80", new Parameter("FirstDeep80", "FirstDeep80"));
    }

    public static void FirstDeep90()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep90)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep90 = true;
        FirebaseAnalytics.LogEvent("FirstDeep90", new Parameter("FirstDeep90", "FirstDeep90"));
    }

    public static void FirstDeep100()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep100)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep100 = true;
        FirebaseAnalytics.LogEvent("FirstDeep100", new Parameter("FirstDeep100", "FirstDeep100"));
    }

    public static void FirstGetTurtle()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstGetTurtle)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstGetTurtle = true;
        FirebaseAnalytics.LogEvent("FirstGetTurtle", new Parameter("FirstGetTurtle", "FirstGetTurtle"));
    }

    public static void Rate(bool isRate)
    {
        // The counter is incremented before it is read, so the first call logs "Rate_1" with the
        // value "True" or "False", and the next call logs "Rate_2".
        PlayerPrefsManager.RateTimes++;
        int timesNow = PlayerPrefsManager.RateTimes;
        FirebaseAnalytics.LogEvent("Rate_" + timesNow, new Parameter("Rate_" + timesNow, isRate.ToString()));
    }

    public static void RateFromSetting()
    {
        // There is no guard, so this logs once per call.
        FirebaseAnalytics.LogEvent("RateFromSetting", new Parameter("RateFromSetting", "RateFromSetting"));
    }

    public static void FirstDeep150()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep150)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep150 = true;
        FirebaseAnalytics.LogEvent("FirstDeep150", new Parameter("FirstDeep150", "FirstDeep150"));
    }

    public static void FirstDeep200()
    {
        if (Singleton<PlayerDataSystem>.Instance.FirstDeep200)
            return;

        Singleton<PlayerDataSystem>.Instance.FirstDeep200 = true;
        FirebaseAnalytics.LogEvent("FirstDeep200", new Parameter("FirstDeep200", "FirstDeep200"));
    }

    /// <summary>
    /// Both click events below log on every call.
    /// </summary>
    public static void ClickFishingDouble()
    {
        FirebaseAnalytics.LogEvent("ClickFishingDouble", new Parameter("ClickFishingDouble", "ClickFishingDouble"));
    }

    public static void ClickOfflineDouble()
    {
        FirebaseAnalytics.LogEvent("ClickOfflineDouble", new Parameter("ClickOfflineDouble", "ClickOfflineDouble"));
    }
}

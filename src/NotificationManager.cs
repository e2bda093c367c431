/*
 * Schedules local reminder notifications through UTNotifications while the app is away and clears
 * them when it returns. Quitting or pausing schedules reminders for 24 and 48 hours ahead, timed
 * from UnbiasedTime. Start and regaining focus cancel every pending notification. Each entry point
 * returns early in the Windows editor.
 */
using UnityEngine;
using Application = UnityEngine.Application;
using UTNotifications;

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Initialize runs in Awake so that the manager is ready before Start cancels any leftover
    /// reminders.
    /// </summary>
    void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        // Initialize Manager
        Manager.Instance.Initialize(true);
    }

    void Start()
    {
        CancelPush();
    }

    private void CancelPush()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        Manager.Instance.CancelAllNotifications();
    }

    void OnApplicationQuit()
    {
        DoPush();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Only a pause (true) schedules; resuming is handled by focus, which cancels the
            // scheduled reminders.
            DoPush();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            CancelPush();
        }
    }

    /// <summary>
    /// Schedules the 24 h and 48 h reminders.
    /// </summary>
    void DoPush()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        PushLeave24H();
        PushLeave48H();
    }

    private void PushLeave5H()
    {
        // Each of the two messages has about even odds.
        if (Random.Range(0f, 1f) <= 0.5f)
        {
            Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddHours(5), "Fishing Quest", "You have earned lots of money.", 2, null, "fishingquest");
        }
        else
        {
            Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddHours(5), "Fishing Quest", "Check out all the money you have earned.", 2, null, "fishingquest");
        }
    }

    private void PushLeave24H()
    {
        Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddHours(24), "Fishing Quest", "Collect your money!", 0, null, "fishingquest");
    }

    private void PushLeave48H()
    {
        Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddHours(48), "Fishing Quest", "Rare fish spotted! Come and catch them!", 1, null, "fishingquest");
    }

    private void TestPush()
    {
        Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddSeconds(20), "Fishing Quest", "1", 100, null, "fishingquest");
        Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddSeconds(40), "Fishing Quest", "2", 101, null, "fishingquest");
        Manager.Instance.ScheduleNotification(UnbiasedTime.Instance.Now().AddSeconds(60), "Fishing Quest", "3", 102, null, "fishingquest");
    }
}

// Stand-in for the UTNotifications plug-in: the Manager keeps the local notification schedule and
// prints each change (there is no device to show them); Settings holds the two push flags.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class Manager
    {
        static Manager instance = new Manager();
        private readonly SortedDictionary<int, string> scheduled = new SortedDictionary<int, string>();

        public static Manager Instance => instance;

        internal static void Reset() => instance = new Manager();

        public bool Initialized { get; private set; }

        public event Action OnInitialized;

        /// <summary>The schedule as "id: time title: text" lines.</summary>
        public IEnumerable<string> Scheduled => scheduled.Values;

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            Engine.Print("[notifications] initialized");
            OnInitialized?.Invoke();
            return true;
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            scheduled[id] = id + ": " + triggerDateTime.ToString("yyyy-MM-dd HH:mm") + " " + title + ": " + text;
            Engine.Print("[notifications] scheduled " + scheduled[id]);
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
            Engine.Print("[notifications] all cancelled");
        }
    }

    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        public bool PushNotificationsEnabledFirebase = false;
        public bool PushNotificationsEnabledAmazon = false;
    }
}

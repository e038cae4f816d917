using System;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Local notifications: the game's subclass schedules them when the game goes to the
    /// background, for players who allowed notifications. The device token is read from the push
    /// service of Android only. WebGL has no local notifications, so a scheduled one is only logged.
    /// </summary>
    public abstract class NotificationScheduler : MonoBehaviour
    {
        public bool HasEnabledNotifications
        {
            get { return Singleton<UserProperties>.Instance.HasEnabledNotifications; }
        }

        public abstract void ScheduleNotifications();

        public abstract void UpdateDeviceToken();

        private void Start()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                UpdateDeviceToken();
            }
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused && HasEnabledNotifications)
            {
                ScheduleNotifications();
            }
            else if (!paused && Application.platform == RuntimePlatform.Android)
            {
                UpdateDeviceToken();
            }
        }

        public void ScheduleLocalNotification(DateTime fireDate, string title, string text)
        {
            ScheduleLocalNotification(fireDate, title, text, null, null, null, null);
        }

        /// <summary>
        /// A fire date inside the do-not-disturb window moves to the window's end. The window needs
        /// both hours; absent minutes read as 0. It may pass midnight, e.g. 22:00 to 08:00.
        /// </summary>
        public void ScheduleLocalNotification(DateTime fireDate, string title, string text,
            int? doNotDisturbStartHours, int? doNotDisturbStartMinutes, int? doNotDisturbEndHours, int? doNotDisturbEndMinutes)
        {
            if (doNotDisturbStartHours.HasValue && doNotDisturbEndHours.HasValue)
            {
                TimeSpan start = new TimeSpan(doNotDisturbStartHours.Value, doNotDisturbStartMinutes ?? 0, 0);
                TimeSpan end = new TimeSpan(doNotDisturbEndHours.Value, doNotDisturbEndMinutes ?? 0, 0);
                TimeSpan time = fireDate.TimeOfDay;
                bool quiet = start <= end ? time >= start && time < end : time >= start || time < end;
                if (quiet)
                {
                    DateTime endDate = fireDate.Date + end;
                    fireDate = endDate < fireDate ? endDate.AddDays(1) : endDate;
                }
            }
            Debug.Log("[Notifications] Scheduled \"" + title + "\" (" + text + ") for " + fireDate);
        }
    }
}

// Stand-in for PartaGames' Android local notifications plugin (PartaGames.Android.LocalNotificationUnity). It shows
// nothing; it keeps the scheduled and cancelled notifications.
using System;
using System.Collections.Generic;

namespace PartaGames.Android
{
    public static class LocalNotificationUnity
    {
        /// <summary>
        /// A notification as it was scheduled.
        /// </summary>
        public class Notification
        {
            public string Title;
            public DateTime FireTime;
            public int Id;
        }

        /// <summary>
        /// The notifications waiting to be shown, in the order they were scheduled.
        /// </summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();

        /// <summary>
        /// The notifications cancelled before they were shown.
        /// </summary>
        public static readonly List<Notification> Cancelled = new List<Notification>();

        public static void CreateChannel(string identifier, string name, string description)
        {
        }

        /// <summary>
        /// Schedules a notification for fireTime (local time); one with the same id replaces the earlier one.
        /// </summary>
        public static void SendNotification(string channelId, string title, string body, DateTime fireTime, int id)
        {
            Scheduled.RemoveAll(notification => notification.Id == id);
            Scheduled.Add(new Notification {Title = title, FireTime = fireTime, Id = id});
        }

        /// <summary>
        /// Cancels every scheduled notification.
        /// </summary>
        public static void CancelNotification()
        {
            Cancelled.AddRange(Scheduled);
            Scheduled.Clear();
        }
    }
}

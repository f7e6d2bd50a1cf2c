// Stand-in for the UTNotifications plug-in: the device's notification service is not rebuilt;
// the manager keeps the notifications that are scheduled (a notification replaces a scheduled one
// with the same id) and logs each call.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ScheduledNotification
    {
        public int TriggerInSeconds;
        public string Title;
        public string Text;
        public int Id;
        public IDictionary<string, string> UserData;
        public string NotificationProfile;
    }

    public class Manager
    {
        private static Manager instance;
        private readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

        public static Manager Instance
        {
            get { return instance ?? (instance = new Manager()); }
        }

        public bool Initialized { get; private set; }

        /// <summary>The notifications waiting to be shown, in the order they were scheduled.</summary>
        public IList<ScheduledNotification> Scheduled
        {
            get { return scheduled.AsReadOnly(); }
        }

        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            Initialized = true;
            Debug.Log("UTNotifications: initialized");
            return true;
        }

        public void CancelAllNotifications()
        {
            scheduled.Clear();
            Debug.Log("UTNotifications: all notifications cancelled");
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile)
        {
            if (!Initialized)
            {
                Debug.LogError("UTNotifications: ScheduleNotification called before Initialize");
                return;
            }
            scheduled.RemoveAll(n => n.Id == id);
            ScheduledNotification notification = new ScheduledNotification();
            notification.TriggerInSeconds = triggerInSeconds;
            notification.Title = title;
            notification.Text = text;
            notification.Id = id;
            notification.UserData = userData;
            notification.NotificationProfile = notificationProfile;
            scheduled.Add(notification);
            Debug.Log("UTNotifications: notification " + id + " \"" + title + "\" scheduled in " + triggerInSeconds + " s: " + text);
        }
    }
}

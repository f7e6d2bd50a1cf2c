/*
 * Keeps one persistent instance that schedules local notifications through UTNotifications; each
 * PushNotify call initializes the manager again before scheduling.
 */
using UnityEngine;

public class all_PushNotificationController : MonoBehaviour {

	public static all_PushNotificationController PushNotificationmanager { get; private set; }
    
    void Awake()
    {
        if (PushNotificationmanager != null && PushNotificationmanager != this)
        {
            Destroy(gameObject);
            return;
        }

        PushNotificationmanager = this;
        DontDestroyOnLoad(gameObject);
    }
    
    
    private UTNotifications.Manager notificationsManager;

    public void PushNotify(int time, string title, string message, bool cancelAll = false)
    {
        notificationsManager = UTNotifications.Manager.Instance;
        notificationsManager.Initialize(false, 0, false);

        // With cancelAll, every pending notification is cancelled first, so the new one is the
        // only one left.
        if (cancelAll)
        {
            notificationsManager.CancelAllNotifications();
        }
        notificationsManager.ScheduleNotification(time, title, message, 0, null, null);
    }
}

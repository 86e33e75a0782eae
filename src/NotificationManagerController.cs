/*
 * Unity component that works only when showTestNotification is set. It then clears pending
 * notifications on start, schedules a test notification whenever the app pauses and cancels all
 * notifications on resume.
 */
using UnityEngine;

public class NotificationManagerController : MonoBehaviour {
	
	public Texture2D notificationIcon;
	
	public bool showTestNotification = false; //for debugging issues

	public string notificationIconName = "default_notification_icon";
	public string testNotificationTitle = "Test Title";
	public string testNotificationBody = "Test Body";
	public int testNotificationDelay = 5;

	void Start () {

		// Reading Instance here creates the singleton and runs its native setup even when testing
		// is off.
		NotificationManager notifManager = NotificationManager.Instance;
		
		if (showTestNotification) {
			//cancel previously scheduled notifications
			notifManager.UnscheduleAll();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (showTestNotification) {
			NotificationManager notifManager = NotificationManager.Instance;
			
			if (pauseStatus) {
				notifManager.ScheduleNotification(testNotificationTitle, testNotificationBody, testNotificationDelay);
			} else {
				notifManager.UnscheduleAll();
			}
		}
	}
}

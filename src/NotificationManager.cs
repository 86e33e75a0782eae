/*
 * Wraps a native Android notification component behind a lazily created singleton. The private
 * constructor gets the current Unity activity, builds the native bridge object with it and asks
 * that bridge for its notification manager. Java errors during this setup are only logged.
 * ScheduleNotification and UnscheduleAll forward their calls to that native object.
 */
using UnityEngine;

public class NotificationManager {
	AndroidJavaObject activityContext = null;
	AndroidJavaObject quadetraAndroidNative = null;
	AndroidJavaObject notificationManagerNative = null;

	private static NotificationManager instance;

	public string notificationIconName = "default_notification_icon";

	private NotificationManager ()
	{
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			//Init native QUADETRA bridge
			quadetraAndroidNative = new AndroidJavaObject("com.quadetra_media.poaandroidnative.main.QUADETRAAndroidNative", activityContext);
			//get NotificationManagerNative component
			notificationManagerNative = quadetraAndroidNative.Call<AndroidJavaObject>("notificationManager");
		}
		catch(AndroidJavaException ex)
		{
			Debug.LogError(ex.Message);
		}
	}

	public static NotificationManager Instance
	{
		get {
			// The instance is created on first access, so the native lookups run at that point
			// rather than at load.
			if (instance == null) {
				instance = new NotificationManager();
			}
			
			return instance;
		}
	}

	public void ScheduleNotification(string notificationTitle, string notificationText, int delayInSecs)
	{
		//schedules delayed notification
		object[] args = new object[3] { notificationTitle, notificationText, delayInSecs };
		// Arguments reach the Java method in this order: title, text, delay in seconds.
		notificationManagerNative.Call("scheduleNotification", args);
	}

	public void UnscheduleAll()
	{
		//remove all scheduled notifications
		notificationManagerNative.Call("cancelAll");;
	}
	
}

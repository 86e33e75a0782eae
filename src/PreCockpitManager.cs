/*
 * Fetches the PreCockpit and UnityLocalNotifications singletons on Awake, then schedules a local
 * notification when the app pauses and unschedules it when the app resumes.
 */
using UnityEngine;

public class PreCockpitManager : MonoBehaviour
{	
	public PreCockpit preCockpit;
	public UnityLocalNotifications pushManager;

	private void Awake()
	{
		preCockpit = PreCockpit.GetInstance();
		pushManager = UnityLocalNotifications.GetInstance();
	}
	
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) 
		{
			// local pushes
			Debug.LogError("About to schedule local push"); 
			this.pushManager.Schedule(string.Empty,string.Empty, string.Empty);
		}
		else
		{
			Debug.LogError("About to cancel local push");
			pushManager.UnSchedule();
		}
	}
}

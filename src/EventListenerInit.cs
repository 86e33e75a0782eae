/*
 * Provides the static hook that EventListener.Awake calls on waking.
 */
using UnityEngine;

public class EventListenerInit : MonoBehaviour {

	public static void InitEventListener()
	{
	
	}

}

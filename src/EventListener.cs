/*
 * Turns lifecycle notifications, delivered as calls to its public string-argument methods, into
 * static events that any class can subscribe to without holding a reference to the listener. Each
 * handler logs and then raises one event, and ApplicationDidBecomeActive picks between two events
 * by its message.
 */
using UnityEngine;
using System;

public class EventListener : MonoBehaviour {

	public static event Action ApplicationDidBecomeActiveAfterBackgroundEvent;
	public static event Action ApplicationDidEnterBackgroundEvent;
	public static event Action ApplicationWillResignActiveEvent;
	public static event Action ApplicationDidBecomeActiveEvent;
	
	void Awake () 
	{
		EventListenerInit.InitEventListener();
	}
	
	public void ApplicationDidBecomeActive(string message){

		// Only the exact text didBecomeActiveFromBackground selects the after-background event;
		// any other text, including an empty one, raises the plain became-active event, and the
		// message must not be null since Equals is called on it.
		if (message.Equals ("didBecomeActiveFromBackground")) {
			
			Debug.LogError ("ApplicationDidBecomeActiveAfterBackgroundEvent Fired");
			if (ApplicationDidBecomeActiveAfterBackgroundEvent != null)
			{
				ApplicationDidBecomeActiveAfterBackgroundEvent();
			}
		} else {
			
			Debug.LogError ("ApplicationDidBecomeActiveEvent Fired");
			
			if (ApplicationDidBecomeActiveEvent != null)
			{
				ApplicationDidBecomeActiveEvent();
			}
		}
	}

	public void ApplicationDidEnterBackground(string message){
		
		Debug.LogError ("ApplicationDidEnterBackgroundEvent Fired");
		
		if (ApplicationDidEnterBackgroundEvent != null)
		{
			ApplicationDidEnterBackgroundEvent();
		}
	}


	public void ApplicationWillResignActive(string message){
		
		Debug.LogError ("ApplicationWillResignActiveEvent Fired");
		
		if (ApplicationWillResignActiveEvent != null)
		{
			ApplicationWillResignActiveEvent();
		}
	}

}

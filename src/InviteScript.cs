/*
 * Plays the parent's select sound, flags that the player is leaving the app, and starts a
 * plain-text send intent with a fixed message through Unity's current activity.
 */
using UnityEngine;

public class InviteScript : MonoBehaviour
{
	AudioSource Select;
	
	// Use this for initialization
	void Start ()
	{
		// InvitePressed uses this cached source, so Start must have run before it.
		Select = transform.parent.GetComponent<AudioSource>();
	}
	
	public void InvitePressed ()
	{
		Select.Play();
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, PasswordManager.tableName);

		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent");
		// Intent setters return the intent itself, which is why they are called with an
		// AndroidJavaObject return type.
		intent.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
		intent.Call<AndroidJavaObject> ("setType", "text/plain");
		intent.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), "OMG! This game is awesome! #StickyBalls\nhttps://links.example/srd?fp=2&ff=1&fg=2&tg=2");

		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

		currentActivity.Call ("startActivity", intent);
	}
}

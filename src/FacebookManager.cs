/*
 * Wraps the Facebook SDK for feed sharing and analytics. The SDK is initialised whenever the
 * component is enabled, and the app is marked active once that completes. Share keeps its text in
 * a field so it survives the login round trip before PostFeed reads it, while the two Post methods
 * log milestone app events against counters stored in SecurePlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {

	private string message;

	public string pictureUrl = string.Empty;
	public string shareUrl = string.Empty;
	public string appName = string.Empty;
	public string caption = "Install NOW!";

	
	public void OnEnable ()
	{
		FB.Init(OnInitComplete, null, null);
	}
	
	private void OnInitComplete()
	{
		FB.ActivateApp ();
	}

	public void Share(string message)
	{
		this.message = message;
		
		if (!FB.IsLoggedIn) 
		{
			FB.LogInWithReadPermissions (new List<string> {"public_profile","email", "user_friends"}, LoginCallback);
		} 
		else 
		{
			PostFeed();
		}
	}

	public void PostHighScoreEvent(int score)
	{
		int highsestScore = SecurePlayerPrefs.GetInt("LastFacebookHighScore", 0, PasswordManager.tableName);
		
		// Milestones fire only for thresholds crossed by this call: with 40 stored and a score of
		// 110, events for 50, 75 and 100 are logged and 110 becomes the stored value, while a
		// score not above the stored one changes nothing.
		if(score > highsestScore)
		{
			if(highsestScore < 20 && score >= 20) 
			{
				FB.LogAppEvent("High Score 20");
			}
			
			if(highsestScore < 50 && score >= 50) 
			{
				FB.LogAppEvent("High Score 50");
			}
			
			if(highsestScore < 75 && score >= 75) 
			{
				FB.LogAppEvent("High Score 75");
			}
			
			if(highsestScore < 100 && score >= 100) 
			{
				FB.LogAppEvent("High Score 100");
			}
			
			if(highsestScore < 125 && score >= 125) 
			{
				FB.LogAppEvent("High Score 125");
			}
			
			if(highsestScore < 150 && score >= 150) 
			{
				FB.LogAppEvent("High Score 150");
			}
			
			if(highsestScore < 200 && score >= 200) 
			{
				FB.LogAppEvent("High Score 200");
			}
			
			if(highsestScore < 250 && score >= 250) 
			{
				FB.LogAppEvent("High Score 250");
			}
			
			if(highsestScore < 300 && score >= 300) 
			{
				FB.LogAppEvent("High Score 300");
			}
			
			if(highsestScore < 400 && score >= 400) 
			{
				FB.LogAppEvent("High Score 400");
			}
			
			
			if(highsestScore < 600 && score >= 600) 
			{
				FB.LogAppEvent("High Score 600");
			}
			
			if(highsestScore < 800 && score >= 800) 
			{
				FB.LogAppEvent("High Score 800");
			}
			
			
			if(highsestScore < 1000 && score >= 1000) 
			{
				FB.LogAppEvent("High Score 1000");
			}
			
			
			SecurePlayerPrefs.SetInt("LastFacebookHighScore",score, PasswordManager.tableName);
		}
		
	}
	
	public void PostGameCounterEvents()
	{
		int gamecounter = SecurePlayerPrefs.GetInt("FacebookGameCounter", 0, PasswordManager.tableName);
		
		// Counts every call, so with 4 stored this call becomes game 5 and logs Games Played: 5;
		// counts not in the list are saved without an event.
		gamecounter++;
		
		if(gamecounter == 5 || gamecounter ==10 || gamecounter==15 || gamecounter == 20 || gamecounter == 50 || gamecounter == 75 || gamecounter == 100 || gamecounter == 150 || gamecounter ==200 || gamecounter==250 || gamecounter==300 || gamecounter==400 || gamecounter==500 || gamecounter==1000)
		{
			FB.LogAppEvent("Games Played: " + gamecounter);
		}
		
		SecurePlayerPrefs.SetInt("FacebookGameCounter",gamecounter, PasswordManager.tableName);
		
	}
	
	private void LoginCallback(Facebook.Unity.ILoginResult result) 
	{
		// Posts only when the login left a session; a cancelled or failed login drops the share
		// without any message.
		if (FB.IsLoggedIn) 
		{
			PostFeed();
		}
	}
	
	private void PostFeed()
	{

		// pictureUrl and shareUrl must hold absolute URIs, since the Uri constructor throws on
		// empty or relative text.
		Uri picture = new Uri(pictureUrl, UriKind.Absolute);

		FB.FeedShare(string.Empty, new Uri(shareUrl, UriKind.Absolute), appName, caption, message, picture, string.Empty, null);

	}

}

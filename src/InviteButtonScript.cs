/*
 * Shares the player's high score as plain text through the Android share sheet, first flagging in
 * SecurePlayerPrefs that the player is leaving the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteButtonScript : MonoBehaviour
{	
	public string shareMessage = string.Empty;
	public string shareUrl = string.Empty;

	
	public void ButtonClicked()
	{
		string message = shareMessage.Replace("[X]", SecurePlayerPrefs.GetInt("HighScore", 0, PasswordManager.tableName).ToString());

		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);

		// Builds and launches an ACTION_SEND intent through JNI, so this only works on Android.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message + "\n" + shareUrl + "2");
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject); 

	}

}

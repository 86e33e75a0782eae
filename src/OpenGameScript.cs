/*
 * On Android, launches the app for bundleID, or opens its store page when no launch intent is
 * found. On any other platform it does nothing.
 */
using UnityEngine;

public class OpenGameScript : MonoBehaviour
{
	public string bundleID;

	public void OpenBundleID()
	{
		if (Application.platform == RuntimePlatform.Android) {

			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"); //Fetch the native class
			AndroidJavaObject activity = UnityPlayer.GetStatic <AndroidJavaObject> ("currentActivity"); 
			AndroidJavaObject packageManager = activity.Call <AndroidJavaObject> ("getPackageManager");
			AndroidJavaObject intent = null;

			try {
				// The package manager returns null for packages that are not installed, which
				// sends control to the store page below.
				intent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", new object[] {bundleID});
			} catch (System.Exception e) {
				Debug.Log ("The app was not found, error thrown:\n" + e.Message);
			}
			
			// Set on both paths, before control leaves the app.
			SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);

			if (intent == null) {
				Application.OpenURL ("https://play.google.com/store/apps/details?id=" + bundleID);
			} else {
				activity.Call ("startActivity", intent);
			}
		}
	}
}

/*
 * Plays the parent's select sound, flags that the player is leaving the app, then opens the store
 * page.
 */
using UnityEngine;

public class RateBtn : MonoBehaviour
{
	AudioSource Select;
	
	// Use this for initialization
	void Start ()
	{
		Select = transform.parent.GetComponent<AudioSource>();
	}
	
	public void RateUs ()
	{
		Select.Play();
		SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, PasswordManager.tableName);
		Application.OpenURL ("http://play.google.com/store/apps/details?id=com.quadetra_media.android.stickyballs");
	}
}

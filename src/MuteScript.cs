/*
 * On start, shows the sound button that matches the current volume. Mute flips the global volume
 * and stores it.
 */
using UnityEngine;

public class MuteScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if (AudioListener.volume < 1) {
			GameObject.FindGameObjectWithTag ("SoundOffButton").SetActive (false);
			GameObject.FindGameObjectWithTag ("SoundOnButton").SetActive (true);
		} else {
			GameObject.FindGameObjectWithTag ("SoundOffButton").SetActive (true);
			GameObject.FindGameObjectWithTag ("SoundOnButton").SetActive (false);
		}
	}
		
	public void Mute ()
	{
		// Subtracting from 1 toggles between 1 and 0; a fractional volume such as 0.3 becomes 0.7.
		AudioListener.volume = 1.0f - AudioListener.volume;
		SecurePlayerPrefs.SetFloat ("SoundOn", AudioListener.volume, PasswordManager.tableName);
	}
}

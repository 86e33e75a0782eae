/*
 * On start, shows the stored high score, shrinking the font for longer numbers, and disables the
 * RemoveAds button when ads are off. It then checks each promoted bundle's install state and fires
 * the Soda trigger only when every bundle is installed, otherwise NoSoda. When bundles are
 * missing, it shows one of them at random on mgButton, with its sprites and bundle ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainMenuAnimation : MonoBehaviour
{
	[System.Serializable]
	public struct ButtonData
	{
		public string bundleID;
		public Sprite buttonSprite;
		public Sprite pressedButtonSprite;
	}
	
	public GameObject mgButton;
	public ButtonData[] buttons;
	/// <summary>
	/// Filled in IsGameExists with the entries whose bundle is not installed.
	/// </summary>
	private List<ButtonData> buttonsAvailable;

	// Use this for initialization
	void Start ()
	{
		buttonsAvailable = new List<ButtonData>();
		// High scores of 1000 or more get font size 100, and scores of 100 to 999 get 120.
		if (SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName) >= 1000) {
			GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().fontSize = 100;
		} else if (SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName) >= 100) {
			GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().fontSize = 120;
		}
		GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().text = SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName).ToString ();
		if (SecurePlayerPrefs.GetInt ("AdsFree", 0, PasswordManager.tableName) == 1) {
			GameObject.FindGameObjectWithTag ("RemoveAds").GetComponent<Button>().interactable = false;
		}

		//check if game is installed
		if(IsGameExists()) {
			GetComponent<Animator> ().SetTrigger ("Soda");
		} else {
			GetComponent<Animator> ().SetTrigger ("NoSoda");
		}
	}
	
	public void StartGamePlay ()
	{
		Application.LoadLevel ("GamePlayScene");
	}

	bool IsGameExists()
	{
		// Stays true only if every entry is installed, so an empty buttons array also returns
		// true.
		bool toReturn = true;

		foreach(ButtonData button in buttons)
		{
			if(!ProductExistsPlug.CheckIsGameExist(button.bundleID))
			{
				toReturn = false;
				buttonsAvailable.Add(button);

				// For that one hard-coded bundle, a stored install flag is reset and an event is
				// logged when the state has changed since it was recorded.
				if(button.bundleID.Equals("com.quadetra_media.android.sodadrops") && SecurePlayerPrefs.GetInt("SodaInstalled", 0, PasswordManager.tableName) == 1)
				{
					SecurePlayerPrefs.SetInt("SodaInstalled", 0, PasswordManager.tableName);
					FlurryAnalytics.Instance().LogEvent("Soda Drops Uninstalled");
				}
			}
			else if(button.bundleID.Equals("com.quadetra_media.android.sodadrops") && SecurePlayerPrefs.GetInt("SodaUninstalled", 0, PasswordManager.tableName) == 1)
			{
				SecurePlayerPrefs.SetInt("SodaUninstalled", 0, PasswordManager.tableName);
				FlurryAnalytics.Instance().LogEvent("Soda Drops Installed");
			}
		}

		if(buttonsAvailable.Count > 0)
		{
			// Integer Random.Range excludes Count, so the index is always valid.
			int selectedButtonIndex = Random.Range(0, buttonsAvailable.Count);
			mgButton.GetComponent<OpenGameScript>().bundleID = buttonsAvailable[selectedButtonIndex].bundleID;
			
			// A new SpriteState keeps the button's disabled and highlighted sprites and swaps in
			// only the pressed sprite.
			SpriteState ss;
			ss = new SpriteState();
			ss.disabledSprite = mgButton.GetComponent<Button>().spriteState.disabledSprite;
			ss.highlightedSprite = mgButton.GetComponent<Button>().spriteState.highlightedSprite;
			ss.pressedSprite = buttonsAvailable[selectedButtonIndex].pressedButtonSprite;
			
			mgButton.GetComponent<Button>().spriteState = ss;
			mgButton.GetComponent<Image>().sprite = buttonsAvailable[selectedButtonIndex].buttonSprite;
		}

		return toReturn;
	}
}

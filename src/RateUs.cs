using UnityEngine;

//Sends the player to the rate page once, after a few finished games.
public class RateUs
{
	//The finished game that opens the rate page
	private const int GamesBeforeRate = 5;

	//Call at the end of every game
	public static void EndOfGameTriggerRateUs (string url)
	{
		int gameCount = Prefs.getRateUs ();

		//-1 means rate-us is off
		if (gameCount < 0) {
			return;
		}

		gameCount++;

		if (gameCount >= GamesBeforeRate) {
			//The player leaves the app, the return must not count as a POP
			SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, PasswordManager.tableName);
			Application.OpenURL (url);
			//Ask once only
			Prefs.setRateUsDisable ();
		} else {
			Prefs.setRateUs (gameCount);
		}
	}
}

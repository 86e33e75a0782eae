/*
 * Runs the game-over screen. Awake shows the stored high score and sizes its label to fit. Start
 * fades the score label to full opacity and triggers the rate-us check. The Play and Home buttons
 * store which one was chosen and fire the CloseGameOver animation trigger. ChangeScene then reads
 * that stored choice to load either gameplay or the main menu. The Share and Tweet buttons post
 * the current score.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIScript : MonoBehaviour {

	AudioSource Select;
	private float timeForColor = 1f;
	private Text scoreLabel;
	private Color32 newScoreColor;
	private Color32 oldScoreColor;
	bool clickedPlay;
	public string googleRateUsUrl;

	void Awake () {
		if (SecurePlayerPrefs.GetInt ("AdsFree", 0, PasswordManager.tableName) == 1) {
			GameObject.FindGameObjectWithTag ("RemoveAds").GetComponent<Button>().interactable = false;
		}
		// Larger scores get a smaller font so the digits fit: 1000 or more gives size 100, 100 to
		// 999 gives 120, and below 100 keeps the label's own size.
		if (SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName) >= 1000) {
			GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().fontSize = 100;
		} else if (SecurePlayerPrefs.GetInt ("HighScore", 0, PasswordManager.tableName) >= 100) {
			GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().fontSize = 120;
		}
		GameObject.FindGameObjectWithTag ("HighScoreLabel").GetComponent<Text> ().text = SecurePlayerPrefs.GetInt ("HighScore",0,PasswordManager.tableName).ToString();
	}

	// Use this for initialization
	void Start () {
		Select = GetComponent<AudioSource> ();
		scoreLabel = GameObject.FindGameObjectWithTag ("ScoreLabel").GetComponent<Text> ();

		oldScoreColor = scoreLabel.color;
		newScoreColor = oldScoreColor;
		newScoreColor.a = 255;
		// Setting this to 0 starts the fade in Update. Its starting value of 1 keeps Update idle
		// until Start has cached the label.
		timeForColor = 0;

		RateUs.EndOfGameTriggerRateUs(googleRateUsUrl);
	}
	
	// Update is called once per frame
	void Update () {
		if (timeForColor < 1) {
			// The elapsed seconds serve as the Lerp fraction. After 0.5 s the alpha is halfway
			// between the old value and 255. Lerp clamps the fraction, so overshooting 1 on the
			// last frame does no harm.
			timeForColor += Time.deltaTime;
			scoreLabel.color = Color.Lerp (oldScoreColor, newScoreColor, timeForColor);
			scoreLabel.color = Color.Lerp (oldScoreColor, newScoreColor, timeForColor);
		}
	}


	public void ChangeScene(){
		//hide add banner
		GameObject adsManager = GameObject.FindGameObjectWithTag("AdsManager");
		if(adsManager != null){
			AdsManager aM = adsManager.GetComponent<AdsManager>();
			aM.HideBanner();
		}
		
		//destroy score text component
		if(GameObject.FindGameObjectWithTag("ScoreCanvas") != null){
			Destroy(GameObject.FindGameObjectWithTag("ScoreCanvas"));
		}
		
		//check what should we load - play again or back to main menu
		if(clickedPlay){
			Application.LoadLevel("GamePlayScene");
			
			//show add in game scene
			adsManager = GameObject.FindGameObjectWithTag("AdsManager");
			if(adsManager != null){
				AdsManager aM = adsManager.GetComponent<AdsManager>();
				aM.ShowInterstitial(AdsManager.POPs.C);
			}
		}
		else{
			Application.LoadLevel ("MainMenu");
		}
	}
	
	public void PlayPressed(){
		Select.Play ();
		clickedPlay = true;
		GetComponent<Animator>().SetTrigger("CloseGameOver");
	}

	public void HomePressed(){
		Select.Play ();
		clickedPlay = false;
		GetComponent<Animator>().SetTrigger("CloseGameOver");
	}

	public void SharePressed(){
		Select.Play ();
		GameObject gameData = GameObject.FindGameObjectWithTag ("GameData");
		// Records in secure prefs that the player is leaving the app for a share action.
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1,PasswordManager.tableName);
		GameObject.FindGameObjectWithTag ("FacebookManager").GetComponent<FacebookManager> ().Share ("I just played StickyBalls and scored " + gameData.GetComponent<GameDataScript>().getScore().ToString() + " points #StickyBalls"); 
	}
	
	public void TweetPressed(){
		Select.Play ();
		TwitterManager.Share (GameObject.FindGameObjectWithTag("GameData").GetComponent<GameDataScript>().getScore());
	}
}

/*
 * Drives the game through the shared test base. Each test boots on an empty data folder, sends
 * commands and UI messages through Run, then checks the engine's printed lines, scene objects and
 * stored prefs. The helpers here play one round to its end and read the latest banner line, so a
 * check sees the banner's current state rather than any earlier one. Tests that subscribe to
 * static events unsubscribe in finally blocks, because a static handler would otherwise stay
 * attached and keep firing in later tests.
 */
using System;
using System.Collections.Generic;
using OnePF;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, run from the start as a player runs it.
public class JobTests : GameTest
{
	/// <summary>
	/// Packages listed in INSTALLED_PACKAGES count as installed. Setting all three marks every
	/// promoted game as installed.
	/// </summary>
	const string AllPromoGames = "com.example.gameone,com.example.gametwo,com.example.gamethree";

	/// <summary>
	/// Takes the last banner line, not the first, because a run may show and hide the banner
	/// several times before the check.
	/// </summary>
	static string LastBanner()
	{
		return Engine.Lines.FindLast(line => line.StartsWith("[Heyzap] banner"));
	}

	// From the menu, plays until the first line has scored, then a line hits the balls.
	static int PlayToGameOver()
	{
		// 150 frames is past the first score. The interval test below has the first set of lines
		// scoring at frame 118 after the click (2 + 29 + 1 + 85 + 1).
		Run("send Play PlayBtnClicked", "frames 150");
		// Read before the hit so that callers can compare it with the stored record and with the
		// text that gets shared.
		int score = int.Parse(Find<Text>("ScoreLabel").text);
		// 40 frames covers the gap before the game-over scene loads, which the hit test below
		// measures as 31 frames.
		Run("hit", "frames 40");
		return score;
	}

	[Fact]
	public void LaunchOpensTheDatabaseStartsTheServicesAndCountsPopAFromTheSecondStart()
	{
		Boot();
		Assert.True(Printed("[Heyzap] start"));
		Assert.True(Printed("[LogError] Priority parsing for interstitial succeded"));
		Assert.True(Printed("[OpenIAB] queryInventory"));
		Assert.True(Printed("[Facebook] ActivateApp"));
		Assert.True(Printed("[Scene] LoadLevel MainMenu"));
		// The menu must end with the banner hidden, even though the service printed other banner
		// lines while starting.
		Assert.Equal("[Heyzap] banner hidden", LastBanner());
		// On an empty data folder no best score is stored, so the label reads 0.
		Assert.Equal("0", Find<Text>("HighScoreLabel").text);
		// Pref A is still 0 on the first start. The restart below, on the same data folder, raises
		// it to 1.
		Assert.Equal(0, GetPref("A"));
		Restart();
		Assert.Equal(1, GetPref("A"));
	}

	[Fact]
	public void PlayButtonTriggersTheAnimationWhoseEventLoadsTheGameWithTheBanner()
	{
		Boot();
		// The play scene is loaded after the menu's animator trigger, within these two frames.
		Run("send Play PlayBtnClicked", "frames 2");
		Assert.True(Printed("[Animator] MainMenu PlayBtnClicked"));
		Assert.True(Printed("[Scene] LoadLevel GamePlayScene"));
		Assert.NotNull(Engine.Find("Game"));
		Assert.Equal("[Heyzap] banner shown bottom", LastBanner());
	}

	[Fact]
	public void LinesFallEveryIntervalAndEachReleaseScoresOnceAsItPassesTheMiddle()
	{
		Boot();
		// 31 frames after the click no line exists yet. The next frame, the 32nd, brings the first
		// set of lines at height 5.
		Run("send Play PlayBtnClicked", "frames 2", "frames 29");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Line"));
		Run("frames 1");
		GameObject[] first = GameObject.FindGameObjectsWithTag("Line");
		Assert.NotEmpty(first);
		// Compared to three decimal places, since positions are floats.
		Assert.All(first, line => Assert.Equal(5f, line.transform.position.y, 3));
		// Through frame 117 the score is still 0. At frame 118 it turns to 1, and every line of
		// the first set is marked scored.
		Run("frames 85");
		Assert.Equal("0", Find<Text>("ScoreLabel").text);
		Run("frames 1");
		Assert.Equal("1", Find<Text>("ScoreLabel").text);
		Assert.All(first, line => Assert.True(line.GetComponent<LineScript>().getScored()));
		// 20 frames later the score has not risen again, which shows a set scores only once. By 40
		// frames the next set has made it 2.
		Run("frames 20");
		Assert.Equal("1", Find<Text>("ScoreLabel").text);
		Run("frames 20");
		Assert.Equal("2", Find<Text>("ScoreLabel").text);
		// Pausing makes the label fully transparent. After 30 frames its alpha is back at 153/255,
		// about 0.6, checked to two decimals.
		Run("send Game Pause");
		Assert.Equal(0f, Find<Text>("ScoreLabel").color.a);
		Run("frames 30");
		Assert.Equal(153 / 255f, Find<Text>("ScoreLabel").color.a, 2);
	}

	[Fact]
	public void HitEndsTheGameSavesTheRecordAndLoadsGameOverHalfASecondLater()
	{
		Boot();
		Run("send Play PlayBtnClicked", "frames 150");
		int score = int.Parse(Find<Text>("ScoreLabel").text);
		GameObject line = GameObject.FindGameObjectWithTag("Line");
		// Only the distance from the centre is compared, so the check holds whichever side the
		// line is on.
		float x = Math.Abs(line.transform.position.x);
		// After 29 frames the balls are dead and the record is saved, but the game-over scene is
		// not loaded yet. Two more frames (31 in all) load it.
		Run("hit", "frames 29");
		Assert.False(Find<BallMovementScript>("Game").AreBallsAlive());
		Assert.True(Math.Abs(line.transform.position.x) > x);
		Assert.Equal(score, GetPref("HighScore"));
		Assert.Equal(score, Find<GameDataScript>("GameData").getScore());
		Assert.False(Printed("[Scene] LoadLevel GameOverScene"));
		Run("frames 2");
		// By the time the scene loads, the share counter and the last shared score are stored, and
		// the score has been posted.
		Assert.Equal(1, GetPref("FacebookGameCounter"));
		Assert.Equal(score, GetPref("LastFacebookHighScore"));
		Assert.True(Printed("[GooglePlay] PostHighScore " + score));
		Assert.True(Printed("[Scene] LoadLevel GameOverScene"));
		Assert.Equal(score.ToString(), Find<Text>("HighScoreLabel").text);
		// The restart proves the record was written to the data folder and not just kept in
		// memory.
		Restart();
		Assert.Equal(score.ToString(), Find<Text>("HighScoreLabel").text);
	}

	[Fact]
	public void GameOverScreenFadesTheScoreInCountsRateUsAndPlaysAgainOrGoesHome()
	{
		Boot();
		PlayToGameOver();
		// 60 frames fade the score label to full opacity.
		Run("frames 60");
		Assert.Equal(1f, Find<Text>("ScoreLabel").color.a);
		// One finished game raises the rate-us counter to 1.
		Assert.Equal(1, Prefs.getRateUs());
		Run("send GameOver PlayPressed", "frames 1");
		Assert.True(Printed("[Animator] GameOver CloseGameOver"));
		// One load came from the menu's Play button. Subtracting it leaves exactly one load from
		// PlayPressed.
		Assert.Equal(1, Count("[Scene] LoadLevel GamePlayScene") - 1);
		Assert.Equal(1, GetPref("C"));
		// A second round ending in HomePressed raises the counter to 2, returns to the menu with
		// no game label left, and hides the banner.
		Run("frames 150", "hit", "frames 40", "send GameOver HomePressed", "frames 1");
		Assert.Equal(2, Prefs.getRateUs());
		Assert.NotNull(Engine.Find("MainMenu"));
		Assert.Null(Engine.Find("ScoreLabel"));
		Assert.Equal("[Heyzap] banner hidden", LastBanner());
	}

	[Fact]
	public void ShareLogsInToFacebookAndPostsTheScore()
	{
		Boot();
		int score = PlayToGameOver();
		Run("send GameOver SharePressed");
		// Login is requested before the share, and the share line carries the round's score.
		Assert.True(Printed("[Facebook] LogInWithReadPermissions"));
		Assert.Contains("scored " + score + " points", Engine.Lines.Find(line => line.StartsWith("[Facebook] FeedShare")));
	}

	[Fact]
	public void TweetOpensTheTweetPageWithTheScore()
	{
		Boot();
		int score = PlayToGameOver();
		Run("send GameOver TweetPressed");
		// The tweet URL opens with its text, and the round's score appears in the printed lines.
		Assert.True(Printed("[OpenURL] http://twitter.com/intent/tweet?text=I just played"));
		Assert.True(Printed("scored " + score + " points!"));
	}

	[Fact]
	public void MuteTogglesTheVolumeAndTheNextMenuShowsTheMatchingButton()
	{
		Boot();
		// Sound starts on, so the menu shows only the SoundOff button.
		Assert.Null(Engine.Find("SoundOn"));
		Run("send SoundOff onClick");
		Assert.Equal(0f, AudioListener.volume);
		// The choice is stored as the string "0", not as an int.
		Assert.Equal("0", SecurePlayerPrefs.GetString("SoundOn", null, PasswordManager.tableName));
		Assert.Null(Engine.Find("SoundOff"));
		// Reloading the menu shows that the stored choice picks the button on the next load.
		Application.LoadLevel("MainMenu");
		Run("frames 2");
		Assert.Null(Engine.Find("SoundOff"));
		Run("send SoundOn onClick");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Null(Engine.Find("SoundOn"));
		Assert.NotNull(Engine.Find("SoundOff"));
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Boot();
		Run("send Rate RateUs");
		Assert.True(Printed("[OpenURL] http://play.google.com/store/apps/details?id="));
		// The leave-app flag set here is the one the pop test in RuleTests sees being cleared
		// instead of counted.
		Assert.Equal(1, GetPref("OutFromAppForActions"));
	}

	[Fact]
	public void InviteStartsTheShareIntentWithTheBestScoreInItsText()
	{
		// Set before Boot so the game reads 42 when it starts.
		SetPref("HighScore", 42);
		Boot();
		Run("send Invite InvitePressed");
		Assert.True(Printed("putExtra(\"android.content.Intent.EXTRA_TEXT\", \"OMG! This game is awesome!"));
		Run("send InviteFriends ButtonClicked");
		Assert.True(Printed("My best is 42 points, can you beat it?"));
		// One startActivity call per press.
		Assert.Equal(2, Count("currentActivity.startActivity("));
	}

	[Fact]
	public void MoreGamesRemoveAdsAndRestoreActOnlyWhenOnline()
	{
		// Reads the same online check the game uses, so the test holds with or without a network:
		// each store action prints only when online.
		bool online = new InternetChecker().IsOnline();
		Boot();
		Run("send MoreGames ButtonClicked", "send RemoveAds ButtonClicked", "send Restore ButtonClicked");
		Assert.Equal(online, Printed("[OpenURL] http://play.google.com/store/apps/dev"));
		Assert.Equal(online, Printed("[OpenIAB] purchaseProduct sdremoveads"));
		Assert.Equal(online, Printed("[OpenIAB] restoreTransactions"));
	}

	[Fact]
	public void BillingRefusesUntilATestGrantsThePurchaseWhichRemovesTheAds()
	{
		int failures = 0;
		Action failed = () => failures++;
		OpenIABManager.purchaseFailedEvent += failed;
		try {
			Boot();
			Run("send Play PlayBtnClicked", "frames 2");
			OpenIABManager billing = Find<OpenIABManager>("OpenIABManager");
			// Until a grant, both purchase and restore report failure, and AdsFree stays 0.
			billing.PurchaseRemoveAdds();
			Assert.True(failures > 0);
			failures = 0;
			billing.restorePurchases();
			Assert.True(failures > 0);
			Assert.Equal(0, GetPref("AdsFree"));
			// After the grant, restore stores AdsFree and hides the banner.
			OpenIAB.GrantPurchaseForTest("sdremoveads");
			billing.restorePurchases();
			Assert.Equal(1, GetPref("AdsFree"));
			Assert.Equal("[Heyzap] banner hidden", LastBanner());
			// Clearing the pref and reloading the menu shows that a later purchase also succeeds
			// and disables both buttons.
			SetPref("AdsFree", 0);
			Application.LoadLevel("MainMenu");
			Run("frames 2");
			billing.PurchaseRemoveAdds();
			Assert.Equal(1, GetPref("AdsFree"));
			Assert.False(Find<Button>("RemoveAds").interactable);
			Assert.False(Find<Button>("Restore").interactable);
		} finally {
			// The event is static, so the handler is removed even when an assertion fails.
			OpenIABManager.purchaseFailedEvent -= failed;
		}
	}

	[Fact]
	public void PromoButtonLaunchesTheInstalledGameOrOpensItsStorePage()
	{
		Boot();
		string bundleID = Find<OpenGameScript>("PromoGame").bundleID;
		Run("send PromoGame OpenBundleID");
		// Not installed, so the press opens the store page.
		Assert.True(Printed("[OpenURL] https://play.google.com/store/apps/details?id=" + bundleID));
		// Changed without a restart. The second press finds the package and launches it instead,
		// so installation is checked on each press.
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", bundleID);
		Run("send PromoGame OpenBundleID");
		Assert.True(Printed("getLaunchIntentForPackage(\"" + bundleID + "\"))"));
	}

	[Fact]
	public void EveryFourthReturnShowsTheFirstProviderWithAnAdAndTheBannerComesBack()
	{
		// With every promoted game installed, the poster has nothing to show (see the poster test
		// in RuleTests).
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", AllPromoGames);
		Boot();
		Run("send Play PlayBtnClicked", "frames 2");
		// Each of the first three returns raises pref B by one, and no interstitial appears.
		for (int i = 1; i <= 3; i++) {
			Run("pause", "resume", "frames 40");
			Assert.Equal(i, GetPref("B"));
		}
		Assert.False(Printed("[Heyzap] interstitial show"));
		// The fourth return resets B to 0 and shows the interstitial.
		Run("pause", "resume", "frames 40");
		Assert.Equal(0, GetPref("B"));
		int shownAt = Engine.Lines.IndexOf("[Heyzap] interstitial show");
		// Only lines before the interstitial are searched, proving the banner was hidden before
		// the ad showed.
		Assert.Equal("[Heyzap] banner hidden", Engine.Lines.GetRange(0, shownAt).FindLast(line => line.StartsWith("[Heyzap] banner")));
		// Once the ad closes, time runs again and the banner is shown.
		Assert.True(Printed("HeyzapManager AdClosed"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("[Heyzap] banner shown bottom", LastBanner());
	}

	[Fact]
	public void PosterShowsTheNextGameNotInstalledAndTheOrderGoesOnAcrossStarts()
	{
		// Game one is installed, so the first poster offers game two.
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", "com.example.gameone");
		Boot();
		Find<PosterLoader>("PosterLoader").showInterstitial();
		// Time stops while the poster is up.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("GameTwo_v", Find<Image>("Poster").sprite.name);
		Run("send PosterOk onClick");
		Assert.True(Printed("[OpenURL] https://play.google.com/store/apps/details?id=com.example.gametwo"));
		// Cancel destroys the poster canvas and restarts time.
		Run("send PosterCancle onClick", "frames 1");
		Assert.Null(Engine.Find("PosterCanvas(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		// A missing OK tag logs an error and leaves time running.
		Find<PosterLoader>("PosterLoader")._okTag = "NoSuchTag";
		Find<PosterLoader>("PosterLoader").showInterstitial();
		Assert.True(Printed("Button OK not found"));
		Assert.Equal(1f, Time.timeScale);
		// After a restart the next poster is game three, so the order survives between starts.
		Restart();
		Find<PosterLoader>("PosterLoader").showInterstitial();
		Assert.Equal("GameThree_v", Find<Image>("Poster").sprite.name);
	}

	[Fact]
	public void RewardedVideoReportsStartAndRewardAndBringsTheBannerBack()
	{
		List<string> events = new List<string>();
		Action<bool> started = ok => events.Add("started " + ok);
		Action<bool> finished = ok => events.Add("finished " + ok);
		AdsManager.RewardedVideoStartedEvent += started;
		AdsManager.RewardedVideoFinishedEvent += finished;
		try {
			Boot();
			Run("send Play PlayBtnClicked", "frames 2");
			int shown = Count("[Heyzap] banner shown");
			Run("send AdsManager ShowRewardedVideo", "frames 30");
			// Started, then finished, both successful. Then exactly one more banner-shown line
			// appears.
			Assert.Equal(new[] { "started True", "finished True" }, events);
			Assert.Equal(shown + 1, Count("[Heyzap] banner shown"));
		} finally {
			AdsManager.RewardedVideoStartedEvent -= started;
			AdsManager.RewardedVideoFinishedEvent -= finished;
		}
	}

	[Fact]
	public void PauseSchedulesTheReminderAndResumeCancelsIt()
	{
		Boot();
		Run("pause");
		// Pause schedules a reminder, and resume cancels it.
		Assert.True(Printed("[Notifications] Schedule"));
		Run("resume");
		Assert.True(Printed("[Notifications] UnSchedule"));
		// With the test flag on, pause schedules the test notification and resume cancels all
		// notifications.
		Find<NotificationManagerController>("NotificationManagerController").showTestNotification = true;
		Run("pause", "resume");
		Assert.True(Printed("scheduleNotification(\"Test Title\", \"Test Body\", 5)"));
		Assert.True(Printed("cancelAll()"));
	}

	[Fact]
	public void NativeAppStateMessagesRaiseTheirEvents()
	{
		List<string> raised = new List<string>();
		Action afterBackground = () => raised.Add("after background");
		Action active = () => raised.Add("active");
		Action background = () => raised.Add("background");
		Action resign = () => raised.Add("resign");
		EventListener.ApplicationDidBecomeActiveAfterBackgroundEvent += afterBackground;
		EventListener.ApplicationDidBecomeActiveEvent += active;
		EventListener.ApplicationDidEnterBackgroundEvent += background;
		EventListener.ApplicationWillResignActiveEvent += resign;
		try {
			Boot();
			// The argument of ApplicationDidBecomeActive picks which of its two events is raised.
			// The events must arrive in send order.
			Run("send EventListener ApplicationDidBecomeActive didBecomeActiveFromBackground",
				"send EventListener ApplicationDidBecomeActive didBecomeActive",
				"send EventListener ApplicationDidEnterBackground x",
				"send EventListener ApplicationWillResignActive x");
			Assert.Equal(new[] { "after background", "active", "background", "resign" }, raised);
		} finally {
			EventListener.ApplicationDidBecomeActiveAfterBackgroundEvent -= afterBackground;
			EventListener.ApplicationDidBecomeActiveEvent -= active;
			EventListener.ApplicationDidEnterBackgroundEvent -= background;
			EventListener.ApplicationWillResignActiveEvent -= resign;
		}
	}

	[Fact]
	public void DeviceDataCallsBackWithTheDevicesValues()
	{
		object[] data = null;
		// Needs no Boot: the callback runs with the values before the call returns.
		DeviceDataRetriever.GetAndroidDeviceData((id, model, system, language, location, version, jailbroken) => data = new object[] { id, model, system, language, location, version, jailbroken });
		// The version is compared with itself, so it is checked only for being non-empty, below.
		Assert.Equal(new object[] { SystemInfo.deviceUniqueIdentifier, SystemInfo.deviceModel, SystemInfo.operatingSystem, Application.systemLanguage.ToString(), "Unknown", data[5], false }, data);
		Assert.NotEmpty((string)data[5]);
	}

	[Fact]
	public void CsvImportReplacesTheRowsOfATableOrReturnsItsErrorCode()
	{
		Boot();
		SQLFormater table = new SQLFormater("InterstitialPriority");
		// With a header row, the rows replace the table's contents.
		Assert.Equal(0, LoadCsvToDB.ParseAndInsert("Provider,Priority\nHeyzap,1\nInMobi,2\n", "InterstitialPriority"));
		DataTable rows = DAL.Select(table);
		Assert.Equal(2, rows.Rows.Count);
		Assert.Equal("InMobi", rows[1]["Provider"]);
		// With false, no header is expected. The single row again replaces everything, and the
		// integer reads back as a long.
		Assert.Equal(0, LoadCsvToDB.ParseAndInsert("CrossPromotion,7", "InterstitialPriority", false));
		rows = DAL.Select(table);
		Assert.Single(rows.Rows);
		Assert.Equal(7L, rows[0]["Priority"]);
		// Empty input returns -2. A missing table returns -3 with a header and -2 without one.
		Assert.Equal(-2, LoadCsvToDB.ParseAndInsert("", "InterstitialPriority"));
		Assert.Equal(-3, LoadCsvToDB.ParseAndInsert("A,B\n1,2", "NoSuchTable"));
		Assert.Equal(-2, LoadCsvToDB.ParseAndInsert("1,2", "NoSuchTable", false));
		// A doubled quote inside a quoted field is read as one quote.
		Assert.Equal(0, LoadCsvToDB.ParseAndInsert("Provider,Priority\n\"In \"\"Mobi\"\"\",3", "InterstitialPriority"));
		Assert.Equal("In \"Mobi\"", DAL.Select(table)[0]["Provider"]);
		// A header with no rows empties the table and still returns 0.
		Assert.Equal(0, LoadCsvToDB.ParseAndInsert("Provider,Priority", "InterstitialPriority"));
		Assert.Empty(DAL.Select(table).Rows);
		// Once a view is defined on the table, the import returns -5.
		DAL.FreeSQLNonQuery("CREATE VIEW Heyzaps AS SELECT * FROM InterstitialPriority WHERE Provider = 'Heyzap'");
		Assert.Equal(-5, LoadCsvToDB.ParseAndInsert("Provider,Priority\nHeyzap,1", "InterstitialPriority"));
	}

	[Fact]
	public void PrefsReadBackWhatWasSetUnderTheGamesOnePassword()
	{
		Boot();
		Prefs.setAccessToken("token");
		// The value is beyond the int range, so this checks that a long round-trips whole.
		Prefs.setAccessTokenExpirationDate(637000000000000000L);
		Prefs.setGameId(3);
		Prefs.setPlatform("Android");
		Prefs.setLastUpdatedByTableName("PromosAndOrderAndroid", "2026-12-01");
		Prefs.SetHighScore(12);
		Assert.Equal("token", Prefs.getAccessToken());
		Assert.Equal(637000000000000000L, Prefs.getAccessTokenExpirationDate());
		Assert.Equal(3, Prefs.getGameId());
		Assert.Equal("Android", Prefs.getPlatform());
		Assert.Equal("2026-12-01", Prefs.getLastUpdatedByTableName("PromosAndOrderAndroid"));
		Assert.True(Prefs.hasKey(Prefs.KEY_HIGH_SCORE));
		Assert.Equal(12, GetPref("HighScore"));
		// Reading under another password returns the default, because values are stored under the
		// game's one password.
		Assert.Equal(string.Empty, SecurePlayerPrefs.GetString(Prefs.KEY_ACCESS_TOKEN, string.Empty, "another password"));
		// Once rate-us is disabled, the counter stays -1 and the rate page is not opened.
		Prefs.setRateUsDisable();
		RateUs.EndOfGameTriggerRateUs("https://rate.example/");
		Assert.Equal(-1, Prefs.getRateUs());
		Assert.False(Printed("[OpenURL] https://rate.example/"));
	}
}

// The scenes of the game, as code: the objects each scene holds, with the components, tags and
// inspector values that the scripts look up, as Unity's scene files would make them.
using Stubs;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	// The game's first scene: the objects the whole run keeps; then the main menu loads.
	public static void Boot()
	{
		Engine.AddScene("MainMenu", MainMenu);
		Engine.AddScene("GamePlayScene", GamePlayScene);
		Engine.AddScene("GameOverScene", GameOverScene);
		Engine.Boot(KeptObjects, "MainMenu");
	}

	static GameObject Make(string name, string tag = "Untagged", GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent == null ? null : parent.transform;
		return go;
	}

	static void KeptObjects()
	{
		// First: it opens the database that the others read in their Awake.
		Make("DAL").AddComponent<DAL>();

		AdsManager ads = Make("AdsManager", "AdsManager").AddComponent<AdsManager>();
		ads.banner = Engine.Prefab(() => Make("BannerManager").AddComponent<BannerManager>());
		ads.interProviders = new AdsManager.InterstitialProviders[] {
			new AdsManager.InterstitialProviders { nameEnum = AdsManager.Providers.CrossPromotion, managerObject = Engine.Prefab(PosterLoaderPrefab) },
			new AdsManager.InterstitialProviders { nameEnum = AdsManager.Providers.Heyzap, managerObject = Engine.Prefab(() => Make("HeyzapManager").AddComponent<HeyzapManager>()) },
			new AdsManager.InterstitialProviders { nameEnum = AdsManager.Providers.InMobi, managerObject = Engine.Prefab(() => Make("MyInMobiManager").AddComponent<MyInMobiManager>()) }
		};
		ads.videoManager = Engine.Prefab(() => Make("RewardedVideoManager").AddComponent<RewardedVideoManager>());

		Make("OpenIABManager", "OpenIABManager").AddComponent<OpenIABManager>();
		FacebookManager facebook = Make("FacebookManager", "FacebookManager").AddComponent<FacebookManager>();
		facebook.pictureUrl = "https://game.example/icon.png";
		facebook.shareUrl = "https://game.example/";
		facebook.appName = "Game";
		Make("GooglePlayManager", "GooglePlayManager").AddComponent<GameServiceManager>();
		Make("EventListener").AddComponent<EventListener>();
		Make("PreCockpitManager").AddComponent<PreCockpitManager>();
		Make("NotificationManagerController").AddComponent<NotificationManagerController>();
		Make("GameData", "GameData").AddComponent<GameDataScript>();
		GameObject camera = Make("Main Camera", "MainCamera");
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
	}

	static PosterLoader PosterLoaderPrefab()
	{
		PosterLoader poster = Make("PosterLoader").AddComponent<PosterLoader>();
		GameObject canvas = Make("PosterCanvas");
		Make("Poster", "Poster", canvas).AddComponent<Image>();
		Make("PosterOk", "PosterOk", canvas).AddComponent<Button>();
		Make("PosterCancle", "PosterCancle", canvas).AddComponent<Button>();
		poster._portraitPosterCanvas = canvas;
		return poster;
	}

	static void MainMenu()
	{
		GameObject menu = Make("MainMenu");
		menu.AddComponent<AudioSource>();
		menu.AddComponent<Animator>().events["PlayBtnClicked"] = "StartGamePlay";
		menu.AddComponent<MainMenuInit>();
		MainMenuAnimation animation = menu.AddComponent<MainMenuAnimation>();
		Make("HighScoreLabel", "HighScoreLabel", menu).AddComponent<Text>().fontSize = 150;
		Make("Play", "Untagged", menu).AddComponent<PlayBtnClick>();
		Make("Rate", "Untagged", menu).AddComponent<RateBtn>();
		Make("Invite", "Untagged", menu).AddComponent<InviteScript>();
		InviteButtonScript invite = Make("InviteFriends", "Untagged", menu).AddComponent<InviteButtonScript>();
		invite.shareMessage = "My best is [X] points, can you beat it?";
		invite.shareUrl = "https://game.example/invite?ref=";
		Make("MoreGames", "Untagged", menu).AddComponent<MoreGameButtonScript>();
		RemoveAdsButton(menu);
		GameObject restore = Make("Restore", "Untagged", menu);
		restore.AddComponent<Button>();
		restore.AddComponent<RestoreButtonScript>();
		restore.AddComponent<RestoreIAPButton>();
		MuteScript mute = menu.AddComponent<MuteScript>();
		GameObject soundOff = Make("SoundOff", "SoundOffButton", menu);
		GameObject soundOn = Make("SoundOn", "SoundOnButton", menu);
		SoundButton(soundOff, mute, soundOn);
		SoundButton(soundOn, mute, soundOff);
		GameObject promo = Make("PromoGame", "Untagged", menu);
		promo.AddComponent<Button>();
		promo.AddComponent<Image>();
		promo.AddComponent<OpenGameScript>().bundleID = "com.example.gameone";
		animation.mgButton = promo;
		animation.buttons = new MainMenuAnimation.ButtonData[] { PromoButton("com.example.gameone"), PromoButton("com.example.gametwo") };
	}

	// As the menu's inspector wires the two: mute or unmute, then the other button takes this one's place.
	static void SoundButton(GameObject button, MuteScript mute, GameObject other)
	{
		Button click = button.AddComponent<Button>();
		click.onClick.AddListener(mute.Mute);
		click.onClick.AddListener(() => button.SetActive(false));
		click.onClick.AddListener(() => other.SetActive(true));
	}

	static MainMenuAnimation.ButtonData PromoButton(string bundleID)
	{
		return new MainMenuAnimation.ButtonData { bundleID = bundleID, buttonSprite = new Sprite { name = bundleID }, pressedButtonSprite = new Sprite { name = bundleID + "_pressed" } };
	}

	static void RemoveAdsButton(GameObject parent)
	{
		GameObject removeAds = Make("RemoveAds", "RemoveAds", parent);
		removeAds.AddComponent<Button>();
		removeAds.AddComponent<RemoveAdsButtonScript>();
		removeAds.AddComponent<RestoreIAPButton>();
	}

	static void GamePlayScene()
	{
		GameObject scoreCanvas = Make("ScoreCanvas", "ScoreCanvas");
		Text score = Make("ScoreLabel", "ScoreLabel", scoreCanvas).AddComponent<Text>();
		score.text = "0";
		score.fontSize = 250;
		GameObject highScoreCanvas = Make("HighScoreCanvas", "HighScoreCanvas");
		Make("HighScoreTextLabel", "HighScoreTextLabel", highScoreCanvas).AddComponent<Text>().text = "BEST";
		GameObject game = Make("Game");
		LineMovementScript lines = game.AddComponent<LineMovementScript>();
		lines.line100 = Engine.Prefab(() => Line("Line100", 1));
		lines.line200 = Engine.Prefab(() => Line("Line200", 2));
		lines.line300 = Engine.Prefab(() => Line("Line300", 3));
		game.AddComponent<BallMovementScript>();
		game.AddComponent<Collider2D>();
		game.AddComponent<GamePlayInit>();
	}

	static GameObject Line(string name, float width)
	{
		GameObject line = Make(name, "Line");
		line.AddComponent<LineScript>();
		line.AddComponent<Renderer>().size = new Vector3(width, 0.2f, 0);
		line.AddComponent<Collider2D>();
		return line;
	}

	static void GameOverScene()
	{
		GameObject gameOver = Make("GameOver");
		gameOver.AddComponent<AudioSource>();
		gameOver.AddComponent<Animator>().events["CloseGameOver"] = "ChangeScene";
		gameOver.AddComponent<GameOverUIScript>().googleRateUsUrl = "https://play.google.com/store/apps/details?id=com.example.game";
		Make("HighScoreLabel", "HighScoreLabel", gameOver).AddComponent<Text>().fontSize = 150;
		RemoveAdsButton(gameOver);
	}
}

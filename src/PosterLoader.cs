using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Shows one poster per call for a game that is not installed, cycling through the Android table
/// rows in order and persisting the position so the cycle continues across sessions.
/// </summary>
public class PosterLoader : PromotionProvider
{

	private bool adIsShowing = false;

	[Header("General Settings")]
	public bool _isGamePortrait = true;

	[Header("The Canvases Prefabs")]
	public GameObject _portraitPosterCanvas = null;
	public GameObject _landscapePosterCanvas = null;


	#region Variables
	public int _timeToReset = 72;

	public string _posterFolder 		= "CrossPromotion";

	[Header("Data Base Related")]
	public string _promoIOSTableName 		= "PromosAndOrderIOS";
	public string _promoAndroidTableName	= "PromosAndOrderAndroid";

	public string _productPriorityColumn 	= "Priority";
	public string _productNameColumn    	= "Name";
	public string _productLinkColumn    	= "Link";
	public string _productCheckColumn		= "AppAddress";

	[Header("Tags Used - Tag these objects")]
	public string _imageTag	= "Poster";
	public string _okTag	= "PosterOk";
	public string _cancleTag= "PosterCancle";

	private readonly string _lastTimeKey   	= "LastPosterReset";
	private DateTime 		_lastReset   	= DateTime.MinValue;

	private int 			_currentPoster 	= 0;

	private float _timeStamp;
	private string _productLink;

	private Image _posterImage 	= null;

	private List<string> _headers 	= null;
	private IFormater 	 _formater	= null;
	#endregion

	#region Events

	public static event Action InterstitialWillShowEvent = null;
	public static event Action InterstitialDidCloseEvent = null;
	
	#endregion

	//The canvas instance. Will be destroyed after the poster is closed.
	private GameObject _posterCanvasInstance = null;

	//Saves the last timescale which is changed after we free the game to show the poster. 
	private float lastUsedTimeScale = 1;

	#region MonoBehaviour
	void Awake()
	{
		Init();
	}
	#endregion

	#region Initializers
	//Initiate the formaters and variables
	void Init()
	{
		//Load the last counter
		_currentPoster = PlayerPrefs.GetInt(_productPriorityColumn);

		//Load the last reset time
		string lastResetString = PlayerPrefs.GetString(_lastTimeKey);
		if(lastResetString.CompareTo(string.Empty) == 0)
		{
			//Not set yet, lets reset things
			_lastReset = DateTime.UtcNow;
		}
		else
		{
			_lastReset = DateTime.Parse(lastResetString);
			if(_lastReset.CompareTo(DateTime.MinValue) == 0)
			{
				//parse error! reset time again
				_lastReset = DateTime.UtcNow;
			}
		}

		//Lets see if its time to reset the promotion data
		DateTime nowUTC = DateTime.UtcNow;
		TimeSpan ts = nowUTC.Subtract(_lastReset);
		double hours = ts.TotalHours;

		//Android is the game. Check what should be there  :)
		_formater = new SQLFormater(_promoAndroidTableName);

		DataTable dt = DAL.Select(_formater);

		// A stored index past the end of the table (the table shrank since the last run) is pulled
		// back to 0 so later row lookups stay in range.
		if(dt != null && _currentPoster >= dt.Rows.Count)
		{
			_currentPoster = 0;
			PlayerPrefs.SetInt(_productPriorityColumn, _currentPoster);
		}

		// Once _timeToReset hours have passed since the stored reset time, the cycle starts again
		// from the first row; with 72, a player last reset three days ago sees row 0 next.
		if(hours >= _timeToReset)
		{
			_currentPoster = 0;
			_lastReset = nowUTC;

		}

		// Written every launch, so a fresh or unparsable value becomes a real timestamp and the
		// reset clock starts from now.
		PlayerPrefs.SetString(_lastTimeKey, _lastReset.ToString());
	}
	#endregion

	#region Button Callbacks
	//When cancle is pressed
	public void CancleClick()
	{
		HidePoster();
	}

	//When okay is pressed
	public void EnterPromoClick()
	{
		SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PasswordManager.tableName);
		Application.OpenURL(_productLink);
	}
	#endregion

	#region PromotionProvider FUnctions

	//Only when we actually have a poster to show + internet, return true.
	public override bool hasInterstitial()
	{
		DataTable dt = DAL.Select(_formater);
		if(dt == null)
		{
			Debug.LogError("Something went wrong in reading from DB while loading poster.");
			return false;
		}

		// Walks forward from the current row, skipping installed games; after posterCount steps
		// every row has been checked once, and that is the only way i reaches posterCount.
		string app = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);


		int i = 0;
		int posterCount = dt.Rows.Count;

		while(i < posterCount)
		{
			if(ProductExistsPlug.CheckIsGameExist(app))
			{
				// Skipping also persists the new index, so a later GetPosterPath starts from the
				// first game found here.
				AdvanceCounter(posterCount);
				app = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
				++i;
			}
			else
			{
				//found non exist app
				break;
			}
		}

		if(i >= posterCount)
		{
			Debug.Log("User has all games :)");
			return false;
		}

		InternetChecker ic = new InternetChecker();

		// Returns true only when a non-installed game exists and the device is online; the DB and
		// install checks run before the network check.
		return ic.IsOnline();
	}

    public void HidePoster()
    {
        if (_posterCanvasInstance != null)
        {
			//If we've instantiated the canvas already, which means we went online, 
			//but the poster wasn't loaded first time. 
			Destroy(_posterCanvasInstance);
        }

		//If the poster is hidden, we are back to normal game operation so we restore the time scale.
		adIsShowing = false;

		// Restores the time scale saved in showInterstitial; every early exit there after pausing
		// goes through here so the game is never left frozen.
		Time.timeScale = lastUsedTimeScale;

		//Pass the event for the restored timescale, and everything else should be ok to restart as normal
		if (InterstitialDidCloseEvent != null)
		{
			// Fired on every hide, including the error paths in showInterstitial, so listeners
			// must not assume a poster was actually seen.
			InterstitialDidCloseEvent();
		}
    }

	//We always start all the process when this function is called.
	public override void showInterstitial()
	{
		GameObject posterCanvasPrefab;

		if (_isGamePortrait)
		{
			posterCanvasPrefab = _portraitPosterCanvas;

		}
		else
		{
			posterCanvasPrefab = _landscapePosterCanvas;
		}

		if (posterCanvasPrefab == null)
		{
			Debug.LogError("Something was not set right. Check your poster canvas pointer.");
			return;
		}
		
		_posterCanvasInstance = Instantiate(posterCanvasPrefab, Vector3.zero, Quaternion.identity) as GameObject;

		if (_posterCanvasInstance == null)
		{
			Debug.LogError("Something went wrong while instantiating the poster canvas");
			return;
		}

		// Keeps the poster alive across scene loads; only HidePoster removes it.
		DontDestroyOnLoad(_posterCanvasInstance);
	
		//Before we actually show the poster.
		//Pause the game - so any interferances will be avoided.
    	if (InterstitialWillShowEvent != null)
    	{
        	// Raised before the time scale is set to 0 so listeners can save their state while the
        	// game is still running.
        	InterstitialWillShowEvent();
		}

		adIsShowing = true;

		// Saved before the pause so HidePoster can return to whatever scale the game was using,
		// not just 1.
		lastUsedTimeScale = Time.timeScale;
		Time.timeScale = 0;

		// The tagged objects are looked up scene-wide, so they must come from the freshly
		// instantiated canvas and appear only once in the scene.
		GameObject posterImageHook = GameObject.FindGameObjectWithTag(_imageTag);
		if (posterImageHook == null)
		{
			Debug.LogError("Image not found, check Tag.");
			HidePoster();
			return;
		}

		_posterImage = posterImageHook.GetComponent<Image>();
		if (_posterImage == null)
		{
			_posterImage = posterImageHook.AddComponent<Image>();
		}

		Button posterButtonHook = posterImageHook.GetComponent<Button>();
		if(posterButtonHook == null)
		{
			posterButtonHook = posterImageHook.AddComponent<Button>();
		}

		GameObject okButtonHook = GameObject.FindGameObjectWithTag(_okTag);
		Button okButton = okButtonHook == null ? null : okButtonHook.GetComponent<Button>();

		if(okButton == null)
		{
			Debug.LogError("Button OK not found. Check Tag.");
			HidePoster();
			return;
		}

		GameObject cancleButtonHook = GameObject.FindGameObjectWithTag(_cancleTag);
		Button cancleButton = cancleButtonHook == null ? null : cancleButtonHook.GetComponent<Button>();

		if(cancleButton == null)
		{
			Debug.LogError("Button cancle not found. Check Tag.");
			HidePoster();
			return;
		}

		cancleButton.onClick.AddListener(() => CancleClick());
		// The whole poster image acts as a second OK button opening the same link.
		posterButtonHook.onClick.AddListener(() => EnterPromoClick());
		okButton.onClick.AddListener(() => EnterPromoClick());

		// Loading happens last, so the image and buttons already exist when the sprite is
		// assigned.
		LoadPosterFromReasources();
	}

	void LoadPosterFromReasources()
	{
		int postersCount;
		string posterPath = GetPosterPath(out postersCount);
		if(posterPath == null)
		{
			Debug.LogError("No path");
			HidePoster();
			return;
		}

		Sprite posterSprite = Resources.Load<Sprite>(posterPath);
		if(posterSprite == null)
		{
			Debug.LogError("Unable to load sprite");
			HidePoster();
			return;
		}

		_posterImage.sprite = posterSprite;

		// Moves past the poster just shown so the next call offers a different game.
		AdvanceCounter(postersCount);
	}
	#endregion

	#region Helper Functions

	//Get the current poster path and skip all the installed apps
	//Returns null if error, or Path if not.
	string GetPosterPath(out int posterCount)
	{
		_headers = DAL.GetTableHeaders(_formater);
		if(_headers == null)
		{
			Debug.LogError("Error while getting table headers in PosterLoader.");
			posterCount = -1;
			return null;
		}

		// Headers are copied into the formatter before the select so the query names its columns
		// explicitly.
		_formater._columnHeaders = _headers;
		_headers = null;

		DataTable dt = DAL.Select(_formater);
		if(dt == null)
		{
			Debug.LogError("Something went wrong in reading from DB while loading poster.");
			posterCount = -1;
			return null;
		}

		string app = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);


		int i = 0;
		posterCount = dt.Rows.Count;

		while(i < posterCount)
		{
			if(ProductExistsPlug.CheckIsGameExist(app))
			{
				AdvanceCounter(posterCount);
				app = string.Format("{0}", dt[_currentPoster][_productCheckColumn]);
				++i;
			}
			else
			{
				//found non exist app
				break;
			}
		}

		if(i >= posterCount)
		{
			Debug.Log("User has all games :)");
			return null;
		}


		_productLink = string.Format("{0}", dt[_currentPoster][_productLinkColumn]);
		
		// Builds a Resources path from folder, product name and orientation suffix; "Foo" in
		// portrait becomes "CrossPromotion/Foo_v".
		return string.Format("{0}/{1}{2}",_posterFolder, dt[_currentPoster][_productNameColumn], GetOrientationSuffix());
	}

	void AdvanceCounter(int posterCount)
	{
		//Next next poster
		_currentPoster++;
		// Wraps to 0 at the end, so with 3 posters the order is 0, 1, 2, 0.
		if(_currentPoster >= posterCount)
		{
			_currentPoster = 0;
		}
		PlayerPrefs.SetInt(_productPriorityColumn, _currentPoster);
	}

	string GetOrientationSuffix()
	{
		if(_isGamePortrait)
		{
			return "_v";
		}
		else
		{
			return "_h";
		}
	}
	#endregion


	//Used to see if the ad is showing
    public override bool AdIsShowing()
    {
        return adIsShowing;
    }
}

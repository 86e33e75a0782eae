using UnityEngine;
using System;
using Heyzap;
/// <summary>
/// Wraps the Heyzap bottom banner and tracks whether the game wants it visible.
/// </summary>
public class BannerManager : MonoBehaviour {

	private const string PrefsPassword = PasswordManager.tableName;

	public static event System.Action AdViewDidLoadAdEvent;

	private bool bannerShown;

	// Use this for initialization
	void Start () {
		// A banner that finishes loading while bannerShown is false is hidden again, so loading
		// never makes it appear.
		HZBannerAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			if(adState == "loaded"){
				if (!bannerShown) {
			hideBanner();
		}
		Debug.LogError("BannerManager adViewDidLoadAd");
		if (AdViewDidLoadAdEvent != null) {
			AdViewDidLoadAdEvent();
		}
			}
			if(adState == "error"){
				Debug.LogError("BannerManager adViewDidFailToLoadAd");
			}
			if(adState == "click")
			{
				Debug.LogError("BannerManager BannerWillLeaveApp");
				// Leaving the app through the banner must not count as a POP B on return.
				SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PrefsPassword);
			}
		};
		
		HZBannerAd.SetDisplayListener(listener);

		// show, then hide the banner, so we always start in a hidden state
		var showOptions = 	new HZBannerShowOptions()
	{
		Position = "bottom"
    };
	HZBannerAd.ShowWithOptions(showOptions);
		HZBannerAd.Hide();
	}
	#region advertising methods
	
	// call this method to show the banner
	public void showBanner()
	{		
		bannerShown = true;
		// show the banner
		var showOptions = 	new HZBannerShowOptions()
		{
			Position = "bottom"
	    };
		HZBannerAd.ShowWithOptions(showOptions);
	}
	
	// call this method to hide the banner
	public void hideBanner()
	{
		bannerShown = false;
		HZBannerAd.Hide();
	}
	
	#endregion
	
}

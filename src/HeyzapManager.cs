/*
 * Wraps Heyzap interstitials as a PromotionProvider. Start fetches the first ad and registers a
 * listener for Heyzap's ad states. showInterstitial freezes game time, shows the ad, raises
 * InterstitialWillShowEvent and prefetches the next ad. When the listener gets "hide", it restores
 * the time scale, clears the showing flag and raises InterstitialDidCloseEvent.
 */
using UnityEngine;
using Heyzap;

public class HeyzapManager : PromotionProvider
{
		private const string PrefsPassword = PasswordManager.tableName;

		public static event System.Action InterstitialWillShowEvent;
		public static event System.Action InterstitialDidCloseEvent;

		private bool adIsShowing;
		/// <summary>
		/// Set when Heyzap reports "fetch_failed", so the next hasInterstitial call knows to retry
		/// the fetch.
		/// </summary>
		private bool toLoadAd;
		/// <summary>
		/// Holds the game's time scale from before the ad froze it, so the "hide" state can restore
		/// it.
		/// </summary>
		private float lastUsedTimeScale = 1.0f; 

		// Use this for initialization
		void Start ()
		{
				//Fetch interstitial
				HZInterstitialAd.Fetch ();
				HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) {
						if (adState.Equals("show")) {
								// Ad showed on screen, that means it will be shown
								Debug.LogError("HeyzapManager AdOpened");
				}
				
						if (adState.Equals("hide")) {
								// Ad closed
								Debug.LogError("HeyzapManager AdClosed");
								Time.timeScale = lastUsedTimeScale;
								adIsShowing = false;
								if (InterstitialDidCloseEvent != null) {
										InterstitialDidCloseEvent ();
								}
						}

						if (adState.Equals("click"))
						{
								//Ad was clicked
								Debug.LogError("HeyzapManager AdClicked");
								// Records that the player left the app through the ad, so
								// AdsManager's next ShowInterstitial call only clears this flag
								// and returns.
								SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PrefsPassword);
						}

						if (adState.Equals("available")) {
								Debug.LogError("HeyzapManager AdReady");
						}
			
						//Load another ad
						if (adState.Equals("fetch_failed")) {
								Debug.LogError("HeyzapManager NoAdsRecieved");

								//No ad could be recieved, so lets try again later
								toLoadAd = true;
						}
				};
				
				HZInterstitialAd.SetDisplayListener (listener);
				Debug.LogError("HeyzapManager initialized");
		}

		#region PromotionProvider implementation
		public override void showInterstitial ()
		{
				Debug.LogError("HeyzapManager showInterstitial");
				lastUsedTimeScale = Time.timeScale;
				Time.timeScale = 0;
				HZInterstitialAd.Show ();

				adIsShowing = true;
				if (InterstitialWillShowEvent != null) {
						InterstitialWillShowEvent ();
				}

				// Fetches right after showing, so an ad can be ready by the next promotion point.
				HZInterstitialAd.Fetch ();
		}

		public override bool hasInterstitial ()
		{
	bool hasInterstitial = HZInterstitialAd.IsAvailable();
		Debug.LogError("HeyzapManager hasInterstitial: " + hasInterstitial);

		// The flag is cleared before fetching, so each reported failure triggers only one retry.
		if (!hasInterstitial && toLoadAd == true) {
				toLoadAd = false;
				HZInterstitialAd.Fetch();
		}

				return hasInterstitial;
		}

		public override bool AdIsShowing ()
		{
				return adIsShowing;
		}
		#endregion
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Heyzap;

/// <summary>
/// Runs all advertising: creates the banner, the interstitial providers and the rewarded video
/// manager, relays their show and close events, and counts each POP in SecurePlayerPrefs to decide
/// when an interstitial is due.
/// </summary>
public class AdsManager : MonoBehaviour {
		
		[System.Serializable]
		public struct InterstitialProviders
		{
				public PromotionProvider managerObject;
				public Providers nameEnum;
		}
		/// <summary>
		/// A is the launch point, B the return from background; the C counter is reset to 0 on
		/// every Start.
		/// </summary>
		public enum POPs
		{
				A,
				B,
				C
		}
		
		public enum Providers
		{
				CrossPromotion,
				Heyzap,
				InMobi
		}
		
		private const string PrefsPassword = PasswordManager.tableName;
		
		public InterstitialProviders[] interProviders;
		
		private Dictionary<Providers, PromotionProvider> providers;
		public BannerManager banner;
		private bool applicationPaused;
		private Dictionary<int, Providers> priority;
		private Dictionary<int, Providers> videoPriority;
		public RewardedVideoManager videoManager;
		public bool rewardedVideoAvailable = true;
		
		private Dictionary<POPs, int> intervals;
		
		//Ad intervals (while code is refreshing)
		public int intervalPopA = 2;
		public int intervalPopB = 4;
		public int intervalPopC = 4;
		
		//At one POP ads are running, we dont want to show too many ads at the same time (like POP B and POP C while lunching the game)
		private bool onAppPausedFinished = true;

		//To check if banner is shown, in order to show it again, whenever a video is closed
		private bool dontShowBannerOnExit; 
		
		public static event System.Action InterstitialWillShowEvent;
		public static event System.Action InterstitialDidCloseEvent;
		
		//Event is fired whenever the RewardedVideoManager has been played and closed
		public static event System.Action<bool> RewardedVideoFinishedEvent;
		
		//Event is fired whenever the RewardedVideoManager is gonna be played
		public static event System.Action<bool> RewardedVideoStartedEvent;

		void OnEnable()
		{	
				PosterLoader.InterstitialDidCloseEvent += InterstitialDidClose;
				PosterLoader.InterstitialWillShowEvent += InterstitialWillShow;
				//Handle displaying and hiding of banner
				RewardedVideoManager.RewardedVideoFinishedEvent += HandleRewardedVideoFinishedEvent;
				RewardedVideoManager.RewardedVideoStartedEvent += HandleRewardedVideoStartedEvent;
				HeyzapManager.InterstitialWillShowEvent += InterstitialWillShow;
				HeyzapManager.InterstitialDidCloseEvent += InterstitialDidClose;
				MyInMobiManager.InterstitialWillShowEvent += InterstitialWillShow;
				MyInMobiManager.InterstitialDidCloseEvent += InterstitialDidClose;
				OpenIABManager.adsRemovedEvent += this.HideBanner;
				
				// Intervals are copied from the public fields here, so inspector changes only take
				// effect after the component is enabled again.
				intervals = new Dictionary<POPs, int>
				{
						{POPs.A, intervalPopA},
						{POPs.B, intervalPopB},
						{POPs.C, intervalPopC}
				};
				
				//Set the priority from DB
				SetPriority();
		}
		
		void HandleRewardedVideoStartedEvent (bool obj)
		{
				if (RewardedVideoStartedEvent != null) {
						RewardedVideoStartedEvent(obj);
				}
		}
		
		/// <summary>
		/// Restores the banner only if ShowBanner was called and HideBanner was not called after
		/// it. Clears OutFromAppForActions because the video has closed, so the next return from
		/// background counts as a POP again.
		/// </summary>
		void HandleRewardedVideoFinishedEvent (bool obj)
		{
				Debug.LogError("HandleRewardedVideoFinishedEvent fired");
				if (!dontShowBannerOnExit) {
						ShowBanner();
				}
				SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, PrefsPassword);
				if (RewardedVideoFinishedEvent != null) {
						RewardedVideoFinishedEvent(obj);
				}
		}
		
		void Start()
		{
				//Set PlayerPrefs to 0 for POP C
				SecurePlayerPrefs.SetInt(POPs.C.ToString(), 0, PrefsPassword);
				// No banner is restored after an ad closes until ShowBanner has been called at
				// least once.
				dontShowBannerOnExit = true;
				
				//First launch will not represent A POP
				if (SecurePlayerPrefs.GetInt("AdsNotFirstLaunch", 0, PrefsPassword) == 1) {
						ShowCrossPromotion(POPs.A);
				} else {
						SecurePlayerPrefs.SetInt("AdsNotFirstLaunch", 1, PrefsPassword);
						FlurryAnalytics.Instance().LogEvent("Point of Promotion A");
				}		
		}
		
		private void CreateProviderDictionary()
		{
				providers = new Dictionary<Providers, PromotionProvider>();
				
				foreach(InterstitialProviders provider in interProviders)
				{
						// Dictionary.Add throws if two entries share the same nameEnum.
						providers.Add(provider.nameEnum, provider.managerObject);
				}
		}
		
		void Awake()
		{			
				//Initialize Heyzap to block auto ad serving
				HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
				//Show Ad showed even is fired and so Ad SDK didnt turn off app on the next load
				SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, PrefsPassword);
				//Instantiate all objects for the Promotions
				if (!AdsFree()) {
						if (SecurePlayerPrefs.GetInt("HideBanner", 0, PrefsPassword) == 0) {
								BannerManager bannerObj = (BannerManager)Instantiate(banner);
								bannerObj.name = banner.name;
								banner = bannerObj;
								//Do no destroy banner manager
								DontDestroyOnLoad(banner);
						}
						
						CreateProviderDictionary();
						
						Dictionary<Providers, PromotionProvider> tempDictionary = new Dictionary<Providers, PromotionProvider>();
						
						// The instantiated copies go into a separate dictionary because providers
						// cannot be changed while its keys are being enumerated.
						foreach (Providers itemID in providers.Keys) {
								PromotionProvider originalObj;
								
								if (providers.TryGetValue(itemID, out originalObj)) {
										PromotionProvider instantiatedObj = (PromotionProvider)Instantiate(originalObj);
										instantiatedObj.name = originalObj.name;
										//Do not destroy any of the providers
										DontDestroyOnLoad(instantiatedObj);
										tempDictionary.Add(itemID, instantiatedObj);
								}
						}
						
						providers = tempDictionary;
				}
				
				if (rewardedVideoAvailable) {
						//Instantiate Rewarded video manager
						RewardedVideoManager rVideoInstiObj = (RewardedVideoManager)Instantiate(videoManager);
						rVideoInstiObj.name = videoManager.name;
						videoManager = rVideoInstiObj;

						//Do not destroy video manager
						DontDestroyOnLoad(videoManager);
				}
		}
		
		void ShowInterstitialFromBG()
		{
				Debug.LogError("AdsManager applicationReturnedFromBG");
				ShowInterstitial(POPs.B);
		}
		
		/// <summary>
		/// Builds the priority table from the InterstitialPriority rows. An unknown provider name
		/// or a priority that is not an int discards the whole table and falls back to Heyzap 1,
		/// CrossPromotion 2. An empty table raises no error and leaves no priorities, so no
		/// interstitial is shown. A repeated priority number makes Add throw.
		/// </summary>
		private void SetPriority()
		{
				List<string> columnHeaders = new List<string>();
				columnHeaders.Add("Provider");
				columnHeaders.Add("Priority");
				SQLFormater interPriorityQuery = new SQLFormater("InterstitialPriority");
				interPriorityQuery._columnHeaders = columnHeaders;
				DataTable interPriortiy = DAL.Select(interPriorityQuery);
				int priorityInt;
				bool priorityError = false;
				priority = new Dictionary<int, Providers>();

				foreach(DataRow row in interPriortiy.Rows) {
						//Should be provider
						if(row["Provider"].ToString().Equals("Heyzap")) {
								//Set Priority
								if (int.TryParse(row["Priority"].ToString(), out priorityInt)) {
										priority.Add(priorityInt, Providers.Heyzap);
								} else {
										priorityError = true;
										break;
								}
						} else if (row["Provider"].ToString().Equals("CrossPromotion")) {
								//Set Priority
								if (int.TryParse(row["Priority"].ToString(), out priorityInt)) {
										priority.Add(priorityInt, Providers.CrossPromotion);
								} else {
										priorityError = true;
										break;
								}
						} else if (row["Provider"].ToString().Equals("InMobi")) {
								if (int.TryParse(row["Priority"].ToString(), out priorityInt)) {
										priority.Add(priorityInt, Providers.InMobi);
								} else {
										priorityError = true;
										break;
								}
						} else {
								priorityError = true;
								break;
						}
				}
				
				if (priorityError) {
						Debug.LogError("Priority parsing for interstitial failed");
						priority = new Dictionary<int, Providers>
						{
								{1, Providers.Heyzap},
							{2, Providers.CrossPromotion}
						};
				} else {
						Debug.LogError("Priority parsing for interstitial succeded");
				}
		}
		
		void OnDisable()
		{
				PosterLoader.InterstitialDidCloseEvent -= InterstitialDidClose;
				PosterLoader.InterstitialWillShowEvent -= InterstitialWillShow;
				OpenIABManager.adsRemovedEvent -= this.HideBanner;
				
				//Destroy handle for banner shown here
				RewardedVideoManager.RewardedVideoFinishedEvent -= HandleRewardedVideoFinishedEvent;
				RewardedVideoManager.RewardedVideoStartedEvent -= HandleRewardedVideoStartedEvent;
				HeyzapManager.InterstitialWillShowEvent -= InterstitialWillShow;
				HeyzapManager.InterstitialDidCloseEvent -= InterstitialDidClose;
				MyInMobiManager.InterstitialWillShowEvent -= InterstitialWillShow;
				MyInMobiManager.InterstitialDidCloseEvent -= InterstitialDidClose;
		}

		/// <summary>
		/// Same rule as for rewarded videos: restore the banner unless it was hidden on purpose,
		/// then clear the flag so later returns are counted again.
		/// </summary>
		void InterstitialDidClose()
		{
				Debug.LogError("InterstitialDidClose fired");
				if (!dontShowBannerOnExit) {
						ShowBanner();
				}
				SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, PrefsPassword);
				if (InterstitialDidCloseEvent != null) {
						InterstitialDidCloseEvent();
				}
		}

		void InterstitialWillShow()
		{
				if (InterstitialWillShowEvent != null) {
						InterstitialWillShowEvent();
				}
		}

		/// <summary>
		/// Counts one occurrence of the POP and shows an interstitial once the count reaches its
		/// interval. The steps must stay in this order: first the flag that marks a return caused
		/// by an ad, then the ads-free and already-showing checks, then the counter.
		/// </summary>
		public void ShowInterstitial(POPs pop)
		{
				// Set to 1 when an ad or a click took the user out of the app. The return is then
				// consumed without counting. For B, onAppPausedFinished is released so the next
				// resume is handled.
				if (SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, PrefsPassword) == 1) {
						//App has been run from ad so do not cound more ads as this will be annoying
						SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, PrefsPassword);
						if (pop == POPs.B) {
								onAppPausedFinished = true;
						}
						return;
				}
		
				//Check if all ads is OK or unfinished ad is still showing
				if (AdsFree() || AdIsShowing()) {
						return;
				}

				//Track event Point of Promotion
				FlurryAnalytics.Instance().LogEvent("Point of Promotion " + PopToString(pop));

				// The counter is stored per POP name. With intervalPopB = 4, calls 1 to 3 only
				// store 1, 2 and 3; the fourth call tries to show and stores 0, even if no
				// provider had an ad ready.
				int popInt = SecurePlayerPrefs.GetInt(pop.ToString(), 0, PrefsPassword);
				//Count pop
				popInt ++;
								
				if(popInt >= intervals[pop])
				{			
						FlurryAnalytics.Instance().LogEvent("Call for Promotion " + PopToString(pop));
						popInt = 0;
						//Stays true when no provider has an ad ready
						onAppPausedFinished = true;
						ShowInterstitialWithPOP(pop);
				} else {
                        //There will be no execution of more AD logic, so allow onAppPausedFinished to be true                       
                        onAppPausedFinished = true;
                }

				SecurePlayerPrefs.SetInt(pop.ToString(), popInt, PrefsPassword);
		}

        /// <summary>
        /// Same counting as ShowInterstitial, but cross promotion is tried before the priority
        /// list.
        /// </summary>
        private void ShowCrossPromotion(POPs pop)
        {
                if (SecurePlayerPrefs.GetInt("OutFromAppForActions", 0, PrefsPassword) == 1)
                {
                        //App has been run from ad so do not cound more ads as this will be annoying
                        SecurePlayerPrefs.SetInt("OutFromAppForActions", 0, PrefsPassword);
                        if (pop == POPs.B)
                        {
                                onAppPausedFinished = true;
                        }

                        return;
                }

                //Check if all ads is OK or unfinished ad is still showing
                if (AdsFree() || AdIsShowing())
                {
                        return;
                }

                //Track event Point of Promotion
                FlurryAnalytics.Instance().LogEvent("Point of Promotion " + PopToString(pop));

                int popInt = SecurePlayerPrefs.GetInt(pop.ToString(), 0, PrefsPassword);
                //Count pop
                popInt++;

                if (popInt >= intervals[pop])
                {
                        FlurryAnalytics.Instance().LogEvent("Call for Promotion " + PopToString(pop));
                        popInt = 0;
                        PromotionProvider provider;
                        
                        //Search for Cross Promotion
                        if (providers.TryGetValue(Providers.CrossPromotion, out provider))
                        {
                                if (provider != null && provider.hasInterstitial())
                                {
                                        //App will run from AD, do not show ad next time the game starts
                                        SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PrefsPassword);
                                        // The banner is hidden without setting
                                        // dontShowBannerOnExit, so it comes back when the ad
                                        // closes.
                                        HideBannerForAdd();
                                        provider.showInterstitial();
                                        FlurryAnalytics.Instance().LogEvent("Promotion Presented " + PopToString(pop), new string[] { "Provider:" + ProviderToString(Providers.CrossPromotion) }, false);

                                }
                                else
                                {
                                        //No cross promotion available, so try the other providers
                                        ShowInterstitialWithPOP(pop);
                                }

                        } else {
                                ShowInterstitialWithPOP(pop);
                        }

                        
                }

                SecurePlayerPrefs.SetInt(pop.ToString(), popInt, PrefsPassword);
        }

        private string PopToString(POPs pop)
        {
                switch (pop)
                {
                        case POPs.A:
                                return "A";

                        case POPs.B:
                                return "B";

                        case POPs.C:
                                return "C";

                        default:
                                return String.Empty;
                }
        }

        /// <summary>
        /// Name used in analytics; providers not listed here are logged with an empty name.
        /// </summary>
        private string ProviderToString(Providers provider)
        {
                switch (provider)
                {
                        case Providers.Heyzap:
                                return "AdMob";                       

                        case Providers.CrossPromotion:
                                return "CrossPromotion";                      

                        default:
                                return String.Empty;
                }
        }
		
		/// <summary>
		/// Shows the first provider, by ascending priority, that has an interstitial ready.
		/// </summary>
		private void ShowInterstitialWithPOP(POPs pop)
		{
				//Go through priority, starting from 1
				for (int i = 1; i <= priority.Keys.DefaultIfEmpty().Max(); i++) {
						Providers provider;
						//If we can get an instance of Providers and the provider has interstitial, show that interstitial
						if (priority.TryGetValue(i, out provider)) {
								PromotionProvider p;
								//Try to get the provider
								if (providers.TryGetValue(provider, out p) && p != null) {
										//Getting the provider instance suceeded, see if this provider can show interstitial
										if (p.hasInterstitial()) {
												//App will run from AD, do not show ad next time the game starts
												SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PrefsPassword);

                                                // Any provider other than cross promotion sets
                                                // onAppPausedFinished to false, so
                                                // OnApplicationPause absorbs the next resume instead
                                                // of starting another POP B. Cross promotion leaves
                                                // it true.
                                                if (provider == Providers.CrossPromotion)
                                                {
                                                        onAppPausedFinished = true;
                                                }
                                                else
                                                { 
												        onAppPausedFinished = false;
                                                }

                                                FlurryAnalytics.Instance().LogEvent("Promotion Presented " + PopToString(pop), new string[] { "Provider:" + ProviderToString(provider) }, false);
                                                HideBannerForAdd();
												p.showInterstitial();
												break;
										}
								}
						}
				}
				}
		
		/// <summary>
		/// The flag is cleared even when the banner stays hidden because ads are free or HideBanner
		/// is set, so later ad closes will call this again.
		/// </summary>
		public void ShowBanner()
		{
				//Once ShowBanner is called the user is not exiting the app from video
				dontShowBannerOnExit = false;
			
				Debug.LogError("ShowBanner fired");
				if(AdsFree() || SecurePlayerPrefs.GetInt("HideBanner", 0, PrefsPassword) == 1) {
						return;
				}

				if (banner != null) {
						banner.showBanner();
				}
		}
		
		/// <summary>
		/// Marks the banner as deliberately hidden, so it is not restored when an ad or video
		/// closes.
		/// </summary>
		public void HideBanner()
		{
				dontShowBannerOnExit = true;
				
				if (banner != null) {
						banner.hideBanner();
				}
		}
		
		private void HideBannerForAdd()
		{
				if (banner != null) {
						banner.hideBanner();
				}
		}		
		
		
		private bool AdsFree()
		{
				// Any non-zero value counts as ads bought off.
				return SecurePlayerPrefs.GetInt("AdsFree", 0, PrefsPassword) == 0 ? false : true;
		}


		/// <summary>
		/// Runs only on resume. When onAppPausedFinished is false the resume is skipped once and
		/// the flag is set back to true. When it is true, the flag is blocked until
		/// ShowInterstitial or an ad close releases it.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
				Debug.LogError("OnApplicationPause fired with status " + pauseStatus);
				if (!pauseStatus) {
						if (onAppPausedFinished) {
								onAppPausedFinished = false;
								StartCoroutine(ShowInterstitialOnBGB());
						} else {
							onAppPausedFinished = true;
						}			
				}
		}
		
		IEnumerator ShowInterstitialOnBGB()
		{
				yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.5f));
				Debug.LogError("AdsManager applicationPaused");
				ShowInterstitial(POPs.B);
		}	

		
    
		void OnApplicationFocus(bool status)
		{
				Debug.LogError("OnApplicationFocus fired with status " + status);
		}
		
		void OnApplicationQuit()
		{
				Debug.LogError("OnApplicationQuit fired");
		}

		private bool AdIsShowing()
		{
				//Check all Ad SDKs if an ad is showing
				foreach (PromotionProvider provider in providers.Values) {
						Debug.LogError("Ad is showing: " + provider.AdIsShowing());
						if (provider.AdIsShowing()) {
								return true;
						}
				}
				
				//Check if video is showing
				return videoManager.AdIsShowing();
		}
		
		#region Video methods
		public bool IsRewardedVideoAvailable()
		{
				//Check with the video manager if the video is availble
				return videoManager.IsRewardedVideoAvailable();
		}
		
		/// <summary>
		/// The flag and onAppPausedFinished make the resume that follows the video skip POP B.
		/// </summary>
		public void ShowRewardedVideo()
		{
 
				//App will run from AD, do not show ad next time the game starts
				SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, PrefsPassword);
				//No ad will run when app comes to background from video, so we have to wait it to come back
				onAppPausedFinished = false;
				videoManager.ShowRewardedVideo();
		}
		#endregion
}

/*
 * Adapts the InMobi Android interstitial plugin to the PromotionProvider interface. Enabling the
 * component initialises the SDK with androidAppId, requests a first interstitial and subscribes to
 * the plugin's show, fail, dismiss and leave-application events; disabling removes those handlers.
 * Display and dismissal flip adIsShowing, re-raise the static events for other code, and each
 * dismissal requests the next ad. hasInterstitial returns true only in the READY state and starts
 * a load in INIT or UNKNOWN; showInterstitial shows only when READY.
 */
using UnityEngine;
using System;

public class MyInMobiManager : PromotionProvider
{
    //InMobi configuration details
    public GameObject InMobiManagerObject;

    /// <summary>
    /// Used for SDK initialisation and as the argument of every interstitial load request.
    /// </summary>
    public String androidAppId = "YOUR_INMOBI_ANDROID_APP_ID";
    public String iOSAppId = "YOUR_INMOBI_IOS_APP_ID";
    public long iOSPlacementID = 0;
    /// <summary>
    /// Set on display and cleared on dismissal; read through AdIsShowing.
    /// </summary>
    private bool adIsShowing = false;

    /// <summary>
    /// Static, so subscribers hear these from any instance without holding a reference to it.
    /// </summary>
    public static event Action InterstitialWillShowEvent;
    public static event Action InterstitialDidCloseEvent;

    //Called when this component is enabled
    void OnEnable()
    {
        Debug.LogError("MyInMobiManager initialized");
        InMobiAndroid.init (androidAppId, null);
        InMobiAndroid.loadInterstitial(androidAppId);


        //Interstitial Ad Events
        InMobiAndroidManager.onShowInterstitialScreenEvent += HandledidDisplayInterstitial;
        InMobiAndroidManager.onInterstitialFailedEvent += HandledidFailToLoadInterstitial;
        InMobiAndroidManager.onDismissInterstitialScreenEvent += HandledidCloseInterstitial;
        InMobiAndroidManager.onLeaveApplicationEvent += HandledidClickInterstitial;

    }

    //Called when this component is disabled
    void OnDisable()
    {
        //Interstitial Ad Events
        InMobiAndroidManager.onShowInterstitialScreenEvent -= HandledidDisplayInterstitial;
        InMobiAndroidManager.onDismissInterstitialScreenEvent -= HandledidCloseInterstitial;
        InMobiAndroidManager.onInterstitialFailedEvent -= HandledidFailToLoadInterstitial;
        InMobiAndroidManager.onLeaveApplicationEvent -= HandledidClickInterstitial;
    }

    private void HandledidClickInterstitial() {
        // Stores 1 under OutFromAppForActions in SecurePlayerPrefs when an ad click takes the user
        // out of the app.
        SecurePlayerPrefs.SetInt ("OutFromAppForActions", 1, PasswordManager.tableName);
    }

    private void HandledidDisplayInterstitial()
    {
        Debug.LogError("MyInMobiManager HandledidDisplayInterstitial");
        adIsShowing = true;

        if(InterstitialWillShowEvent != null)
            InterstitialWillShowEvent();
    }

    private void HandledidFailToLoadInterstitial(IMErrorCode error)
    {
        // Each known error code is only logged and no retry is issued here, so after a failure the
        // next load comes from a dismissal or from hasInterstitial seeing INIT or UNKNOWN.
        if (error == IMErrorCode.NO_FILL)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: NO_FILL");
        }
        else if (error == IMErrorCode.DO_MONETIZE)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: DO_MONETIZE");

        }
        else if (error == IMErrorCode.DO_NOTHING)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: DO_NOTHING");
        }
        else if (error == IMErrorCode.INTERNAL_ERROR)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: INTERNAL_ERROR");
        }
        else if (error == IMErrorCode.INVALID_REQUEST)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: INVALID_REQUEST");
        }
        else if (error == IMErrorCode.NETWORK_ERROR)
        {
            Debug.LogError("MyInMobiManager HandledidFailToLoadInterstitial with error: NETWORK_ERROR");
        }

    }

    private void HandledidCloseInterstitial()
    {
        Debug.LogError("MyInMobiManager HandledidCloseInterstitial");
        adIsShowing = false;

        if(InterstitialDidCloseEvent != null)
            InterstitialDidCloseEvent();

        // Requesting the next ad right after dismissal lets it load before the following
        // showInterstitial call.
        InMobiAndroid.loadInterstitial(androidAppId);
    }

    public override void showInterstitial()
    {
        Debug.LogError("MyInMobiManager showInterstitial");

        // Any state other than READY makes this a no-op, so an early call only logs.
        if(InMobiAndroid.getInterstitialState().Equals("READY")){
            Debug.LogError("MyInMobiManager showInterstitial hasInterstitial");
            InMobiAndroid.showInterstitial();
        }
    }

    public override bool hasInterstitial()
    {
        Debug.LogError("MyInMobiManager hasInterstitial: " + InMobiAndroid.getInterstitialState());

        if(InMobiAndroid.getInterstitialState().Equals("READY")){
            return true;
        }else if(InMobiAndroid.getInterstitialState().Equals("INIT") || InMobiAndroid.getInterstitialState().Equals("UNKNOWN")){
            InMobiAndroid.loadInterstitial(androidAppId);
        }


        return false;
    }

    public override bool AdIsShowing()
    {
        return this.adIsShowing;
    }
}

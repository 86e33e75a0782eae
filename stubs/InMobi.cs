// Stand-in for the InMobi ads SDK on Android: an ad network with no network. The interstitial is
// "INIT" until loaded, then "READY"; a shown ad is used up and dismissed on the next frame.
using System;
using Stubs;

public enum IMErrorCode
{
	INVALID_REQUEST,
	NO_FILL,
	NETWORK_ERROR,
	INTERNAL_ERROR,
	DO_MONETIZE,
	DO_NOTHING
}

public static class InMobiAndroidManager
{
	public static event Action onShowInterstitialScreenEvent;
	public static event Action onDismissInterstitialScreenEvent;
	// No load fails and no ad is clicked here, so these two are never raised.
#pragma warning disable 67
	public static event Action<IMErrorCode> onInterstitialFailedEvent;
	public static event Action onLeaveApplicationEvent;
#pragma warning restore 67

	internal static void ShowInterstitialScreen() { onShowInterstitialScreenEvent?.Invoke(); }
	internal static void DismissInterstitialScreen() { onDismissInterstitialScreenEvent?.Invoke(); }
}

public static class InMobiAndroid
{
	private static string interstitialState = "INIT";

	public static void init(string appId, string siteId)
	{
		Engine.Print("InMobi", "init " + appId);
	}

	public static void loadInterstitial(string appId)
	{
		Engine.Print("InMobi", "loadInterstitial " + appId);
		interstitialState = "READY";
	}

	public static string getInterstitialState()
	{
		return interstitialState;
	}

	public static void showInterstitial()
	{
		Engine.Print("InMobi", "showInterstitial");
		if (interstitialState != "READY") {
			return;
		}
		interstitialState = "INIT";
		InMobiAndroidManager.ShowInterstitialScreen();
		Engine.NextFrame(InMobiAndroidManager.DismissInterstitialScreen);
	}
}

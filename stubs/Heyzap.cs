// Stand-in for the Heyzap ads SDK: an ad network with no network. Fetch makes an ad available at
// once, Show plays it and closes it on the next frame, and the banner loads on its first show.
using System;
using Stubs;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

		public static void Start(string publisherId, int flags)
		{
			Engine.Print("Heyzap", "start " + publisherId + " flags " + flags);
		}
	}

	// One kind of ad: a fetched ad is available at once; Show uses it up, reports "show", and on the
	// next frame reports the states that end it.
	internal class AdUnit
	{
		private readonly string kind;
		private readonly string[] closing;
		private bool available;
		internal Action<string> report = adState => { };

		internal AdUnit(string kind, params string[] closing)
		{
			this.kind = kind;
			this.closing = closing;
		}

		internal void Fetch()
		{
			Engine.Print("Heyzap", kind + " fetch");
			available = true;
			report("available");
		}

		internal bool IsAvailable()
		{
			return available;
		}

		internal void Show()
		{
			Engine.Print("Heyzap", kind + " show");
			if (!available) {
				report("failed");
				return;
			}
			available = false;
			report("show");
			Engine.NextFrame(() => {
				foreach (string adState in closing) {
					report(adState);
				}
			});
		}
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static readonly AdUnit ad = new AdUnit("interstitial", "hide");

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			ad.report = adState => listener(adState, "default");
		}

		public static void Fetch() { ad.Fetch(); }

		public static bool IsAvailable() { return ad.IsAvailable(); }

		public static void Show() { ad.Show(); }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static readonly AdUnit ad = new AdUnit("rewarded", "audio_starting", "audio_finished", "incentivized_result_complete", "hide");

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			ad.report = adState => listener(adState, "default");
		}

		public static void Fetch() { ad.Fetch(); }

		public static bool IsAvailable() { return ad.IsAvailable(); }

		public static void Show() { ad.Show(); }
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static AdDisplayListener listener;
		private static bool loaded;

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Engine.Print("Heyzap", "banner shown " + options.Position);
			if (!loaded) {
				loaded = true;
				listener?.Invoke("loaded", "default");
			}
		}

		public static void Hide()
		{
			Engine.Print("Heyzap", "banner hidden");
		}
	}
}

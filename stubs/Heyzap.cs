// Stand-in for the Heyzap ads SDK: an ad network with no network. Fetch makes an ad available at
// once, Show plays it and closes it on the next frame, and the banner loads on its first show.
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

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static AdDisplayListener listener;
		private static bool available;

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void Fetch()
		{
			Engine.Print("Heyzap", "interstitial fetch");
			available = true;
			Report("available");
		}

		public static bool IsAvailable()
		{
			return available;
		}

		public static void Show()
		{
			Engine.Print("Heyzap", "interstitial show");
			if (!available) {
				Report("failed");
				return;
			}
			available = false;
			Report("show");
			Engine.NextFrame(() => Report("hide"));
		}

		private static void Report(string adState) { listener?.Invoke(adState, "default"); }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		private static AdDisplayListener listener;
		private static bool available;

		public static void SetDisplayListener(AdDisplayListener displayListener)
		{
			listener = displayListener;
		}

		public static void Fetch()
		{
			Engine.Print("Heyzap", "rewarded fetch");
			available = true;
			Report("available");
		}

		public static bool IsAvailable()
		{
			return available;
		}

		public static void Show()
		{
			Engine.Print("Heyzap", "rewarded show");
			if (!available) {
				Report("failed");
				return;
			}
			available = false;
			Report("show");
			Engine.NextFrame(() => {
				Report("audio_starting");
				Report("audio_finished");
				Report("incentivized_result_complete");
				Report("hide");
			});
		}

		private static void Report(string adState) { listener?.Invoke(adState, "default"); }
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

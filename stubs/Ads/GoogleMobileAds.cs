// Stand-in for the AdMob SDK (GoogleMobileAds.Api): a load fills at once and raises its loaded
// event; a show prints and raises opening then closed; a banner prints when it shows or hides. Not the SDK.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize ();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build () => new AdRequest ();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		bool loaded;

		public InterstitialAd (string adUnitId) { }

		public void LoadAd (AdRequest request)
		{
			loaded = true;
			OnAdLoaded?.Invoke (this, EventArgs.Empty);
		}
		public bool IsLoaded () => loaded;
		public void Show ()
		{
			loaded = false;
			Console.WriteLine ("Ad: AdMob interstitial");
			OnAdOpening?.Invoke (this, EventArgs.Empty);
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
		public void Destroy () => loaded = false;
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		bool shown;

		public BannerView (string adUnitId, AdSize size, AdPosition position) { }

		public void LoadAd (AdRequest request) => OnAdLoaded?.Invoke (this, EventArgs.Empty);
		public void Show ()
		{
			shown = true;
			Console.WriteLine ("Ad: AdMob banner shown");
		}
		/// <summary>Hiding a banner that is not on screen changes nothing.</summary>
		public void Hide ()
		{
			if (shown)
				Console.WriteLine ("Ad: AdMob banner hidden");
			shown = false;
		}
		public void Destroy () { }
	}
}

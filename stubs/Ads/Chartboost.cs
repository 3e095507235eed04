// Stand-in for the Chartboost ad network SDK (ChartboostSDK): a cache fills at once and raises
// its cached event; a show prints and raises displayed then closed. Not the SDK.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation (string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation ("Default");
		public override string ToString () => name;
	}

	public enum CBImpressionError { }

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didCacheInterstitial, didDisplayInterstitial, didCloseInterstitial;
		public static event Action<CBLocation> didCacheMoreApps, didDisplayMoreApps, didCloseMoreApps;
		public static event Action<CBLocation> didCacheRewardedVideo, didDisplayRewardedVideo, didCloseRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		static bool interstitial, moreApps, rewardedVideo;

		/// <summary>
		/// The location is ignored, so one flag per ad kind serves every location, whereas the SDK
		/// keeps a cache per location.
		/// </summary>
		public static bool hasInterstitial (CBLocation l) => interstitial;
		public static bool hasMoreApps (CBLocation l) => moreApps;
		public static bool hasRewardedVideo (CBLocation l) => rewardedVideo;

		public static void cacheInterstitial (CBLocation l)
		{
			interstitial = true;
			didCacheInterstitial?.Invoke (l);
		}
		public static void cacheMoreApps (CBLocation l)
		{
			moreApps = true;
			didCacheMoreApps?.Invoke (l);
		}
		public static void cacheRewardedVideo (CBLocation l)
		{
			rewardedVideo = true;
			didCacheRewardedVideo?.Invoke (l);
		}

		public static void showInterstitial (CBLocation l)
		{
			interstitial = false;
			Console.WriteLine ("Ad: Chartboost interstitial");
			didDisplayInterstitial?.Invoke (l);
			didCloseInterstitial?.Invoke (l);
		}
		public static void showMoreApps (CBLocation l)
		{
			moreApps = false;
			Console.WriteLine ("Ad: Chartboost more apps");
			didDisplayMoreApps?.Invoke (l);
			didCloseMoreApps?.Invoke (l);
		}
		public static void showRewardedVideo (CBLocation l)
		{
			rewardedVideo = false;
			Console.WriteLine ("Ad: Chartboost rewarded video");
			didDisplayRewardedVideo?.Invoke (l);
			// The reward is always 1 here, whereas the SDK passes the amount set for the ad.
			didCompleteRewardedVideo?.Invoke (l, 1);
			didCloseRewardedVideo?.Invoke (l);
		}
	}
}

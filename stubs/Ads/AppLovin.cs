// Stand-in for the AppLovin ad network SDK: loads fill at once; events go as strings with
// SendMessage("onAppLovinEventReceived", ev) to the listener object, as the SDK does. Not the SDK.
using System;
using UnityEngine;

public static class AppLovin
{
	static string listener;
	static bool interstitial, rewarded;

	public static void SetSdkKey (string key) { }
	public static void InitializeSdk () { }
	public static void SetUnityAdListener (string gameObjectName) => listener = gameObjectName;

	static void Send (string ev)
	{
		GameObject go = listener == null ? null : GameObject.Find (listener);
		if (go)
			go.SendMessage ("onAppLovinEventReceived", ev);
	}

	public static bool HasPreloadedInterstitial () => interstitial;
	public static bool IsIncentInterstitialReady () => rewarded;

	public static void PreloadInterstitial ()
	{
		interstitial = true;
		Send ("LOADEDINTER");
	}

	public static void LoadRewardedInterstitial ()
	{
		rewarded = true;
		Send ("LOADEDREWARDED");
	}

	public static void ShowInterstitial ()
	{
		interstitial = false;
		Console.WriteLine ("Ad: AppLovin interstitial");
		Send ("DISPLAYEDINTER");
		Send ("HIDDENINTER");
	}

	public static void ShowRewardedInterstitial ()
	{
		rewarded = false;
		Console.WriteLine ("Ad: AppLovin rewarded video");
		Send ("REWARDAPPROVEDINFO|1|Coins");
		Send ("HIDDENREWARDED");
	}
}

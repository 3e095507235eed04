// Stand-in for the rate-the-app plug-in (UniRate): opens the store page and prompts when the
// network is reachable. Written for this project from the game's calls; not the plug-in.
using System;
using UnityEngine;

public class UniRate
{
	public static UniRate Instance { get; } = new UniRate ();
	public string rateUrl = "market://details?id=com.example.simulator";

	public void OpenRatePage () => Application.OpenURL (rateUrl);

	public void PromptIfNetworkAvailable ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
			Console.WriteLine ("UniRate: rate prompt");
	}
}

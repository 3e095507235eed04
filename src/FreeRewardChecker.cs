using UnityEngine;

namespace RALSALIO
{
	public static class FreeRewardChecker
	{
		/// <summary>
		/// The free-mode reward is a rating, and the rate page needs the store, so the offer is
		/// made only while the network is reachable.
		/// </summary>
		public static bool GetCanShowRewardedDialog ()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
}

/*
 * Checks, one rule at a time, the game logic the play paths rest on: points and multipliers, level
 * unlocking and stars, timer and target events, upgrades, purchases, ad events, the leaderboard
 * total and screen quality. Private fields are reached by reflection to make states that play
 * cannot easily reach. These are an empty points table, a store not yet initialized and a board
 * with no scores. Static events are subscribed only inside try blocks and removed in finally, so a
 * failing assertion cannot leave a handler counting into later facts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using RALSALIO;
using RALSALIO.Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules those parts rest on, related cases together.</summary>
	public class RuleTests : GameTest
	{
		[Fact]
		public void PointsAreScaledByTheMultiplierRoundedUpAndZeroForAMissingType ()
		{
			Boot ();
			// A box is worth 15. At 1.5 times that is 22.5, which rounds up to 23.
			Assert.Equal (15, LevelController.getPoints (TerrainItemType.Box));
			MyPrefs.SetSelectedPointsMultiplyer (1.5f);
			Assert.Equal (23, LevelController.getPoints (TerrainItemType.Box));
			var points = (List<TerrainItemPoint>)typeof(LevelController).GetField ("PointsList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Levels);
			// Removing the Tire entry leaves no points for it, so getPoints gives 0 and logs an
			// error.
			points.RemoveAll (p => p.itemType == TerrainItemType.Tire);
			Assert.Equal (0, LevelController.getPoints (TerrainItemType.Tire));
			Assert.Contains ("Error: Points are not inserted for Tire", output.ToString ());
		}

		[Fact]
		public void FirstTwoLevelsAreAlwaysOpenAndStarsOnlyRise ()
		{
			Boot ();
			// Levels 0 and 1 count as cleared without being saved. Clearing 1 writes nothing under
			// its key, which still reads the default -1.
			Assert.True (Level.isLevelCleared (0) && Level.isLevelCleared (1));
			Assert.False (Level.isLevelCleared (2));
			Assert.Equal (2, Level.getClearedLevelsCount ());
			Level.setLevelCleared (1);
			Assert.Equal (-1, PlayerPrefs.GetInt ("LEVEL_NO1", -1));
			Level.setLevelCleared (2);
			Assert.Equal (3, Level.getClearedLevelsCount ());
			Level.setStarsAchieved (2, 2);
			// A lower star count does not replace the higher one already saved.
			Level.setStarsAchieved (2, 1);
			Assert.Equal (2, Level.getStarsAchieved (2));
		}

		[Fact]
		public void SavedExtraTimeAddsToTheStartAndTheTimerOverFiresOnce ()
		{
			MyPrefs.SetExtraTime (20);
			int timersOver = 0;
			System.Action<TimeController> count = t => timersOver++;
			TimeController.OnTimerOver += count;
			try {
				StartStory (0);
				TimeController timer = Object.FindObjectOfType<TimeController> ();
				// The saved 20 seconds is not added to totalTime. The display starts at 110 and
				// reads 109 after Okay's one second.
				Assert.Equal (90f, timer.totalTime);
				Assert.Equal ("Time: 109", Text ("Timer"));
				Engine.Run (140f);
				// Close refuses the extra-time offer, so the timer can run out. The counter shows
				// the event fires only once.
				Program.Find ("Close").GetComponent<UnityEngine.UI.Button> ().onClick.Invoke ();
				Engine.Run (30f);
				Assert.Equal (1, timersOver);
			} finally {
				TimeController.OnTimerOver -= count;
			}
		}

		[Fact]
		public void TargetsAndPointsCompleteOnceAndFreeModeEndsOnItsPoints ()
		{
			int targets = 0, points = 0;
			System.Action<TargetsController> countTargets = t => targets++;
			System.Action<ExperiencePointsController> countPoints = e => points++;
			TargetsController.OnTargetsCompleted += countTargets;
			ExperiencePointsController.OnExperiencePointsAchieved += countPoints;
			try {
				StartStory (0);
				// Eight seconds completes all three targets and the XP goal, each event firing
				// once.
				Stick (0, 1f, 8f);
				Assert.Equal ((1, 1), (targets, points));
				Assert.Equal ("3/3", Text ("Targets"));

				// The multiplier is saved, so it carries into the free game. Free mode has no
				// targets, so they count as achieved at once.
				MyPrefs.SetSelectedPointsMultiplyer (50f);
				Engine.Reset ();
				StartFree ();
				Assert.True (Object.FindObjectOfType<TargetsController> ().isTargetAchieved ());
				Stick (0, 1f, 1f);
				Assert.False (Shown ("Title"));
				// With 50 times the points, the free game ends on its XP goal within 1.6 s of
				// running. This is the second points event.
				Stick (0, 1f, 0.6f);
				Assert.Equal ("Game Over", Text ("Title"));
				Assert.Equal (2, points);
			} finally {
				TargetsController.OnTargetsCompleted -= countTargets;
				ExperiencePointsController.OnExperiencePointsAchieved -= countPoints;
			}
		}

		[Fact]
		public void ASlowWinWithFewPointsGetsOneStarAndStillUnlocksTheNextLevel ()
		{
			StartStory (1);
			// An XP goal this high cannot be met, and 61 seconds of waiting makes the win slow, so
			// only one star is given.
			Levels.CurrentLevel.experiencePoints = 100000;
			Engine.Run (61f);
			Stick (0, 1f, 5f);
			Assert.Equal ("Level Cleared!", Text ("Title"));
			Assert.Equal ("Stars: 1/3", Text ("Stars"));
			Assert.True (Level.isLevelCleared (2));
			// Starting from no saved XP, the game's points are the whole saved total.
			Assert.Equal (MyPrefs.GetTotalXpPoints ().ToString (), Text ("Points").Substring (4));
		}

		[Fact]
		public void UpgradesCostTheirPointsAndStopAtTheLastStep ()
		{
			MyPrefs.SetTotalXpPoints (9000);
			MyPrefs.SetIsMyGameAlreadyRated (true);
			Boot ();
			Tap ("Free");
			foreach (string upgrade in new [] { "BuyHealth", "BuyExtraTime", "BuyMultiplyer" }) {
				// Each upgrade has three steps, so the fourth tap is refused.
				for (int i = 0; i < 4; i++)
					Tap (upgrade);
				Assert.Equal ("This upgrade is already at its last step.", Text ("Description"));
				Tap ("Okay");
			}
			Assert.Equal (3, MyPrefs.GetHealthUpgrade ());
			Assert.Equal (60, MyPrefs.GetExtraTime ());
			// The last step was bought with exactly its cost.
			Assert.Equal (2.5f, MyPrefs.GetSelectedPointsMultiplyer ());
			Assert.Equal ("XP: 0", Text ("XP"));
			Tap ("Play");
			Engine.Run (1f);
			Tap ("Okay");
			// Three health steps give a starting health of 190.
			Assert.Equal (190f, Health.startingHealth);
		}

		[Fact]
		public void PurchasesFailUntilTheStoreIsReadyAndWhenItRefuses ()
		{
			var failures = new List<string> ();
			System.Action<PurchaseStatus, Dictionary<InventoryExtraKey, object>> record = (status, extras) => {
				Assert.Equal (PurchaseStatus.FAILED, status);
				failures.Add ((string)extras [InventoryExtraKey.EXTRA_ERROR_STRING]);
			};
			InventoryController.OnPurchase += record;
			try {
				// A null store controller makes every purchase and restore fail as uninitialized.
				typeof(InventoryController).GetField ("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
				InventoryController.PurchaseCharacter1 ();
				Singleton<InventoryController>.Instance.RestorePurchases ();
				Assert.All (failures, f => Assert.StartsWith ("Purchasing has not succeeded initializing yet", f));
				Assert.Equal (2, failures.Count);

				// After 0.1 s the store is ready. On iPhone, restore runs and finds nothing to
				// restore.
				Engine.Run (0.1f);
				Application.platform = RuntimePlatform.IPhonePlayer;
				Singleton<InventoryController>.Instance.RestorePurchases ();
				Assert.Equal ("No purchases available to restore.", failures [2]);
			} finally {
				InventoryController.OnPurchase -= record;
			}
		}

		[Fact]
		public void APaidRemoveAdsPurchaseRemovesAdsAndGivesItsPoints ()
		{
			Boot ();
			UnityPurchasing.PayNextPurchaseForTest = true;
			Tap ("NoAds");
			Tap ("Okay");
			Assert.Equal ("Ads removed succuessfuly", Text ("Description"));
			Assert.True (InventoryController.isRemoveAdsUnLocked ());
			// The remove-ads purchase also gives 20000 XP, hides MoreGames, and stops both
			// fullscreen and more-apps interstitials.
			Assert.Equal (20000, MyPrefs.GetTotalXpPoints ());
			Assert.False (Shown ("MoreGames"));
			Assert.False (Singleton<AdController>.Instance.ShowBestFullscreenAdWithProbability ());
			Chartboost.cacheMoreApps (CBLocation.Default);
			Singleton<AdController>.Instance.ShowChartboostMoreApps ();
			Assert.Equal (0, Count (" interstitial"));
		}

		[Fact]
		public void NetworkEventsReachOnAdActionWithTheirExtras ()
		{
			var actions = new List<(AdType, AdStatus, Dictionary<AdExtraKey, object>)> ();
			System.Action<AdType, AdStatus, Dictionary<AdExtraKey, object>> record = (t, s, e) => actions.Add ((t, s, e));
			Boot ();
			AdController.OnAdAction += record;
			try {
				GameObject services = GameObject.Find ("Services");
				// Five event strings give six actions, because a failed rewarded load is followed
				// by a LOADED.
				foreach (string ev in new [] { "DISPLAYEDINTER", "LOADINTERFAILED", "LOADEDREWARDED", "LOADREWARDEDFAILED", "HIDDENREWARDED" })
					services.SendMessage ("onAppLovinEventReceived", ev);
				Assert.Equal (new [] {
					(AdType.INTERSTITIAL, AdStatus.DISPLAYED), (AdType.INTERSTITIAL, AdStatus.LOADING_FAILED),
					(AdType.REWARDED_VIDEO, AdStatus.LOADED), (AdType.REWARDED_VIDEO, AdStatus.LOADING_FAILED),
					(AdType.REWARDED_VIDEO, AdStatus.LOADED), (AdType.REWARDED_VIDEO, AdStatus.CLOSED) }, actions.Select (a => (a.Item1, a.Item2)));

				actions.Clear ();
				Singleton<AdController>.Instance.ShowBestRewardedVideo ("first");
				// The approval string yields two COMPLETED actions. Both carry the custom data
				// passed to ShowBestRewardedVideo, and the second also carries the reward 10
				// parsed from the middle field.
				services.SendMessage ("onAppLovinEventReceived", "REWARDAPPROVEDINFO|10|Coins");
				var completed = actions.Where (a => a.Item2 == AdStatus.COMPLETED).ToList ();
				Assert.Equal (2, completed.Count);
				Assert.All (completed, a => Assert.Equal ("first", a.Item3 [AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA]));
				Assert.Equal (10.0, completed [1].Item3 [AdExtraKey.EXTRA_REWARD]);

				actions.Clear ();
				Chartboost.cacheMoreApps (CBLocation.Default);
				Singleton<AdController>.Instance.ShowChartboostMoreApps ();
				// Showing more apps gives DISPLAYED and CLOSED as the second and third actions,
				// followed later by an interstitial.
				Assert.Equal ((AdType.MORE_APPS, AdStatus.DISPLAYED), (actions [1].Item1, actions [1].Item2));
				Assert.Equal ((AdType.MORE_APPS, AdStatus.CLOSED), (actions [2].Item1, actions [2].Item2));
				Assert.Contains (actions.Skip (3), a => a.Item1 == AdType.INTERSTITIAL);
			} finally {
				AdController.OnAdAction -= record;
			}
		}

		[Fact]
		public void TheMenuBackgroundAdKeepsComingAfterAnAdCloses ()
		{
			Boot ();
			Engine.Run (300f);
			// One try every 40 s makes seven, and the coin shows only some of them.
			Assert.InRange (Count (" interstitial"), 2, 6);
		}

		[Fact]
		public void LeaderboardScoreIsARunningTotal ()
		{
			Boot ();
			Engine.Run (3f);
			long start = Singleton<LeaderBoardController>.Instance.currentUserScore.value;
			Singleton<LeaderBoardController>.Instance.ReportXpPointsScore (300);
			Singleton<LeaderBoardController>.Instance.ReportXpPointsScore (200);
			// Each report adds to the total: 300 + 200 = 500 over the starting score.
			Assert.Equal (start + 500, Singleton<LeaderBoardController>.Instance.currentUserScore.value);

			// A board the user has no entry on yet still answers the load.
			typeof (LeaderBoardController).GetField ("LbTotalXpID", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue (Singleton<LeaderBoardController>.Instance, "empty board");
			bool loaded = false;
			Singleton<LeaderBoardController>.Instance.LoadCurrentUserScore (() => loaded = true);
			Assert.True (loaded);
			Assert.Null (Singleton<LeaderBoardController>.Instance.currentUserScore);
		}

		[Fact]
		public void QualityScalesTheFirstSavedScreenSizeWithoutCompounding ()
		{
			Boot ();
			SettingsDialogue.SetVisualQuality (Visual_Quality.Medium);
			// Medium scales 1280x720 by 0.8 to 1024x576.
			Assert.Equal ((1024, 576), (Screen.width, Screen.height));
			SettingsDialogue.SetVisualQuality (Visual_Quality.Low);
			// Low scales the first saved 1280x720, not the current 1024x576, giving 576x324.
			Assert.Equal ((576, 324), (Screen.width, Screen.height));
			Assert.Equal (Visual_Quality.Low, SettingsDialogue.getSavedVisualQuality ());
			SettingsDialogue.SetVisualQuality (Visual_Quality.UltraLow);
			// UltraLow restores the full 1280x720 and is saved as High.
			Assert.Equal ((1280, 720), (Screen.width, Screen.height));
			Assert.Equal (Visual_Quality.High, SettingsDialogue.getSavedVisualQuality ());
		}
	}
}

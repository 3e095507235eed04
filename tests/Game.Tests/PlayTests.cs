/*
 * Drives the game through its screens as a player would, covering the menus, settings, characters,
 * story pages, free mode, movement, attacks, combat, timers, ads and notifications. Each fact
 * starts from the clean state that GameTest's constructor builds. It then taps buttons by name,
 * moves the joystick and advances engine time, and checks the texts shown, the saved prefs and the
 * lines printed to the captured console. The scores, prices and times in the assertions are the
 * values the game produces along these paths. AssertPointsAreSaved ties a finished game to both
 * the saved XP total and the leaderboard.
 */
using System.IO;
using System.Linq;
using RALSALIO;
using RALSALIO.Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Each part of the game, played as a player plays it.</summary>
	public class PlayTests : GameTest
	{
		/// <summary>A seed whose first coin shows the ad.</summary>
		const int AdSeed = 1;

		/// <summary>
		/// Assumes the object is on screen; a missing name throws here instead of failing an
		/// assertion.
		/// </summary>
		static T Find<T> (string name) => Program.Find (name).GetComponent<T> ();

		/// <summary>The game over's points went to the saved total and onto the leaderboard.</summary>
		static void AssertPointsAreSaved (long board)
		{
			// The Points text reads like "XP: 95", so dropping the first four characters leaves
			// the number.
			int points = int.Parse (Text ("Points").Substring (4));
			Assert.True (points > 0);
			Assert.Equal (points, MyPrefs.GetTotalXpPoints ());
			// The leaderboard keeps a running total, so it must equal the score read before play
			// plus this game's points.
			Assert.Equal (board + points, Singleton<LeaderBoardController>.Instance.currentUserScore.value);
		}

		[Fact]
		public void MainMenuOpensWithSavedXpMusicAndWorldRank ()
		{
			MyPrefs.SetTotalXpPoints (1234);
			Boot ();
			Assert.Equal ("1234", Text ("XpPoints"));
			Assert.Contains ("Sound: MenuMusic", output.ToString ());
			// The world rank appears only after some engine time. With only the local user on the
			// board, the rank is 1.
			Engine.Run (3f);
			Assert.Equal ("World Rank: <color=#00A2EDFF>1</color>", Text ("WorldRank"));
		}

		[Fact]
		public void SettingsAreKeptAfterRestart ()
		{
			// A real file, opened again after Engine.Reset, is what makes the settings outlive the
			// restart.
			string file = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
			PlayerPrefs.UseFile (file);
			Boot ();
			Tap ("Settings");
			Find<Toggle> ("Low").isOn = true;
			Find<Toggle> ("Sound").isOn = false;
			Find<Toggle> ("Music").isOn = false;
			Find<Slider> ("Volume").value = 0.3f;
			Tap ("Close");

			Engine.Reset ();
			PlayerPrefs.UseFile (file);
			// Later checks look only at output printed after this point, so the first run's menu
			// music cannot satisfy them.
			int restart = output.ToString ().Length;
			Boot ();
			File.Delete (file);
			// Low quality scales the 1280x720 resolution set in GameTest's constructor to 576
			// wide.
			Assert.Equal (576, Screen.width);
			Assert.DoesNotContain ("Sound: MenuMusic", output.ToString ().Substring (restart));
			Tap ("Settings");
			Assert.True (Find<Toggle> ("Low").isOn);
			Assert.False (Find<Toggle> ("High").isOn);
			Assert.False (Find<Toggle> ("Sound").isOn);
			Assert.False (Find<Toggle> ("Music").isOn);
			Assert.Equal (0.3f, Find<Slider> ("Volume").value, 3);
		}

		[Fact]
		public void CharactersPageSelectAndBuyTheLockedOneOnlyWhenPaid ()
		{
			MyPrefs.SetSelectedCharacter (2);
			Boot ();
			Tap ("Characters");
			Assert.False (Shown ("Prev"));
			Tap ("Next");
			Assert.Equal ("Unlock Dinosaur ", Text ("SelectTitle"));
			Assert.Equal ("$0.99", Text ("PriceText"));
			Tap ("Select");
			Assert.Equal ("There is a problem with the payment. Please try later", Text ("Description"));
			Tap ("Okay");
			// With this flag set, the next Select is answered as paid; the tap before it fails at
			// payment.
			UnityPurchasing.PayNextPurchaseForTest = true;
			Tap ("Select");
			Assert.Equal ("Congratulations! Dinosaur is unlocked.", Text ("Description"));
			Assert.Equal ("Selected ", Text ("SelectTitle"));
			Assert.Equal (1, MyPrefs.GetSelectedCharacter ());
			Tap ("Okay");
			Tap ("Prev");
			Assert.Equal ("Select Dinosaur ", Text ("SelectTitle"));
			Tap ("Select");
			Assert.Equal ("Selected ", Text ("SelectTitle"));
			Assert.Equal (0, MyPrefs.GetSelectedCharacter ());
			Tap ("Next");
			Assert.Equal ("Select Dinosaur ", Text ("SelectTitle"));
			Assert.False (Shown ("PriceText"));
			Tap ("Close");
			Engine.Run (1f);
			Assert.False (Shown ("SelectTitle"));
			Assert.True (Shown ("Story"));
		}

		[Fact]
		public void StoryPagesRefusesLockedLevelAndStartsAnOpenOne ()
		{
			Boot ();
			Tap ("Story");
			// Four Next taps reach the fifth page, the last one, which is why Next is hidden
			// there.
			for (int i = 0; i < 4; i++)
				Tap ("Next");
			Assert.Equal ("Level 5", Text ("LevelNumber"));
			Assert.Equal ("Locked", Text ("Stars"));
			Assert.False (Shown ("Next"));
			Tap ("Play");
			Assert.StartsWith ("This level is locked", Text ("Description"));
			Tap ("Okay");
			// Three Prev taps return to the second level, which is open from the start and, as
			// FinishingTargets shows, asks for two cars.
			for (int i = 0; i < 3; i++)
				Tap ("Prev");
			Assert.Equal ("Stars: 0/3", Text ("Stars"));
			Tap ("Play");
			Engine.Run (1f);
			Assert.Equal ("Destroy <color=#00A2EDFF>2 Cars</color>!", Text ("Target"));
			Assert.Equal ("Time: 90", Text ("Timer"));
			Tap ("Okay");
			Engine.Run (2f);
			// Two seconds after Okay, the 90-second timer shows 88.
			Assert.Equal ("Time: 88", Text ("Timer"));
			Assert.Equal ("0/2", Text ("Targets"));
		}

		[Fact]
		public void FreeModeUnlocksByRatingThenUpgradesAndPlays ()
		{
			// 1500 XP is enough for one speed step, which leaves 500. That is too little for a
			// health step.
			MyPrefs.SetTotalXpPoints (1500);
			Boot ();
			Tap ("Free");
			Assert.StartsWith ("Rate us", Text ("Description"));
			Tap ("Okay");
			Assert.Contains ("OpenURL: market://details", output.ToString ());
			// The rating is credited between 3.5 and 4.5 seconds after Okay opens the store page.
			Engine.Run (3.5f);
			Assert.False (MyPrefs.IsMyGameAlreadyRated ());
			Engine.Run (1f);
			Assert.True (MyPrefs.IsMyGameAlreadyRated ());
			Assert.StartsWith ("Congratulations! Free mode unlocked.", Text ("Description"));
			Tap ("Okay");

			Tap ("Free");
			Assert.Equal ("XP: 1500", Text ("XP"));
			Tap ("BuySpeed");
			Assert.Equal ("Speed: 1/3", Text ("Speed"));
			Assert.Equal ("XP: 500", Text ("XP"));
			Tap ("BuyHealth");
			Assert.StartsWith ("You need", Text ("Description"));
			Assert.Equal (0, MyPrefs.GetHealthUpgrade ());
			Tap ("Okay");
			Tap ("Play");
			Engine.Run (1f);
			Assert.Equal (ModeType.FreeMode, Levels.CurrentMode);
			Assert.StartsWith ("Achieve <color=#00A2EDFF>3000 Experience</color> Points!", Text ("Description"));
			Tap ("Okay");
			Assert.Equal ("Time: 1499", Text ("Timer"));
			Assert.False (Shown ("Targets"));
			// 3.53 is about 1.2 times the 2.94 that HudShows measures for the same one-second run
			// without an upgrade.
			Stick (0, 1f, 1f);
			// A second's run takes the player 2.94 without the speed step.
			Assert.Equal (3.53f, Player.transform.position.z, 2);
		}

		[Fact]
		public void StickWalksRunsAndTurnsThePlayer ()
		{
			StartFree ();
			Joystick joystick = Object.FindObjectOfType<Joystick> ();
			// A stick pushed 0.2 up walks, a full push runs, and a push mostly to the right turns
			// the player to a yaw between 250 and 270 degrees.
			joystick.Hold (new Vector2 (0, 0.2f));
			Engine.Run (1f);
			Assert.Equal ("walk", Clip (Player.gameObject));
			float walked = Player.transform.position.z;
			Assert.InRange (walked, 0.4f, 0.8f);
			joystick.Hold (new Vector2 (0, 1f));
			Engine.Run (1f);
			Assert.Equal ("run", Clip (Player.gameObject));
			Assert.InRange (Player.transform.position.z - walked, 2.5f, 3.5f);
			joystick.Hold (new Vector2 (1f, 0.2f));
			Engine.Run (1f);
			Assert.InRange (Player.transform.eulerAngles.y, 250f, 270f);
			// Releasing the stick returns to the idle clip within 0.1 s.
			joystick.Release ();
			Engine.Run (0.1f);
			Assert.Equal ("idle", Clip (Player.gameObject));
		}

		[Fact]
		public void WalkingIntoItemsScoresPlaysTheirSoundAndCountsTargets ()
		{
			StartStory (0);
			// A 1.8-second run from the level's start meets two items that play WaterHit and one
			// that plays BoxHit. They give 95 XP together, and two of the three targets are
			// counted.
			Stick (0, 1f, 1.8f);
			Assert.Equal ("XP: 95", Text ("Points"));
			Assert.Equal (2, Count ("Sound: WaterHit"));
			Assert.Equal (1, Count ("Sound: BoxHit"));
			Assert.Equal ("2/3", Text ("Targets"));
		}

		[Fact]
		public void AttackEatsAPersonAndASoldierInRange ()
		{
			StartFree ();
			int people = Object.FindObjectsOfType<Person> ().Length;
			// Nobody is in reach at the start, so the first attack eats no one.
			Tap ("AttackButton");
			Assert.Equal (people, Object.FindObjectsOfType<Person> ().Length);
			Stick (0, 1f, 1.2f);
			// Taking damage first shows that eating heals, and that the healing stops at the
			// maximum.
			Health.TakeDamage (5f);
			Tap ("AttackButton");
			Assert.True (Object.FindObjectsOfType<Person> ().Length < people);
			// Eating heals, up to the maximum.
			Assert.Equal (Health.startingHealth, Health.currentHealth);
			Assert.Contains ("Sound: Scream", output.ToString ());

			int soldiers = Object.FindObjectsOfType<Enemy> ().Length;
			// Six seconds of running brings the player among the soldiers.
			Stick (0, 1f, 6f);
			Object.FindObjectOfType<Joystick> ().Release ();
			// Invoked directly, not through Tap, so the attack clip can be checked 0.1 s later,
			// before Tap's one second of engine time has passed.
			Program.Find ("AttackButton").GetComponent<Button> ().onClick.Invoke ();
			Engine.Run (0.1f);
			Assert.Equal ("attack", Clip (Player.gameObject));
			Engine.Run (1f);
			Assert.True (Object.FindObjectsOfType<Enemy> ().Length < soldiers);
		}

		[Fact]
		public void SoldiersWoundThePlayerUntilItDiesAndGameOverShowsLater ()
		{
			StartFree ();
			// The score before play, which AssertPointsAreSaved adds to this game's points.
			long board = Singleton<LeaderBoardController>.Instance.currentUserScore.value;
			Stick (0, 1f, 7f);
			int hits = 0;
			// 50 frames of 0.02 s make one second. A frame counts as a hit when health fell during
			// it.
			for (int frame = 0; frame < 50; frame++) {
				float health = Health.currentHealth;
				Engine.Run (0.02f);
				hits += Health.currentHealth < health ? 1 : 0;
			}
			// Each soldier in reach fires once a second.
			Assert.InRange (hits, 1, Object.FindObjectsOfType<Enemy> ().Length);
			while (Health.currentHealth > 0)
				Engine.Run (0.02f);
			Assert.Equal ("die", Clip (Player.gameObject));
			// Game Over appears between 3.9 and 4.1 seconds after death.
			Engine.Run (3.9f);
			Assert.False (Shown ("Title"));
			Engine.Run (0.2f);
			Assert.Equal ("Game Over", Text ("Title"));
			Assert.Equal (0f, Find<Image> ("Health").fillAmount);
			AssertPointsAreSaved (board);
		}

		[Fact]
		public void TimerOffersExtraTimeUnderTenSecondsAndRunsOut ()
		{
			// The extra-time offer waits until the timer is under ten seconds: nothing is shown
			// after the 104 s, and the offer is up when the timer reads 9.
			StartStory (0);
			long board = Singleton<LeaderBoardController>.Instance.currentUserScore.value;
			Stick (0, 1f, 1f);
			Engine.Run (104f);
			Assert.False (Shown ("Description"));
			Engine.Run (3f);
			Assert.Equal ("Time: 9", Text ("Timer"));
			Assert.Contains ("EXTRA Time", Text ("Description"));
			// Accepting logs "yes" and adds 20 seconds, from 9 to 29.
			Tap ("Okay");
			Assert.Contains ("Log: Event: reward_video_for_extra_time yes", output.ToString ());
			Assert.Equal ("Time: 29", Text ("Timer"));

			Engine.Run (27f);
			Assert.Contains ("EXTRA Time", Text ("Description"));
			// Refusing the second offer logs "no", and the timer then runs out to a failed level
			// with no stars.
			Tap ("Close");
			Assert.Contains ("Log: Event: reward_video_for_extra_time no", output.ToString ());
			Engine.Run (13f);
			Assert.Equal ("Level Failed", Text ("Title"));
			Assert.Equal ("Time: 0", Text ("Timer"));
			Assert.Equal ("Stars: 0/3", Text ("Stars"));
			Assert.Equal (0, Level.getStarsAchieved (0));
			AssertPointsAreSaved (board);
		}

		[Fact]
		public void FinishingTargetsEndsTheLevelWithStarsAndGameOverButtonsLoadScenes ()
		{
			// The second level (index 1) is cleared in five seconds with three stars, and the
			// third level is unlocked.
			StartStory (1);
			Stick (0, 1f, 5f);
			Assert.Equal ("Level Cleared!", Text ("Title"));
			Assert.Equal ("Stars: 3/3", Text ("Stars"));
			Assert.Equal (3, Level.getStarsAchieved (1));
			Assert.True (Level.isLevelCleared (2));
			// Restart reloads the same level, two cars again.
			Tap ("Restart");
			Engine.Run (1f);
			Assert.Equal ("Destroy <color=#00A2EDFF>2 Cars</color>!", Text ("Target"));
			Tap ("Okay");
			Stick (0, 1f, 5f);
			// NextLevel three times walks through levels 2, 3 and 4. The last of these is the
			// fifth page, so no NextLevel button is shown.
			Tap ("NextLevel");
			Engine.Run (1f);
			Assert.Equal ("Destroy <color=#00A2EDFF>3 Gas Cans</color>!", Text ("Target"));
			Tap ("Okay");
			Stick (0, 1f, 6.5f);
			Tap ("NextLevel");
			Engine.Run (1f);
			Tap ("Okay");
			Stick (0, 1f, 6f);
			Tap ("NextLevel");
			Engine.Run (1f);
			Tap ("Okay");
			Stick (0, 1f, 7f);
			Assert.Equal ("Level Cleared!", Text ("Title"));
			Assert.False (Shown ("NextLevel"));
			Tap ("MainMenu");
			Engine.Run (1f);
			Assert.True (Shown ("Story"));
		}

		[Fact]
		public void HudShowsTheObjectiveTheRadarToTheNextTargetAndSwitchesTheCamera ()
		{
			StartStory (0);
			// While the objective dialogue is open, the joystick and radar are hidden.
			Tap ("ObjectivesButton");
			Assert.False (Shown ("Joystick"));
			Assert.False (Shown ("Radar"));
			Assert.Equal ("Destroy <color=#00A2EDFF>3 Hydrants</color>!", Text ("Target"));
			Tap ("Okay");
			Assert.True (Shown ("Joystick"));
			Stick (0, 1f, 1f);
			Assert.Equal (2.94f, Player.transform.position.z, 2);
			// After the 2.94 run, the radar puts the next hydrant about 3 m away.
			Assert.Equal ("3 m", Text ("Distance"));

			Transform camera = GameObject.FindGameObjectWithTag ("MainCamera").transform;
			Assert.Equal (-8f, camera.position.z - Player.transform.position.z, 0);
			// The camera button switches the camera between 8 and 16 units behind the player.
			Tap ("CameraButton");
			Assert.Equal (-16f, camera.position.z - Player.transform.position.z, 0);
			Tap ("CameraButton");
			Assert.Equal (-8f, camera.position.z - Player.transform.position.z, 0);
		}

		[Fact]
		public void AdsStartOnTheFourthLaunchBannerAfterFiveLevelsAndInGameAfterTheFirstTwo ()
		{
			// The launch count must carry across Engine.Reset, since only the fourth launch shows
			// an interstitial.
			for (int launch = 1; launch <= 4; launch++) {
				Engine.Reset ();
				Boot ();
				Engine.Run (4f);
				Assert.Equal (launch == 4 ? 1 : 0, Count (" interstitial"));
			}
			// Levels 0 and 1 are always open, so clearing 2 and 3 makes four cleared levels and no
			// banner. Clearing 4 makes five, and the banner appears.
			Level.setStarsAchieved (0, 2);
			Level.setLevelCleared (2);
			Level.setLevelCleared (3);
			Engine.Reset ();
			Boot ();
			Assert.Equal (0, Count ("Ad: AdMob banner"));
			Level.setLevelCleared (4);
			Engine.Reset ();
			Boot ();
			Assert.Equal (1, Count ("Ad: AdMob banner shown"));
			// Opening the characters page hides the banner.
			Tap ("Characters");
			Assert.Equal (1, Count ("Ad: AdMob banner hidden"));

			// Each run reseeds with AdSeed before the 55 s, so the same coin decides every time.
			// Only level 2, the third, shows an in-game ad.
			for (int level = 0; level <= 2; level++) {
				Engine.Reset ();
				StartStory (level);
				Engine.Run (1f);
				int ads = Count (" interstitial");
				UnityEngine.Random.InitState (AdSeed);
				Engine.Run (55f);
				Assert.Equal (level == 2, Count (" interstitial") > ads);
			}
			Engine.Reset ();
			StartFree ();
			Engine.Run (1f);
			int before = Count (" interstitial");
			// No ad comes while the objective dialogue is open; after Okay one does.
			Tap ("ObjectivesButton");
			UnityEngine.Random.InitState (AdSeed);
			Engine.Run (55f);
			Assert.Equal (before, Count (" interstitial"));
			Tap ("Okay");
			UnityEngine.Random.InitState (AdSeed);
			Engine.Run (55f);
			Assert.True (Count (" interstitial") > before);

			// The pause dialogue's ad closes with the game still paused.
			UnityEngine.Random.InitState (AdSeed);
			// The interstitial counted at pausing is the pause dialogue's ad. In the next 55 s
			// neither the ad count nor the timer moves.
			Tap ("SettingsButton");
			int paused = Count (" interstitial");
			string time = Text ("Timer");
			Engine.Run (55f);
			Assert.Equal ((paused, time), (Count (" interstitial"), Text ("Timer")));
			Tap ("Resume");
			Assert.True (Shown ("Joystick"));
		}

		[Fact]
		public void PauseResumesShowsObjectivesSettingsRestartsAndGoesToMenu ()
		{
			StartStory (0);
			// Each pause option returns to play, shown by the joystick coming back.
			Tap ("SettingsButton");
			Assert.True (Shown ("Resume"));
			Tap ("Resume");
			Assert.True (Shown ("Joystick"));
			Tap ("SettingsButton");
			Tap ("Objectives");
			Assert.Equal ("Destroy <color=#00A2EDFF>3 Hydrants</color>!", Text ("Target"));
			Tap ("Okay");
			Assert.True (Shown ("Joystick"));
			Tap ("SettingsButton");
			Tap ("Settings");
			Assert.True (Shown ("Volume"));
			Tap ("Close");
			Assert.True (Shown ("Joystick"));
			Stick (0, 1f, 1f);
			Tap ("SettingsButton");
			Tap ("Restart");
			Engine.Run (1f);
			Assert.Equal ("Time: 90", Text ("Timer"));
			Tap ("Okay");
			// Restart puts the player back at z = 0.
			Assert.Equal (0f, Player.transform.position.z);
			Tap ("SettingsButton");
			Tap ("MainMenu");
			Engine.Run (1f);
			Assert.True (Shown ("Story"));
		}

		[Fact]
		public void MenuButtonsAnswer ()
		{
			Boot ();
			// The stub Social prints the leaderboard, and the local user is first on it.
			Tap ("LeaderBoard");
			Assert.Contains ("Leaderboard total_xp: 1. local", output.ToString ());
			Tap ("Feedback");
			Assert.Equal (1, Count ("UniRate: rate prompt"));
			Tap ("MoreGames");
			Assert.Contains ("OpenURL: https://play.google.com/store/apps/details?id=com.example.simulator", output.ToString ());
			// Closing the Night Mode message with Okay brings a second rate prompt.
			Tap ("NightMode");
			Assert.StartsWith ("Night Mode is Coming Soon.", Text ("Description"));
			Tap ("Okay");
			Assert.Equal (2, Count ("UniRate: rate prompt"));
			// Okay confirms the purchase. Without the pay flag, the payment fails and ads stay on.
			Tap ("NoAds");
			Tap ("Okay");
			Assert.Equal ("There is a problem with the payment. Please try later", Text ("Description"));
			Assert.False (InventoryController.isRemoveAdsUnLocked ());
			Tap ("Okay");
			// The platform is Linux, set in GameTest's constructor, where restoring is refused.
			Tap ("Restore");
			Tap ("Okay");
			Assert.Equal ("Restore purchasing is not supported on this platform.", Text ("Description"));
		}

		[Fact]
		public void NotificationsAreScheduledAtStartAndAgainWithoutDuplicates ()
		{
			Boot ();
			Assert.Equal (new [] { 1, 2, 3, 4, 5 }, LocalNotification.pending.Select (n => n.id));
			// The first notification is due 86400 s, one day, later.
			Assert.Equal (86400, LocalNotification.pending [0].delaySeconds);
			Engine.Reset ();
			Boot ();
			// The second boot cancels the five pending notifications and schedules them again, so
			// five remain, not ten.
			Assert.Equal (new [] { 1, 2, 3, 4, 5 }, LocalNotification.pending.Select (n => n.id));
			Assert.Equal (5, Count ("Notification: cancelled"));
		}
	}
}

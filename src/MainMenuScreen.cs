/*
 * Runs the main menu: on Start it applies the saved visual quality, starts the menu music, may
 * show a banner, reflects a remove-ads purchase and animates the XP total and world rank. Each
 * navigation button slides this menu out through CloseSelf and creates the target screen, passing
 * a callback that builds a new main menu sliding back in, so a menu is destroyed on leaving rather
 * than reused. Purchase results arrive through the static InventoryController.OnPurchase event,
 * which is subscribed only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

namespace RALSALIO{
	public class MainMenuScreen : MonoBehaviour {
		[SerializeField] private string moreAppsLink="https://play.google.com/store/apps/details?id=com.example.simulator";
		[SerializeField] private Text worldRankText;
		[SerializeField] private Text xpPointsText;
		/// <summary>
		/// Once ads are removed, CheckIfAdsAreRemoved swaps this image to moreAppsSprite, so the
		/// no-ads button becomes a more-apps button (see OnClickNoAds).
		/// </summary>
		[SerializeField] private Image removeAdsImage;
		[SerializeField] private Sprite moreAppsSprite;
		[SerializeField] private GameObject moreGamesButton;
		[SerializeField] private GameObject restoreButton;

		void Start()
		{
			SettingsDialogue.SetVisualQuality (SettingsDialogue.getSavedVisualQuality());
			Singleton<SoundController>.Instance.PlayBackgroundMusic(Singleton<SoundController>.Instance.clips.MenuBackhroundClip);
			// The banner appears only once more than one star is earned on level 0 or level 1; for
			// example, 1 and 1 shows none, while 2 and 0 shows it.
			if (Level.getStarsAchieved (0) > 1 || Level.getStarsAchieved (1) > 1) {
				AdController.SharedInstance ().ShowAdmobBanner ();
			}
			CheckIfAdsAreRemoved ();
			UpdateXpText ();
			CheckRank ();
		}
		/// <summary>
		/// Re-schedules itself every 3 seconds until the user is authenticated and a positive rank
		/// is cached. It stops re-scheduling after the rank is shown.
		/// </summary>
		void CheckRank()
		{
			if(LeaderBoardController.IsUserAuthenticated())
			{
		        IScore score= Singleton<LeaderBoardController>.Instance.currentUserScore;
				if(score!=null && score.rank>0)
				{
					updateRank(score.rank);
				}
				else
				{
					// A null callback means nothing is notified on load; the next poll picks up
					// the result from currentUserScore.
					Singleton<LeaderBoardController>.Instance.LoadCurrentUserScore (null);	
					Invoke("CheckRank",3f);
				}
			}
			else
			{
				Invoke("CheckRank",3f);
			}
		}
		void UpdateXpText ()
		{
			// With zero XP the scene's text is left as is; otherwise DOText types the number over
			// 0.5 s with scrambled numerals.
			if (MyPrefs.GetTotalXpPoints () > 0) {
				xpPointsText.DOText (string.Empty+MyPrefs.GetTotalXpPoints (), 0.5f, false, ScrambleMode.Numerals);
			}
		}
		public void OnClickWorldRank(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			// Quotes whatever the rank Text shows at that moment, which is the scene's placeholder
			// if no rank has loaded yet.
			Dialogue.InstantiateInfoDialogue ().SetDescription (rt.GetComponent<Text>().text+". Play more to improve your world rank.").SetOnClickOkay (() => {
				LeaderBoardController.ShowLeaderboardUI();
			});
		}
		public void OnClickXpPoints(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			Dialogue.InstantiateInfoDialogue ().SetDescription ("Use these points to upgrade your character.").SetOkayButtonActive(true);
		}
		void updateRank(int rank)
		{
			if (rank > 0) {
				// Clearing first makes DOText type the whole string from empty after a 0.5 s
				// delay; rich text is enabled, so the color tags are not typed out as characters.
				worldRankText.text = string.Empty;
				string str = "World Rank: <color=#00A2EDFF>" + rank + "</color>";
				worldRankText.DOText (str, 0.25f, true, ScrambleMode.Numerals).SetDelay (0.5f);
			}
		}

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable matters because every navigation spawns
		/// a new menu, and the static event would otherwise keep calling handlers of destroyed
		/// menus.
		/// </summary>
		void OnEnable()
		{
			InventoryController.OnPurchase += InventoryController_OnPurchase;
		}

		void OnDisable()
		{
			InventoryController.OnPurchase -= InventoryController_OnPurchase;
		}
		void CheckIfAdsAreRemoved()
		{
			if (InventoryController.isRemoveAdsUnLocked ()) {
				removeAdsImage.sprite = moreAppsSprite;
				moreGamesButton.SetActive(false);
			}
		}
		/// <summary>
		/// A failure shows the error text and a restore shows a generic success. A remove-ads
		/// purchase hides the banner, updates the button and adds 20000 to the stored XP, so 1500
		/// becomes 21500. Other product ids are ignored.
		/// </summary>
		void InventoryController_OnPurchase (PurchaseStatus status, System.Collections.Generic.Dictionary<InventoryExtraKey, object> extras)
		{
			if (status == PurchaseStatus.FAILED) {
				Dialogue.InstantiateInfoDialogue ().SetDescription (extras [InventoryExtraKey.EXTRA_ERROR_STRING] as string);
			} else {
				// The Dictionary indexer throws KeyNotFoundException if EXTRA_PURCHASE_TYPE, or
				// EXTRA_PURCHASE_ID on this path, is absent from extras.
				PurchaseType type=(PurchaseType)extras [InventoryExtraKey.EXTRA_PURCHASE_TYPE];
				if (type == PurchaseType.RESTORE) {
					Dialogue.InstantiateInfoDialogue ().SetDescription ("Restore purchases successful");
				} else {
					string id = extras [InventoryExtraKey.EXTRA_PURCHASE_ID] as string;
					if (id == InventoryController.UNLOCK_REMOVE_ADS_ID) {
						Dialogue.InstantiateInfoDialogue ().SetDescription ("Ads removed succuessfuly");
						AdController.SharedInstance ().HideAdmobBanner ();
						CheckIfAdsAreRemoved ();
						MyPrefs.SetTotalXpPoints (MyPrefs.GetTotalXpPoints() + 20000);
					}
				}
			}
		}
		public void OnClickSettingsButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			// Removing the Button stops a second tap from starting another transition while this
			// menu slides away to be destroyed.
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			CloseSelf (PositionType.Down);
			SettingsDialogue dialogueScreen=SceneController.InstantiateSettingsDialogue();
			dialogueScreen.Show (() => {
				SceneController.InstantiateMainMenuScreen().Show(PositionType.Down);
			}, PositionType.Up);
		}
			
		public void OnClickFreeButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			// While the game is unrated and the reward check allows it, free mode is offered for a
			// rating; OK opens the rating page and unlocks 5 s later through unlockFreeLevel,
			// whatever happens on that page. Otherwise the upgrade screen opens in free mode.
			if (!MyPrefs.IsMyGameAlreadyRated () && FreeRewardChecker.GetCanShowRewardedDialog()) {
				string str = "Rate us <color=#00A2EDFF>5 STARS</color> and unlock free mode for <color=#00A2EDFF>FREE</color>";
				Dialogue.InstantiateInfoDialogue ().SetDescription (str).SetCloseButtonActive (true).SetOkayButtonActive (true).SetOnClickOkay (() => {
					UniRate.Instance.OpenRatePage ();
					Invoke ("unlockFreeLevel", 5);
				});
			} else {
				Destroy (rt.GetComponent<Button>());
				rt.DOShakeScale (0.5f, 0.1f, 10, 90);
				CloseSelf (PositionType.Down);
				// PauseDialogue.OnClickObjectives later reads CurrentMode to choose between the
				// objective screen and the free-roam text.
				Singleton<LevelController>.Instance.CurrentMode = ModeType.FreeMode;
				UpgradeDialog storeScreen = SceneController.InstantiateUpgradeScreen ();
				storeScreen.Show (() => {
					SceneController.InstantiateMainMenuScreen ().Show (PositionType.Left);
				}, PositionType.Right);
			}
		}
		void unlockFreeLevel()
		{
			MyPrefs.SetIsMyGameAlreadyRated (true);
			Dialogue.InstantiateInfoDialogue ().SetDescription ("Congratulations! Free mode unlocked. Now you can play free mode.").SetOkayButtonActive (true);
		}
		public void OnClickStoryButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();	
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			CloseSelf (PositionType.Left);
			LevelSelectionDialogue selectionScreen = SceneController.InstantiateLevelSelectionDialogue ();
			selectionScreen.Show (() => {
				SceneController.InstantiateMainMenuScreen().Show(PositionType.Left);
			}, PositionType.Right);
		}
		public void OnClickFeedbackButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			UniRate.Instance.PromptIfNetworkAvailable ();
			CustomEventsController.LogButtonClickedEvent ("button_feed_back");
		}
		public void OnClickMoreGamesButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			Application.OpenURL (moreAppsLink);
			CustomEventsController.LogButtonClickedEvent ("button_more_apps");
		}
		public void OnClickNightModeButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			Dialogue.InstantiateInfoDialogue ().SetDescription ("Night Mode is Coming Soon.\nIf you liked the game please let us know how can we improve it.")
				.SetOkayButtonActive(true).SetCloseButtonActive(true).SetOnClickOkay(()=>{
				UniRate.Instance.PromptIfNetworkAvailable ();	
			});
		}
		public void OnClickCharactersButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();	
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			CloseSelf (PositionType.Left);
			CharacterSelectionScreen selectionScreen = SceneController.InstantiateCharacterSelectionDialogue ();
			selectionScreen.Show (() => {
				SceneController.InstantiateMainMenuScreen().Show(PositionType.Left);
			}, PositionType.Right);
		}
		public void OnClickShowLeaderBoard(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			if (LeaderBoardController.IsUserAuthenticated ()) {
				LeaderBoardController.ShowLeaderboardUI ();
			}
		}
		/// <summary>
		/// After remove-ads is bought, this forwards to OnClickMoreGamesButton, which plays its own
		/// sound and shake. Before that, it offers the purchase, whose result returns through
		/// InventoryController_OnPurchase.
		/// </summary>
		public void OnClickNoAds(RectTransform rt)
		{
			if (InventoryController.isRemoveAdsUnLocked ()) {
				OnClickMoreGamesButton (rt);
			} else {
				SoundController.PlayButtonSound ();
				rt.DOShakeScale (0.5f, 0.1f, 10, 90);
				Dialogue.InstantiateInfoDialogue ().SetDescription ("Enjoy Ad FREE Game for $1.99 ?").SetCloseButtonActive (true).SetOnClickOkay (() => {
					InventoryController.PurchaseRemoveAds ();
				});
				CustomEventsController.LogButtonClickedEvent ("button_no_ads");
			}
		}
		public void OnClickRestore(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			Dialogue.InstantiateInfoDialogue ().SetDescription ("Would you like to restore purchases?").SetCloseButtonActive (true).SetOnClickOkay (() => {
				Singleton<InventoryController>.Instance.RestorePurchases ();
			});
			CustomEventsController.LogButtonClickedEvent ("button_restore");
		}
		/// <summary>
		/// Moves to the off-screen point for the given side over 0.5 s, then destroys the object 1
		/// s after the move completes; the caller has already created the next screen.
		/// </summary>
		void CloseSelf(PositionType to)
		{
			transform.DOMove (SceneController.GetPosition (to), 0.5f).SetEase (Ease.Linear).OnComplete (()=>{
				Destroy (gameObject, 1);
			});
		}	
		public void Show(PositionType from)
		{
			gameObject.SetActive(true);
			transform.position = SceneController.GetPosition (from);
			transform.DOMove(Vector3.zero,0.5f).SetEase (Ease.Linear);
		}


	}
}

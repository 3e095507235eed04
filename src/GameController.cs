/*
 * Runs one play session: Start hides the player, joystick, camera follow and top UI, then shows an
 * objective screen in story mode or an info dialogue in free mode, and confirming that screen
 * calls the matching start method. The session ends through the timer, completed targets,
 * experience points once targets are also achieved, or Die. Every ending raises OnGameEnd and
 * unsubscribes the handlers. PauseGame and ResumeGame share isGamePaused and are driven by ads,
 * dialogues and buttons. Both toggle the same objects and the radar, and both raise their events.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

namespace RALSALIO{
	[RequireComponent(typeof(TimeController))]
	[RequireComponent(typeof(ExperiencePointsController))]
	[RequireComponent(typeof(TargetsController))]
	public class GameController : MonoBehaviour {
		/// <summary>
		/// Passed as custom data when the rewarded video is shown, and matched in
		/// AdController_OnAdAction to recognise the extra-time reward.
		/// </summary>
		public const string ADD_EXTRA_TIME_CALLBACK = "ADD_EXTRA_TIME_CALLBACK";
		public static event Action<GameController> OnGameStart;
		public static event Action<GameController> OnGamePause;
		public static event Action<GameController> OnGameResume;
		public static event Action<GameController> OnGameEnd;

		GameObject joystick;
		GameObject player;
		SmoothFollow smoothFollow;
		[SerializeField] RadarSystem radarSystem;
		[SerializeField] RectTransform topLayer;
		[SerializeField] RectTransform cameraButton;
		[SerializeField] RectTransform attackButton;
		[SerializeField] RectTransform objectivesButton;
		[SerializeField] RectTransform joystickTutorial;

		public static event Action<GameController> OnAttackPress;
		/// <summary>
		/// Guards PauseGame and ResumeGame, so a repeated call only logs a warning instead of
		/// toggling objects or raising events twice.
		/// </summary>
		bool isGamePaused;
		/// <summary>
		/// True only when the ad itself caused the pause, so a pause the player opened stays in
		/// place after the ad closes.
		/// </summary>
		bool isPausedByAd;
		
		void Start () {
			player = GameObject.FindGameObjectWithTag ("Player");
			joystick = GameObject.FindGameObjectWithTag ("Joystick");
			smoothFollow = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<SmoothFollow> ();
			// Gameplay stays hidden until the player confirms the opening screen, whose callback
			// starts the game.
			toggleObjects (false);
			if (Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode  ) {
				SceneController.InstantiateObjectiveScreen ().ShowObjectiveScreen (StartStoryModeGame);
			} else {
				radarSystem.enabled = false;
				string experiencePointsString = "Achieve " + SceneController.getColoredString(3000+" Experience")+" Points!";
				string timeString = "Complete This Level in "+ SceneController.getColoredString(1500+" Seconds") + "!";
				string dialogueText = experiencePointsString + "\n" + timeString;
				Dialogue.InstantiateInfoDialogue ().SetDescription (dialogueText).SetOkayButtonActive (true).SetOnClickOkay (StartFreeModeGame);
				topLayer.GetChild(2).gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// The ad handler is not added here; a start method adds it once play begins.
		/// </summary>
		void OnEnable(){
			TimeController.OnTimerOver += HandleOnTimerOver;
			TargetsController.OnTargetsCompleted += HandleOnTargetsCompleted;
			ExperiencePointsController.OnExperiencePointsAchieved += ExperiencePointsController_OnExperiencePointsAchieved;
		}

		void OnDisable(){
			UnsubscribeEventHandlers ();
		}

		void UnsubscribeEventHandlers(){
			TimeController.OnTimerOver -= HandleOnTimerOver;
			TargetsController.OnTargetsCompleted -= HandleOnTargetsCompleted;
			ExperiencePointsController.OnExperiencePointsAchieved -= ExperiencePointsController_OnExperiencePointsAchieved;
			// Removing a handler that was never added is a no-op for C# events, so this is
			// harmless before the game starts.
			AdController.OnAdAction -= AdController_OnAdAction;
		}

		void AdController_OnAdAction(AdType type, AdStatus status, Dictionary<AdExtraKey, object>  extras)
		{
			if (status == AdStatus.CLOSED) {
				// An ad shown over a pause leaves the game paused; a rewarded video's close always
				// resumes, since a video that is skipped completes nothing.
				if (isPausedByAd || type == AdType.REWARDED_VIDEO) {
					ResumeGame();
				}
			}else if(status == AdStatus.DISPLAYED){ 
				// Example: if the settings dialogue already paused the game, isPausedByAd becomes
				// false, PauseGame only logs a warning, and closing the ad leaves the game paused.
				isPausedByAd = !isGamePaused;
				PauseGame();
			}
			if (type == AdType.REWARDED_VIDEO && status == AdStatus.COMPLETED) {
				// The `as string` cast gives null for non-string data, so the match fails instead
				// of throwing.
				if ((extras.ContainsKey(AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA)) && ((extras[AdExtraKey.EXTRA_REWARDED_CUSTOM_DATA] as string) == ADD_EXTRA_TIME_CALLBACK)) {
					GetComponent<TimeController>().AddExtraTime();
					ResumeGame();
				}
			}
		}

		void ExperiencePointsController_OnExperiencePointsAchieved (ExperiencePointsController controller)
		{
			// Reaching the points goal alone does not end the game; the targets must also be
			// achieved.
			if(GetComponent<TargetsController>().isTargetAchieved()){
				EndGame();
			}
		}
		void HandleOnTargetsCompleted (TargetsController controller)
		{
			EndGame ();
		}
		
		void HandleOnTimerOver (TimeController controller)
		{
			EndGame ();
		}

		/// <summary>
		/// Unlike EndGame, this hides only the joystick and top layer and leaves the player
		/// visible. It waits 4 seconds before the game-over dialogue. Invoke finds ShowGameOver by
		/// name, so renaming that method silently breaks the delay.
		/// </summary>
		public void Die(){
			if (OnGameEnd != null) {
				OnGameEnd (this);
			}
			joystick.gameObject.SetActive (false);
			toggleTopLayer (false);
			if (GameObject.FindGameObjectWithTag ("Radar")) {
				GameObject.FindGameObjectWithTag ("Radar").GetComponent<RadarSystem> ().enabled = false;
			}
			UnsubscribeEventHandlers ();
			Invoke ("ShowGameOver", 4f);
		}

		void ShowGameOver ()
		{
			toggleObjects (false);
			GameOverDialogue gameOverDialogue = SceneController.InstantiateGameOverDialogue ();
			gameOverDialogue.ShowGameOverDialogue (this);
		}

		void EndGame ()
		{
			if (OnGameEnd != null) {
				OnGameEnd (this);
			}
			toggleObjects (false);
			GameOverDialogue gameOverDialogue = SceneController.InstantiateGameOverDialogue ();
			gameOverDialogue.ShowGameOverDialogue (this);
			// Unsubscribing stops later timer, target or points events from ending the game a
			// second time.
			UnsubscribeEventHandlers ();
		}

		void FlashJoystick ()
		{
			joystickTutorial.gameObject.SetActive (true);
			// Fades to 0.2 over 0.5 s with 4 yoyo loops, which is two fade-out and fade-in cycles
			// taking 2 s. The tween ends at the starting alpha, then OnComplete leaves the hint
			// dimmed at 0.2.
			joystickTutorial.GetComponent<CanvasGroup>().DOFade (0.2f,0.5f).SetLoops (4,LoopType.Yoyo).SetEase (Ease.InOutBack).OnComplete(delegate{
				joystickTutorial.GetComponent<CanvasGroup>().alpha = 0.2f;
			});
			
			// The same pulse runs on the first child, but it has no completion step, so the child
			// ends at its starting alpha.
			joystickTutorial.GetChild (0).GetComponent<CanvasGroup>().DOFade (0.2f,0.5f).SetLoops (4,LoopType.Yoyo).SetEase (Ease.InOutBack);
		}

		//progress view actions

		public void StartStoryModeGame(){
			CustomEventsController.LogModePlayedEvent ("story");
			FlashJoystick ();
			toggleObjects (true);

			// The ad handler is added only when OnGameStart has listeners, so without them ads
			// neither pause nor resume the game.
			if (OnGameStart != null) {
				OnGameStart (this);

				AdController.OnAdAction += AdController_OnAdAction;
			}

			// The banner appears only after the player has earned stars on level 0 or level 1.
			if (Level.getStarsAchieved (0) > 0 || Level.getStarsAchieved (1) > 0) {
				AdController.SharedInstance().ShowAdmobBanner();
			}
		}

		public void StartFreeModeGame(){
			CustomEventsController.LogModePlayedEvent ("free");
			FlashJoystick ();
			toggleObjects (true);
			if (OnGameStart != null) {
				OnGameStart (this);

				AdController.OnAdAction += AdController_OnAdAction;
			}
		}


		/// <summary>
		/// Pauses first. Each dialogue path then calls ResumeGame, except a successful video show,
		/// where the ad callbacks do the resume.
		/// </summary>
		public void ShowTimeRewardedVideoAd(){
			
			PauseGame();
			if (AdController.SharedInstance ().isRewardedVideoAdAvailable ()) {
				Dialogue.InstantiateInfoDialogue().SetDescription("Would you like to watch a short video clip and "+ SceneController.getColoredString("Get EXTRA Time") +"?").SetOnClickOkay(delegate{
					CustomEventsController.LogRewardVideoForExtraTimeEvent("yes");
					if(!AdController.SharedInstance().ShowBestRewardedVideo(GameController.ADD_EXTRA_TIME_CALLBACK)){
						Dialogue.ShowInfoDialogue("Video clip is not available right now. Please make sure you're connected to internet.").SetOnClickOkay(()=> {ResumeGame();});
					}
				}).SetCloseButtonActive(true).SetOnClickClose(delegate{
					ResumeGame ();
					CustomEventsController.LogRewardVideoForExtraTimeEvent("no");
				});
			}else{
				Dialogue.InstantiateInfoDialogue().SetDescription("Video clip is not available right now. Please make sure you're connected to internet.").SetOnClickOkay(()=>{ResumeGame();});
			}
		}

		void PauseGame(){
			if (!isGamePaused) {
				isGamePaused = true;
				toggleObjects(false);
				radarSystem.gameObject.SetActive(false);
	
				if (OnGamePause != null) {
					OnGamePause (this);
				}
			} else {
				Debug.LogWarning ("Game is already Paused");
			}
		}

		void ResumeGame(){
			if (isGamePaused) {
				isGamePaused = false;
				toggleObjects(true);
				radarSystem.gameObject.SetActive(true);			
				if (OnGameResume != null) {
					OnGameResume (this);
				}
			} else {
				Debug.LogWarning ("Game is already resumed");
			}
		}



		/// <summary>
		/// Pauses at once, and the pause dialogue appears only after the 0.5 s shake ends; closing
		/// the dialogue resumes play.
		/// </summary>
		public void OnClickSettings (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			PauseGame ();
			rt.DOShakeScale (0.5f,0.1f,10,90).OnComplete (delegate {
				SceneController.InstantiatePauseDialogue ().Show (delegate {
					ResumeGame();
				}, PositionType.Down);
			});
		}

		/// <summary>
		/// Fires whether or not the game is paused; listeners must check that themselves.
		/// </summary>
		public void OnClickAttack (RectTransform rt)
		{
			if (OnAttackPress != null) {
				OnAttackPress (this);
			}
		}

		public void OnClickObjectives (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			PauseGame ();
			rt.DOShakeScale (0.5f,0.1f,10,90).OnComplete (delegate {
				if(Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode){
					SceneController.InstantiateObjectiveScreen().ShowObjectiveScreen(ResumeGame);
				} else {
					Dialogue.InstantiateInfoDialogue().SetDescription("Destroy anything you want, Gain Maximum Experience Points and raise your level.\nExplore all the city.").SetOkayButtonActive(true).SetOnClickOkay(ResumeGame);
				}
			});
		}

		/// <summary>
		/// Deactivating the player GameObject also stops its scripts, which freezes play while
		/// paused.
		/// </summary>
		void toggleObjects(bool isOn){

			joystick.gameObject.SetActive (isOn);
			player.gameObject.SetActive (isOn);
			smoothFollow.enabled = isOn;
			toggleTopLayer (isOn);

		}

		/// <summary>
		/// On show, the layer slides to anchored position (0,0) over 0.5 s, and the buttons return
		/// only when the slide finishes. On hide, the buttons go at once and the layer slides to y
		/// = 200.
		/// </summary>
		void toggleTopLayer(bool show){
			if (show) {
				topLayer.DOAnchorPos (Vector2.zero, 0.5f).OnComplete (delegate {
					cameraButton.gameObject.SetActive (true);
					attackButton.gameObject.SetActive (true);
					objectivesButton.gameObject.SetActive (true);
					joystickTutorial.gameObject.SetActive(true);
				});
			} else {
				cameraButton.gameObject.SetActive (false);
				attackButton.gameObject.SetActive (false);
				objectivesButton.gameObject.SetActive (false);
				joystickTutorial.gameObject.SetActive(false);
				topLayer.DOAnchorPos (new Vector2 (0, 200), 0.5f).SetEase (Ease.InQuad);
			}
		}
	}
}

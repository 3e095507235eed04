/*
 * Pause overlay that slides in from a given side and may show a fullscreen ad. CloseSelf fires the
 * resume callback and slides back out toward the side it came from. The objectives and settings
 * screens hide this dialogue and take CloseSelf as their own close callback, so finishing them
 * resumes play instead of returning to this menu. Restart and main menu show a loading message and
 * load scene 2 or scene 1 half a second later.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace RALSALIO{
	public class PauseDialogue : MonoBehaviour {

		public delegate void TapResumeAction();
		public event TapResumeAction OnTapResume;
		/// <summary>
		/// Side the dialogue entered from; CloseSelf slides back toward it.
		/// </summary>
		PositionType cameFrom;
		public void Show (TapResumeAction callback,PositionType from)
		{
			OnTapResume = callback;
			cameFrom = from;
			this.gameObject.SetActive (true);
			transform.position = SceneController.GetPosition (from);
			transform.DOMove (Vector3.zero, 0.5f).SetEase (Ease.Linear);
			AdController.SharedInstance().ShowBestFullscreenAdWithProbability();
		}

		public void OnClickResume(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (()=>{
				CloseSelf();
			});
		}
		void CloseSelf()
		{
			if (OnTapResume != null) {
				OnTapResume ();
			}
			transform.DOMove (SceneController.GetPosition (cameFrom), 0.5f).SetEase (Ease.Linear).OnComplete (()=>{
				Destroy (gameObject, 1);
			});
		}

		public void OnClickObjectives(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (()=>{
				// Story mode opens the level's objective screen; any other mode shows a fixed
				// free-roam description.
				if(Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode)
				{
					gameObject.SetActive(false);
					SceneController.InstantiateObjectiveScreen().ShowObjectiveScreen(CloseSelf);
				}
				else
				{
					Dialogue.InstantiateInfoDialogue().SetDescription("Destroy anything you want, Gain Maximum Experience Points and raise your level.\nExplore all the city.")
						.SetOkayButtonActive(true).SetOnClickOkay(CloseSelf);
				}
			});
		}
		public void OnClickRestart(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			// Removing the Button keeps repeat taps from scheduling the scene load more than once.
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (() => {
				Dialogue.ShowInfoDialogue("Loading ......");
				Invoke("LoadGameScene",0.5f);
			});
			AdController.SharedInstance().ShowBestFullscreenAdWithProbability();
		}
		public void OnClickSettings(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (() => {
				gameObject.SetActive(false);
				SettingsDialogue dialogueScreen=SceneController.InstantiateSettingsDialogue();
				dialogueScreen.Show (CloseSelf, PositionType.Up);
			});
		}
		public void OnClickMainMenu(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (() => {
				Dialogue.ShowInfoDialogue("Loading ......");
				Invoke("LoadMainMenuScene",0.5f);
			});
			AdController.SharedInstance().ShowBestFullscreenAdWithProbability();
		}
		void LoadGameScene()
		{
			SceneManager.LoadSceneAsync (2);
		}
		void LoadMainMenuScene()
		{
			SceneManager.LoadSceneAsync (1);
		}
		
	}
}

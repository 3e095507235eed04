/*
 * Slides in from the given side and shows one story level per page. Play starts a level only if
 * its index is marked cleared; it sets story mode and the current level, then loads scene 2. Close
 * slides the dialogue back out the way it came and calls the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace RALSALIO
{
	/// <summary>
	/// Pages through the story levels, shows the stars won on each or that it is locked, and
	/// starts an open one.
	/// </summary>
	public class LevelSelectionDialogue : MonoBehaviour
	{
		[SerializeField] Text levelNumberText;
		[SerializeField] Text descriptionText;
		[SerializeField] Text starsText;
		[SerializeField] GameObject prevButton;
		[SerializeField] GameObject nextButton;

		/// <summary>
		/// Zero-based index into LevelList and into the cleared and stars records. It is shown to
		/// the player as index + 1.
		/// </summary>
		int currentPage = 0;
		PositionType cameFrom;
		Action onTapClose;

		public void Show (Action callback, PositionType from)
		{
			cameFrom = from;
			onTapClose = callback;
			gameObject.SetActive (true);
			// Starts off-screen on the given side and slides to the centre in half a second.
			transform.position = SceneController.GetPosition (from);
			transform.DOMove (Vector3.zero, 0.5f).SetEase (Ease.Linear);
			ShowPage ();
		}

		void ShowPage ()
		{
			int count = Singleton<LevelController>.Instance.LevelList.Count;
			Level level = Singleton<LevelController>.Instance.LevelList [currentPage];
			levelNumberText.text = "Level " + (currentPage + 1);
			descriptionText.text = level.description;
			// A page whose index is not marked cleared shows "Locked" instead of stars.
			starsText.text = Level.isLevelCleared (currentPage) ? "Stars: " + Level.getStarsAchieved (currentPage) + "/3" : "Locked";
			prevButton.SetActive (currentPage > 0);
			nextButton.SetActive (currentPage < count - 1);
		}

		#region Inspector Methods
		public void OnClickNextButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			if (currentPage < Singleton<LevelController>.Instance.LevelList.Count - 1) {
				currentPage++;
				ShowPage ();
			}
		}

		public void OnClickPrevButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			if (currentPage > 0) {
				currentPage--;
				ShowPage ();
			}
		}

		public void OnClickPlayButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			if (!Level.isLevelCleared (currentPage)) {
				// currentPage is the previous level's one-based number. Page index 3, shown as
				// "Level 4", asks the player to clear level 3.
				Dialogue.ShowInfoDialogue ("This level is locked. Clear level " + currentPage + " to unlock it.");
				return;
			}
			// Removing Play before the async load stops a second tap from loading again.
			Destroy (rt.GetComponent<Button> ());
			Singleton<LevelController>.Instance.CurrentMode = ModeType.StoryMode;
			Singleton<LevelController>.Instance.CurrentLevel = Singleton<LevelController>.Instance.LevelList [currentPage];
			Dialogue.ShowInfoDialogue ("Loading ......");
			SceneManager.LoadSceneAsync (2);
		}

		public void OnClickCloseButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			Destroy (rt.GetComponent<Button> ());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			// The callback runs at once, not after the slide. The dialogue is destroyed one second
			// after it arrives off-screen.
			CloseSelf (cameFrom);
			if (onTapClose != null) {
				onTapClose ();
			}
		}
		#endregion

		void CloseSelf (PositionType to)
		{
			transform.DOMove (SceneController.GetPosition (to), 0.5f).SetEase (Ease.Linear).OnComplete (() => {
				Destroy (gameObject, 1);
			});
		}
	}
}

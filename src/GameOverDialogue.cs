/*
 * Fills in the end-of-game dialogue from the GameController's sibling components. A won story
 * level earns 1 to 3 stars; they are saved and the next level is marked cleared. The game's XP is
 * added to the saved total in every mode and reported to the leaderboard. Each button shakes,
 * shows a loading dialogue, then loads scene 1 (menu) or 2 (game) half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace RALSALIO
{
	/// <summary>
	/// Shown when a game ends: works out the stars of a story level, saves the progress and the
	/// XP, and offers the main menu, a restart and the next level.
	/// </summary>
	public class GameOverDialogue : MonoBehaviour
	{
		[SerializeField] Text titleText;
		[SerializeField] Text experiencePointsText;
		[SerializeField] Text starsText;
		[SerializeField] GameObject nextLevelButton;
		/// <summary>
		/// Kept in a field because Invoke by name cannot pass an argument.
		/// </summary>
		int sceneToLoad;

		public void ShowGameOverDialogue (GameController gameController)
		{
			gameObject.SetActive (true);
			LevelController levelController = Singleton<LevelController>.Instance;
			Level level = levelController.CurrentLevel;
			int points = gameController.GetComponent<ExperiencePointsController> ().experiencePoints;
			bool isStoryMode = levelController.CurrentMode == ModeType.StoryMode;
			// Free mode is never counted as won, so it gives no stars and unlocks nothing.
			bool isWon = isStoryMode && gameController.GetComponent<TargetsController> ().isTargetAchieved ();
			int stars = 0;
			if (isWon) {
				// One star for the targets, one for the level's XP, one for finishing with half the time left.
				TimeController timeController = gameController.GetComponent<TimeController> ();
				stars = 1;
				if (points >= level.experiencePoints) {
					stars++;
				}
				// With a 60 s total, finishing with 30 or more seconds left earns this star.
				if (timeController.currentTime >= timeController.totalTime / 2) {
					stars++;
				}
				Level.setStarsAchieved (level.levelNo, stars);
				// Marking the next index cleared is what makes LevelSelectionDialogue show it and
				// let it be played.
				Level.setLevelCleared (level.levelNo + 1);
			}
			MyPrefs.SetTotalXpPoints (MyPrefs.GetTotalXpPoints () + points);
			Singleton<LeaderBoardController>.Instance.ReportXpPointsScore (points);

			titleText.text = !isStoryMode ? "Game Over" : isWon ? "Level Cleared!" : "Level Failed";
			experiencePointsText.text = "XP: " + points;
			starsText.text = "Stars: " + stars + "/3";
			starsText.gameObject.SetActive (isStoryMode);
			// With 10 levels, winning level index 9 hides Next because index 10 does not exist.
			nextLevelButton.SetActive (isWon && level.levelNo + 1 < levelController.LevelList.Count);
		}

		#region Inspector Methods
		public void OnClickMainMenu (RectTransform rt)
		{
			LoadScene (rt, 1);
		}

		public void OnClickRestart (RectTransform rt)
		{
			LoadScene (rt, 2);
		}

		public void OnClickNextLevel (RectTransform rt)
		{
			LevelController levelController = Singleton<LevelController>.Instance;
			levelController.CurrentLevel = levelController.LevelList [levelController.CurrentLevel.levelNo + 1];
			LoadScene (rt, 2);
		}
		#endregion

		void LoadScene (RectTransform rt, int scene)
		{
			SoundController.PlayButtonSound ();
			// Removing the Button blocks a second click while the shake runs.
			Destroy (rt.GetComponent<Button> ());
			sceneToLoad = scene;
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (() => {
				Dialogue.ShowInfoDialogue ("Loading ......");
				Invoke ("LoadPendingScene", 0.5f);
			});
		}

		void LoadPendingScene ()
		{
			SceneManager.LoadSceneAsync (sceneToLoad);
		}
	}
}

using UnityEngine;

namespace RALSALIO
{
	/// <summary>
	/// Makes the game's screens from their prefabs in Resources/Prefabs and holds the helpers
	/// they share.
	/// </summary>
	public static class SceneController
	{
		#region Screens
		public static ObjectiveScreen InstantiateObjectiveScreen ()
		{
			return InstantiateScreen<ObjectiveScreen> ();
		}

		public static GameOverDialogue InstantiateGameOverDialogue ()
		{
			return InstantiateScreen<GameOverDialogue> ();
		}

		public static PauseDialogue InstantiatePauseDialogue ()
		{
			return InstantiateScreen<PauseDialogue> ();
		}

		public static SettingsDialogue InstantiateSettingsDialogue ()
		{
			return InstantiateScreen<SettingsDialogue> ();
		}

		public static MainMenuScreen InstantiateMainMenuScreen ()
		{
			return InstantiateScreen<MainMenuScreen> ();
		}

		public static UpgradeDialog InstantiateUpgradeScreen ()
		{
			return InstantiateScreen<UpgradeDialog> ();
		}

		public static LevelSelectionDialogue InstantiateLevelSelectionDialogue ()
		{
			return InstantiateScreen<LevelSelectionDialogue> ();
		}

		public static CharacterSelectionScreen InstantiateCharacterSelectionDialogue ()
		{
			return InstantiateScreen<CharacterSelectionScreen> ();
		}

		/// <summary>Each screen's prefab is named after its class.</summary>
		public static T InstantiateScreen<T> () where T : Component
		{
			return Object.Instantiate (Resources.Load<T> ("Prefabs/" + typeof(T).Name));
		}
		#endregion

		/// <summary>
		/// The off-screen point a screen slides in from, or out to.
		/// </summary>
		public static Vector3 GetPosition (PositionType type)
		{
			switch (type) {
			case PositionType.Up:
				return new Vector3 (0, Screen.height, 0);
			case PositionType.Down:
				return new Vector3 (0, -Screen.height, 0);
			case PositionType.Left:
				return new Vector3 (-Screen.width, 0, 0);
			default:
				return new Vector3 (Screen.width, 0, 0);
			}
		}

		public static string getColoredString (string str)
		{
			return "<color=#00A2EDFF>" + str + "</color>";
		}

		/// <summary>
		/// Prompts for a rating unless the game is already rated (and not forced) or offline.
		/// Returns whether the prompt was made.
		/// </summary>
		public static bool ShowAppRater (bool force)
		{
			if ((MyPrefs.IsMyGameAlreadyRated () && !force) || Application.internetReachability == NetworkReachability.NotReachable) {
				return false;
			}
			UniRate.Instance.PromptIfNetworkAvailable ();
			return true;
		}
	}
}

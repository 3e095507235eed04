/*
 * In story mode, counts hits on items whose type matches the current level's target, shows them as
 * "count/targetCount", and raises OnTargetsCompleted once. In free mode the label is never filled,
 * hits are ignored and isTargetAchieved always returns true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALSALIO
{
	/// <summary>
	/// Counts the hits on the current level's target items in story mode and raises
	/// OnTargetsCompleted once the level's count is reached.
	/// </summary>
	public class TargetsController : MonoBehaviour
	{
		#region Delegates
		public static event System.Action<TargetsController> OnTargetsCompleted;
		#endregion

		#region Members
		public Text targetsText;
		int count;
		bool isCallbackSent;
		#endregion

		#region UnityCallBacks
		void Start ()
		{
			if (Singleton<LevelController>.Instance.CurrentMode == ModeType.StoryMode) {
				Update_UI ();
			}
		}

		void OnEnable ()
		{
			TerrainItem.OnTerrainItemHit += HandleOnTerrainItemHit;
		}

		void OnDisable ()
		{
			TerrainItem.OnTerrainItemHit -= HandleOnTerrainItemHit;
		}
		#endregion

		public bool isTargetAchieved ()
		{
			// Free mode has no targets.
			if (Singleton<LevelController>.Instance.CurrentMode == ModeType.FreeMode) {
				return true;
			}
			// With a targetCount of 5, the fifth matching hit makes this true.
			return count >= Singleton<LevelController>.Instance.CurrentLevel.targetCount;
		}

		void HandleOnTerrainItemHit (TerrainItem item)
		{
			LevelController levelController = Singleton<LevelController>.Instance;
			if (levelController.CurrentMode != ModeType.StoryMode || item.itemType != levelController.CurrentLevel.itemType) {
				return;
			}
			count++;
			Update_UI ();
			// isCallbackSent is set only when a listener exists. If nobody is subscribed when the
			// target is reached, a later matching hit still raises the event, once.
			if (isTargetAchieved () && !isCallbackSent && OnTargetsCompleted != null) {
				isCallbackSent = true;
				OnTargetsCompleted (this);
			}
		}

		void Update_UI ()
		{
			targetsText.text = count + "/" + Singleton<LevelController>.Instance.CurrentLevel.targetCount;
		}
	}
}

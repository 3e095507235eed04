/*
 * Adds LevelController.getPoints for each hit item's type, shows the total as "XP: n", and raises
 * OnExperiencePointsAchieved once the total reaches the level's points target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RALSALIO
{
	/// <summary>
	/// Adds the points of every item hit and raises OnExperiencePointsAchieved once the mode's
	/// points target is reached.
	/// </summary>
	public class ExperiencePointsController : MonoBehaviour
	{
		#region Delegates
		public static event System.Action<ExperiencePointsController> OnExperiencePointsAchieved;
		#endregion

		#region Members
		public Text experiencePointsText;
		public int experiencePoints { get; private set; }
		bool isCallbackSent;
		#endregion

		#region UnityCallBacks
		void Start ()
		{
			Update_UI ();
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

		void HandleOnTerrainItemHit (TerrainItem item)
		{
			experiencePoints += LevelController.getPoints (item.itemType);
			Update_UI ();
			// isCallbackSent is set only when a listener exists. If nobody is subscribed when the
			// target is crossed, a later hit with a listener still raises the event, once.
			if (experiencePoints >= Singleton<LevelController>.Instance.getPointsToAchieve () && !isCallbackSent && OnExperiencePointsAchieved != null) {
				isCallbackSent = true;
				OnExperiencePointsAchieved (this);
			}
		}

		void Update_UI ()
		{
			experiencePointsText.text = "XP: " + experiencePoints;
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

namespace RALSALIO
{
	/// <summary>
	/// Points the radar's arrow at the nearest remaining target item of the current level,
	/// relative to the way the player is heading, and shows how far it is.
	/// </summary>
	public class RadarSystem : MonoBehaviour
	{
		[SerializeField] RectTransform arrow;
		[SerializeField] Text distanceText;
		Transform player;

		void Update ()
		{
			if (player == null) {
				GameObject playerObject = GameObject.FindGameObjectWithTag ("Player");
				if (playerObject == null) {
					return;
				}
				player = playerObject.transform;
			}
			TerrainItemType targetType = Singleton<LevelController>.Instance.CurrentLevel.itemType;
			TerrainItem nearest = null;
			float nearestDistance = float.MaxValue;
			foreach (TerrainItem item in FindObjectsOfType<TerrainItem> ()) {
				float distance = Vector3.Distance (item.transform.position, player.position);
				// A hit target keeps its place until its delayed Destroy; its save point mark is off from the hit.
				Transform mark = item.transform.Find (TerrainItem.SAVE_POINT_PARTICLE_SYSTEM_NAME);
				if (item.itemType == targetType && mark != null && mark.gameObject.activeInHierarchy && distance < nearestDistance) {
					nearest = item;
					nearestDistance = distance;
				}
			}
			if (nearest == null) {
				distanceText.text = string.Empty;
				return;
			}
			// The player walks along its backward axis (see Player.DoPhysics), so that is its heading.
			Vector3 heading = -player.forward;
			Vector3 way = nearest.transform.position - player.position;
			float angle = (float)(System.Math.Atan2 (way.x, way.z) - System.Math.Atan2 (heading.x, heading.z)) * Mathf.Rad2Deg;
			arrow.localEulerAngles = new Vector3 (0, 0, -angle);
			distanceText.text = (int)nearestDistance + " m";
		}
	}
}

// Stand-in for the waypoint-mover plug-in (SWS.splineMove): moves its object from waypoint to
// waypoint, round and round. Written for this project from the game's calls; not the plug-in.
using UnityEngine;

namespace SWS
{
	public class splineMove : MonoBehaviour
	{
		/// <summary>Its children are the waypoints.</summary>
		public Transform pathContainer;
		public float speed = 5f;
		int next;
		bool moving;

		public void StartMove ()
		{
			transform.position = pathContainer.GetChild (0).position;
			next = 1 % pathContainer.childCount;
			moving = true;
		}

		public void Pause () => moving = false;
		public void Resume () => moving = true;
		public void Stop () => moving = false;

		void Update ()
		{
			if (!moving)
				return;
			Vector3 target = pathContainer.GetChild (next).position;
			Vector3 way = target - transform.position;
			float step = speed * Time.deltaTime;
			if (way.magnitude <= step) {
				transform.position = target;
				next = (next + 1) % pathContainer.childCount;
			} else {
				transform.position += way / way.magnitude * step;
			}
		}
	}
}

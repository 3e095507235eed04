using UnityEngine;
using DG.Tweening;

namespace RALSALIO
{
	/// <summary>
	/// Keeps the camera behind and above the player, looking at it. The HUD's camera button
	/// switches between a near and a far view.
	/// </summary>
	public class SmoothFollow : MonoBehaviour
	{
		public float nearDistance = 8f;
		public float farDistance = 16f;
		public float height = 5f;
		public float damping = 5f;
		bool isFarView;
		Transform target;

		void LateUpdate ()
		{
			if (target == null) {
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				if (player == null) {
					return;
				}
				target = player.transform;
			}
			// The player walks along its backward axis (see Player.DoPhysics), so behind it is forward.
			float distance = isFarView ? farDistance : nearDistance;
			Vector3 wanted = target.position + target.forward * distance + Vector3.up * height;
			transform.position = Vector3.Lerp (transform.position, wanted, damping * Time.deltaTime);
			transform.LookAt (target);
		}

		public void OnClickCamera (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			isFarView = !isFarView;
			if (target != null) {
				target.GetComponent<Player> ().CameraRotationComplete ();
			}
		}
	}
}

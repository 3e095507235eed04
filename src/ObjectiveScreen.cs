/*
 * Shows the current level's goal as "Destroy N targetNames!" with endlessly spinning sunrays and a
 * slowly turning 3D model of the target. When OK is tapped, the caller's callback runs and the
 * screen is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RALSALIO{
	public class ObjectiveScreen : MonoBehaviour {
		public Text targetText;
		public RectTransform targetPosition;
		public RectTransform sunrays;
		Transform targetObject;
		public delegate void TapAction();
		public event TapAction OnTapOkay;

		public void ShowObjectiveScreen(TapAction OnTap)
		{
			gameObject.SetActive(true);
			OnTapOkay = OnTap;
			Level level=Singleton<LevelController>.Instance.CurrentLevel;
			string str="Destroy "+SceneController.getColoredString(""+level.targetCount+" "+level.targetName+"s")+"!";
			targetText.DOText (str,0.5f,true);
			// With -1 loops it repeats forever; FastBeyond360 lets a full 360-degree turn animate
			// instead of collapsing to no rotation.
			sunrays.DOLocalRotate (new Vector3 (0, 0, 360), 7.5f, RotateMode.FastBeyond360).SetLoops (-1, LoopType.Restart).SetEase(Ease.Linear);
		}
		void Update()
		{
			if (targetObject != null) {
				targetObject.Rotate (0, 15 * Time.deltaTime, 0);
				// Turns 15 degrees per second about Y, then zeroes X and Z so only the Y spin
				// remains.
				targetObject.localEulerAngles=new Vector3(0,targetObject.localEulerAngles.y,0);
			} else {
				// Until a model exists, every frame retries loading Models/<targetName>; if no
				// such resource exists, nothing is shown and the load repeats each frame.
				Transform prefab = Resources.Load<Transform> ("Models/" + Singleton<LevelController>.Instance.CurrentLevel.targetName);
				if (prefab != null) {
					Transform model = Instantiate<Transform> (prefab, targetPosition.position, Quaternion.identity);
					model.SetParent(targetPosition);
					model.localScale = Vector3.one * 100f;
					Vector3 pos=model.localPosition;
					pos.z = -60f;
					model.localPosition = pos;
					targetObject = model;
				}
			}
		}

		public void OnClickOkay(RectTransform rt)
		{
			SoundController.PlayButtonSound();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90).OnComplete (StartGame);
		}
		public void StartGame()
		{
			if (OnTapOkay != null) {
				OnTapOkay ();
			}
			gameObject.SetActive (false);
			Destroy (gameObject, 1);
		}

	}
}

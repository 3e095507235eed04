/*
 * Trades the player's XP for upgrade steps, then leaves either into the game or back to where the
 * dialog came from. Show records that origin, slides the dialog in from it and fills the labels.
 * Each upgrade button reads its current step from MyPrefs and passes Upgrade a setter that writes
 * a step back in that upgrade's own unit. Upgrade checks the cap before the balance, deducts the
 * cost and refreshes the labels. Close slides back to the recorded origin, calls the callback and
 * destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace RALSALIO
{
	/// <summary>
	/// Spends the player's total XP on upgrades: speed, health, extra time and a points
	/// multiplier, each in steps of UPGRADE_COST up to MAX_STEPS, then starts the game.
	/// </summary>
	public class UpgradeDialog : MonoBehaviour
	{
		const int UPGRADE_COST = 1000;
		const int MAX_STEPS = 3;
		const int EXTRA_TIME_STEP = 20;
		const float MULTIPLYER_STEP = 0.5f;

		[SerializeField] Text experiencePointsText;
		[SerializeField] Text speedText;
		[SerializeField] Text healthText;
		[SerializeField] Text extraTimeText;
		[SerializeField] Text multiplyerText;

		PositionType cameFrom;
		Action onTapClose;

		public void Show (Action callback, PositionType from)
		{
			cameFrom = from;
			onTapClose = callback;
			gameObject.SetActive (true);
			transform.position = SceneController.GetPosition (from);
			transform.DOMove (Vector3.zero, 0.5f).SetEase (Ease.Linear);
			Update_UI ();
		}

		void Update_UI ()
		{
			experiencePointsText.text = "XP: " + MyPrefs.GetTotalXpPoints ();
			speedText.text = "Speed: " + MyPrefs.GetSpeedUpgrade () + "/" + MAX_STEPS;
			healthText.text = "Health: " + MyPrefs.GetHealthUpgrade () + "/" + MAX_STEPS;
			extraTimeText.text = "Extra Time: +" + MyPrefs.GetExtraTime () + " s";
			multiplyerText.text = "Points: x" + MyPrefs.GetSelectedPointsMultiplyer ();
		}

		#region Inspector Methods
		public void OnClickSpeed (RectTransform rt)
		{
			Upgrade (rt, MyPrefs.GetSpeedUpgrade (), MyPrefs.SetSpeedUpgrade);
		}

		public void OnClickHealth (RectTransform rt)
		{
			Upgrade (rt, MyPrefs.GetHealthUpgrade (), MyPrefs.SetHealthUpgrade);
		}

		public void OnClickExtraTime (RectTransform rt)
		{
			// Seconds become a step by integer division and turn back into seconds by multiplying:
			// 40 s is step 2, and buying stores 60 s.
			Upgrade (rt, MyPrefs.GetExtraTime () / EXTRA_TIME_STEP, step => MyPrefs.SetExtraTime (step * EXTRA_TIME_STEP));
		}

		public void OnClickPointsMultiplyer (RectTransform rt)
		{
			// The multiplier becomes a step as (x - 1) / 0.5, rounded so that a float a hair below
			// a whole step is not cut down: x2.0 is step 2, and buying stores 2.5.
			int step = (int)Math.Round ((MyPrefs.GetSelectedPointsMultiplyer () - 1f) / MULTIPLYER_STEP);
			Upgrade (rt, step, s => MyPrefs.SetSelectedPointsMultiplyer (1f + s * MULTIPLYER_STEP));
		}

		public void OnClickPlay (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			// Removing the Button stops further taps while the scene loads.
			Destroy (rt.GetComponent<Button> ());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			Dialogue.ShowInfoDialogue ("Loading ......");
			SceneManager.LoadSceneAsync (2);
		}

		public void OnClickClose (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			Destroy (rt.GetComponent<Button> ());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			transform.DOMove (SceneController.GetPosition (cameFrom), 0.5f).SetEase (Ease.Linear).OnComplete (() => {
				Destroy (gameObject, 1);
			});
			// The callback runs at once, before the slide back ends.
			if (onTapClose != null) {
				onTapClose ();
			}
		}
		#endregion

		/// <summary>
		/// Buys the next step of an upgrade when the XP allows and the last step is not reached.
		/// </summary>
		void Upgrade (RectTransform rt, int currentStep, Action<int> setStep)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			int points = MyPrefs.GetTotalXpPoints ();
			// The cap is checked first, so an upgrade at its last step never costs XP.
			if (currentStep >= MAX_STEPS) {
				Dialogue.ShowInfoDialogue ("This upgrade is already at its last step.");
			} else if (points < UPGRADE_COST) {
				Dialogue.ShowInfoDialogue ("You need " + SceneController.getColoredString (UPGRADE_COST + " XP") + " for this upgrade. Play more to earn it.");
			} else {
				// With 2500 XP and speed at step 1, 1500 XP remains and speed becomes step 2.
				MyPrefs.SetTotalXpPoints (points - UPGRADE_COST);
				setStep (currentStep + 1);
				Update_UI ();
			}
		}
	}
}

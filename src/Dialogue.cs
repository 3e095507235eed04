using System;
using UnityEngine;
using UnityEngine.UI;

namespace RALSALIO
{
	/// <summary>
	/// A message box with an okay and a close button. The setters return the dialogue so that
	/// calls can be chained.
	/// </summary>
	public class Dialogue : MonoBehaviour
	{
		[SerializeField] Text descriptionText;
		[SerializeField] GameObject okayButton;
		[SerializeField] GameObject closeButton;

		Action onClickOkay;
		Action onClickClose;

		/// <summary>
		/// A new dialogue with the okay button shown and the close button hidden.
		/// </summary>
		public static Dialogue InstantiateInfoDialogue ()
		{
			return SceneController.InstantiateScreen<Dialogue> ().SetOkayButtonActive (true).SetCloseButtonActive (false);
		}

		public static Dialogue ShowInfoDialogue (string description)
		{
			return InstantiateInfoDialogue ().SetDescription (description);
		}

		#region Setters
		public Dialogue SetDescription (string description)
		{
			descriptionText.text = description;
			return this;
		}

		public Dialogue SetOkayButtonActive (bool active)
		{
			okayButton.SetActive (active);
			return this;
		}

		public Dialogue SetCloseButtonActive (bool active)
		{
			closeButton.SetActive (active);
			return this;
		}

		public Dialogue SetOnClickOkay (Action callback)
		{
			onClickOkay = callback;
			return this;
		}

		public Dialogue SetOnClickClose (Action callback)
		{
			onClickClose = callback;
			return this;
		}
		#endregion

		#region Inspector Methods
		public void OnClickOkay (RectTransform rt)
		{
			Close (rt, onClickOkay);
		}

		public void OnClickClose (RectTransform rt)
		{
			Close (rt, onClickClose);
		}
		#endregion

		void Close (RectTransform rt, Action callback)
		{
			SoundController.PlayButtonSound ();
			Destroy (gameObject);
			if (callback != null) {
				callback ();
			}
		}
	}
}

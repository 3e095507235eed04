// Stand-in for Unity's UI (UnityEngine.UI): plain components holding what a screen shows.
// Written for this project; not Unity: nothing is drawn, the start program prints them.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }

	public class Text : Graphic { public string text = ""; }

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01 (value); }
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
	}

	public class ToggleGroup : MonoBehaviour { }

	public class Toggle : MonoBehaviour
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent ();
		public ToggleGroup group;
		bool on;

		/// <summary>A change is raised; turning on turns the others of its group off.</summary>
		public bool isOn {
			get => on;
			set {
				if (on == value)
					return;
				on = value;
				if (value && group != null)
					foreach (Toggle other in FindObjectsOfType<Toggle> ().Where (t => t != this && t.group == group))
						other.isOn = false;
				onValueChanged.Invoke (value);
			}
		}
	}

	public class Slider : MonoBehaviour
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent ();
		float current;

		public float value {
			get => current;
			set {
				float v = Mathf.Clamp01 (value);
				if (v == current)
					return;
				current = v;
				onValueChanged.Invoke (v);
			}
		}
	}
}

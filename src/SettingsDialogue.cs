/*
 * Settings panel for graphics quality, sound, music and volume. Start fills the controls from
 * stored values, and the sound and music toggles and the volume slider take effect as they change.
 * Quality takes effect only on close, where the selected toggle maps to a Visual_Quality and
 * SetVisualQuality rescales the resolution and stores the choice. The static quality methods are
 * also used by the main menu at startup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RALSALIO{
	public class SettingsDialogue : MonoBehaviour {
		public delegate void TapAction();
		public event TapAction OnTapClose;
		public Toggle highToggle;
		public Toggle mediumToggle;
		public Toggle lowToggle;
		const string PREFS_Visual_Quality="PREFS_Visual_Quality";
		public Toggle soundToggle;
		public Toggle musicToggle;
		public Slider volumeSlider;

		PositionType cameFrom;

		void Start ()
		{
			PopulateValues ();
		}

		public void OnClickCloseButton(RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			Destroy (rt.GetComponent<Button>());
			rt.DOShakeScale (0.4f, 0.1f, 10, 90);
			CloseSelf (cameFrom);
			if (OnTapClose != null) {
				OnTapClose ();
			}
			 // Quality toggles only play a sound when changed; the chosen quality is applied here,
			 // after the close callback has already run.
			 Visual_Quality vq = getVisualQuality ();
			SetVisualQuality (vq);
			SoundController.setVolume (volumeSlider.value);
		}
		public void OnClickValueChangeQuality(bool val)
		{
			SoundController.PlayButtonSound ();
		}

		public void Show(TapAction callback, PositionType from)
		{
			cameFrom = from;
			OnTapClose = callback;
			this.gameObject.SetActive (true);
			transform.position = SceneController.GetPosition (from);
			transform.DOMove (Vector3.zero, 0.5f).SetEase (Ease.Linear);
		}
		void CloseSelf(PositionType to)
		{
			transform.DOMove (SceneController.GetPosition (to), 0.5f).SetEase (Ease.Linear).OnComplete (()=>{
				Destroy (gameObject, 1);
			});
		}
		void PopulateValues()
		{
			Visual_Quality vq = getSavedVisualQuality();
			if (vq == Visual_Quality.High) {
				highToggle.isOn = true;
			} else if (vq == Visual_Quality.Medium) {
				mediumToggle.isOn = true;
			} else {
				lowToggle.isOn = true;
			}
			volumeSlider.value = SoundController.getVolume ();
			soundToggle.isOn = SoundController.IsSoundOn ();
			musicToggle.isOn = SoundController.IsMusicOn ();
		}

		/// <summary>
		/// Falls back to High when neither the medium nor the low toggle is on; medium wins if both
		/// are on.
		/// </summary>
		Visual_Quality getVisualQuality()
		{
			Visual_Quality vq = Visual_Quality.High;
			if (mediumToggle.isOn) {
				vq = Visual_Quality.Medium;
			} else if (lowToggle.isOn) {
				vq = Visual_Quality.Low;
			}
			return vq;
		}
		public void OnMusicValueChange(bool isOn)
		{
			SoundController.OnClickedMusicButton (isOn);
			SoundController.PlayButtonSound ();
		}
		public void OnSoundValueChange(bool isOn)
		{
			SoundController.OnClickedSoundButton (isOn);
			SoundController.PlayButtonSound ();
		}
		public void OnVolumeValueChange(float volume)
		{
			SoundController.setVolume (volume);
			SoundController.PlayButtonSound ();
		}

		public  static Visual_Quality getSavedVisualQuality()
		{
			// A missing key defaults to 2, so the first run is High; any stored value other than 0
			// or 1 also maps to High.
			int quality = PlayerPrefs.GetInt (PREFS_Visual_Quality, 2);
			if (quality == 0) {
				return Visual_Quality.Low;
			} else if (quality == 1) {
				return Visual_Quality.Medium;
			} else {
				return Visual_Quality.High;
			}
		}
		public static void SetVisualQuality(Visual_Quality quality)
		{
			// The first call stores the current screen size, and later calls scale from that
			// stored size, so repeated changes do not shrink the screen further. For example, a
			// stored 1920x1080 at Low gives 864x486 (factor 0.45), fullscreen.
			int width = PlayerPrefs.GetInt ("Screen.width", -1);
			if (width == -1) {
				width = Screen.width;
				PlayerPrefs.SetInt ("Screen.width", Screen.width);
			}
			int height = PlayerPrefs.GetInt ("Screen.height", -1);
			if (height == -1) {
				height = Screen.height;
				PlayerPrefs.SetInt ("Screen.height", Screen.height);
			}

			int qualityValue = -1;
			float factor = 1f;
			if (quality == Visual_Quality.High) {
				qualityValue = 2;
			} else if (quality == Visual_Quality.Medium) {
				qualityValue = 1;
				factor = 0.8f;
			} else if (quality == Visual_Quality.Low) {
				qualityValue = 0;
				factor = 0.45f;
			}
			Screen.SetResolution ((int)(width * factor), (int)(height * factor), true);
			PlayerPrefs.SetInt (PREFS_Visual_Quality, qualityValue);
		}
	}
}

/*
 * Plays music and effects through two AudioSources made on first use. The effects source plays
 * one-shots only while sound is on; the looping music source is muted while music is off. The
 * saved volume is applied to the global AudioListener at Start and on every change. The sound
 * toggle only saves the setting and raises OnSoundValueChange. The static methods reach the object
 * through Instance, which creates it if none exists.
 */
using UnityEngine;

namespace RALSALIO
{
	/// <summary>
	/// Plays the game's music and sound effects on its own AudioSources and keeps the sound, music
	/// and volume settings in PlayerPrefs.
	/// </summary>
	public class SoundController : Singleton<SoundController>
	{
		/// <summary>
		/// Serializable, so the clips can be assigned in the Inspector on this component.
		/// </summary>
		[System.Serializable]
		public class Clips
		{
			public AudioClip ButtonClip;
			public AudioClip MenuBackhroundClip;
			public AudioClip ExplosionClip;
			public AudioClip MetalHitClip1;
			public AudioClip MetalHitClip2;
			public AudioClip ContainerHitClip;
			public AudioClip WaterHitClip;
			public AudioClip CrushedClip;
			public AudioClip BoxHitClip;
			public AudioClip BrickWallHitClip;
			public AudioClip WallHitClip;
			public AudioClip ScreamSoundClip;
		}

		#region Delegates
		public static event System.Action<bool> OnSoundValueChange;
		#endregion

		const string PREFS_SOUND = "PREFS_SOUND";
		const string PREFS_MUSIC = "PREFS_MUSIC";
		const string PREFS_VOLUME = "PREFS_VOLUME";

		public Clips clips = new Clips ();
		AudioSource fxSource;
		AudioSource musicSource;

		void Start ()
		{
			// Restores the saved volume for all audio.
			AudioListener.volume = getVolume ();
		}

		#region public
		public static void PlayButtonSound ()
		{
			Instance.PlayFX (Instance.clips.ButtonClip);
		}

		public static bool IsSoundOn ()
		{
			// A missing key reads as 1, so sound and music start on for a new player.
			return PlayerPrefs.GetInt (PREFS_SOUND, 1) == 1;
		}

		public static bool IsMusicOn ()
		{
			return PlayerPrefs.GetInt (PREFS_MUSIC, 1) == 1;
		}

		public static float getVolume ()
		{
			return PlayerPrefs.GetFloat (PREFS_VOLUME, 1f);
		}

		public static void setVolume (float volume)
		{
			PlayerPrefs.SetFloat (PREFS_VOLUME, volume);
			AudioListener.volume = volume;
		}

		public static void OnClickedMusicButton (bool isOn)
		{
			PlayerPrefs.SetInt (PREFS_MUSIC, isOn ? 1 : 0);
			// Muting leaves the clip playing, so switching music back on resumes from wherever it
			// has reached.
			Instance.MusicSource.mute = !isOn;
		}

		public static void OnClickedSoundButton (bool isOn)
		{
			PlayerPrefs.SetInt (PREFS_SOUND, isOn ? 1 : 0);
			if (OnSoundValueChange != null) {
				OnSoundValueChange (isOn);
			}
		}

		public void PlayFX (AudioClip clip)
		{
			// The setting is read on every call, so a toggle applies to the next effect.
			// Unassigned clips are skipped.
			if (IsSoundOn () && clip != null) {
				FxSource.PlayOneShot (clip);
			}
		}

		public void PlayBackgroundMusic (AudioClip clip)
		{
			MusicSource.clip = clip;
			MusicSource.loop = true;
			// The clip plays even while music is off, muted, so a later OnClickedMusicButton(true)
			// makes it heard.
			MusicSource.mute = !IsMusicOn ();
			MusicSource.Play ();
		}
		#endregion

		#region private
		AudioSource FxSource {
			// Unity's null check also catches a destroyed source, which is then replaced with a
			// new one.
			get { return fxSource ? fxSource : (fxSource = NewSource ()); }
		}

		AudioSource MusicSource {
			get { return musicSource ? musicSource : (musicSource = NewSource ()); }
		}

		AudioSource NewSource ()
		{
			AudioSource source = gameObject.AddComponent<AudioSource> ();
			source.playOnAwake = false;
			return source;
		}
		#endregion
	}
}

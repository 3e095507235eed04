// Stand-in for the Unity engine's assets and media components (clips, audio, animation,
// materials). Written for this project; not Unity: nothing is rendered or heard, plays print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A blank placeholder for art or sound: a name and a length.</summary>
	public class AudioClip : Object { public float length; }
	public class AnimationClip : Object { public float length; }
	public class Material : Object { }
	public class Sprite : Object { }

	public class Renderer : Component { public Material material; }
	public class SkinnedMeshRenderer : Renderer { }
	public class CanvasGroup : Behaviour { public float alpha = 1f; }
	public struct LayerMask { }

	public enum AudioRolloffMode { Linear }

	public static class AudioListener { public static float volume = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true, loop, mute;
		public float volume = 1f;
		public AudioRolloffMode rolloffMode;
		bool playing;
		float startedAt;

		public bool isPlaying => playing && (loop || clip != null && Time.time - startedAt < clip.length);

		public void Play ()
		{
			playing = true;
			startedAt = Time.time;
			Print (clip);
		}
		public void Pause () => playing = false;
		public void Stop () => playing = false;
		public void PlayOneShot (AudioClip oneShot) => Print (oneShot);

		void Print (AudioClip c)
		{
			if (!mute && c != null)
				Console.WriteLine ("Sound: " + c.name);
		}
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip[] clips = new AnimationClip[0];
		List<AnimationState> states;
		string playing;

		List<AnimationState> States => states ??= clips.Select (c => new AnimationState { name = c.name }).ToList ();

		public int GetClipCount () => clips.Length;
		public AnimationState this [string name] => States.FirstOrDefault (s => s.name == name);
		public IEnumerator GetEnumerator () => States.GetEnumerator ();
		public AnimationClip GetClip (string name) => clips.FirstOrDefault (c => c.name == name);
		public void CrossFade (string name) => playing = name;
		/// <summary>
		/// IsPlaying stays true for the last clip crossfaded, since nothing ends it, whereas in
		/// Unity a clip that is not looping stops playing at its end.
		/// </summary>
		public bool IsPlaying (string name) => playing == name;
	}
}

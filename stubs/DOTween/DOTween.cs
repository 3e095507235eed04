// Stand-in for the DOTween tween library (DG.Tweening): tweens that move their value over the
// duration on the engine's frames, written for this project from the game's calls; not DOTween.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback ();
	public enum LoopType { Restart, Yoyo }
	/// <summary>Kept by name only: every tween here moves linearly.</summary>
	public enum Ease { Linear, InQuad, OutBack, InOutBack }
	public enum RotateMode { Fast, FastBeyond360 }
	public enum ScrambleMode { None, Numerals }

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Func<Action<float>> begin;
		internal Action<float> apply;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		/// <summary>-1 loops never end.</summary>
		public static T SetLoops<T> (this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
		public static T SetEase<T> (this T t, Ease ease) where T : Tween => t;
		public static T SetDelay<T> (this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	/// <summary>The hidden behaviour that moves every tween on each frame.</summary>
	public class DOTweenComponent : MonoBehaviour
	{
		internal static readonly List<Tween> tweens = new List<Tween> ();
		static DOTweenComponent driver;

		internal static Tweener Add (UnityEngine.Object target, float duration, Func<Action<float>> begin)
		{
			if (!driver) {
				driver = new GameObject ("[DOTween]").AddComponent<DOTweenComponent> ();
				DontDestroyOnLoad (driver);
			}
			var t = new Tweener { target = target, duration = duration, begin = begin };
			tweens.Add (t);
			return t;
		}

		void Update ()
		{
			foreach (Tween t in tweens.ToList ()) {
				if (!tweens.Contains (t))
					continue;
				if (!t.target) {
					tweens.Remove (t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				float run = t.elapsed - t.delay;
				if (run < 0)
					continue;
				t.apply ??= t.begin ();
				int loop = t.duration <= 0 ? 0 : (int)(run / t.duration);
				if (t.loops >= 0 && loop >= Math.Max (1, t.loops)) {
					tweens.Remove (t);
					t.apply (t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0f : 1f);
					t.onComplete?.Invoke ();
					continue;
				}
				float k = (run - loop * t.duration) / t.duration;
				t.apply (t.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - k : k);
			}
		}

		void OnDestroy () => tweens.Clear ();
	}

	public static class ShortcutExtensions
	{
		static Tweener To (UnityEngine.Object target, float duration, Func<Action<float>> begin) => DOTweenComponent.Add (target, duration, begin);

		public static Tweener DOFade (this CanvasGroup g, float end, float duration)
		{
			return To (g, duration, () => { float s = g.alpha; return k => g.alpha = Mathf.Lerp (s, end, k); });
		}
		public static Tweener DOFade (this Graphic g, float end, float duration)
		{
			return To (g, duration, () => { float s = g.color.a; return k => g.color = new Color (g.color.r, g.color.g, g.color.b, Mathf.Lerp (s, end, k)); });
		}
		public static Tweener DOFillAmount (this Image i, float end, float duration)
		{
			return To (i, duration, () => { float s = i.fillAmount; return k => i.fillAmount = Mathf.Lerp (s, end, k); });
		}
		public static Tweener DOAnchorPos (this RectTransform t, Vector2 end, float duration)
		{
			return To (t, duration, () => { Vector3 s = t.anchoredPosition; return k => t.anchoredPosition = Vector3.Lerp (s, end, k); });
		}
		public static Tweener DOAnchorPos3D (this RectTransform t, Vector3 end, float duration)
		{
			return To (t, duration, () => { Vector3 s = t.anchoredPosition3D; return k => t.anchoredPosition3D = Vector3.Lerp (s, end, k); });
		}
		public static Tweener DOMove (this Transform t, Vector3 end, float duration)
		{
			return To (t, duration, () => { Vector3 s = t.position; return k => t.position = Vector3.Lerp (s, end, k); });
		}
		public static Tweener DOScale (this Transform t, float end, float duration)
		{
			return To (t, duration, () => { Vector3 s = t.localScale; return k => t.localScale = Vector3.Lerp (s, Vector3.one * end, k); });
		}
		public static Tweener DOLocalRotate (this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
		{
			// The mode is ignored and the angles are lerped per axis, whereas DOTween's Fast mode
			// takes the shortest turn.
			return To (t, duration, () => { Vector3 s = t.localEulerAngles; return k => t.localEulerAngles = Vector3.Lerp (s, end, k); });
		}

		/// <summary>Shakes about the start scale and ends where it began.</summary>
		public static Tweener DOShakeScale (this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f)
		{
			return To (t, duration, () => {
				Vector3 s = t.localScale;
				// The randomness is ignored: the shake is a fixed fading sine, whereas DOTween's
				// shake is random.
				return k => t.localScale = s + Vector3.one * (strength * (1 - k) * (float)Math.Sin (k * vibrato * Math.PI));
			});
		}

		/// <summary>Writes the text in over the duration and ends with the whole string.</summary>
		public static Tweener DOText (this Text t, string end, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			// The richTextEnabled and scramble options are ignored, so a rich-text tag can appear
			// half written.
			return To (t, duration, () => k => t.text = end.Substring (0, (int)Math.Round (end.Length * k)));
		}

		/// <summary>Stops the target's tweens without their OnComplete.</summary>
		public static int DOKill (this Component target, bool complete = false)
		{
			// The complete argument is ignored here, whereas in DOTween true first sends each
			// tween to its end and fires OnComplete.
			return DOTweenComponent.tweens.RemoveAll (t => t.target == target);
		}
	}
}

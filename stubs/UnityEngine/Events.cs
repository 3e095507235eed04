// Stand-in for the Unity engine's events (UnityEngine.Events) and scene manager
// (UnityEngine.SceneManagement). Written for this project; not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		/// <summary>The calls set in the prefab.</summary>
		internal readonly List<Action<object>> persistent = new List<Action<object>> ();
	}

	public class UnityEvent : UnityEventBase
	{
		public void Invoke () => persistent.ToList ().ForEach (p => p (null));
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void Invoke (T0 arg0) => persistent.ToList ().ForEach (p => p (arg0));
	}
}

namespace UnityEngine.SceneManagement
{
	public class AsyncOperation { }

	public static class SceneManager
	{
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action> ();
		internal static int? pending;

		/// <summary>The host says what a scene holds.</summary>
		public static void Register (int buildIndex, Action load) => scenes [buildIndex] = load;

		public static void LoadScene (int buildIndex)
		{
			foreach (GameObject go in Engine.objects.Where (o => o.transform.parent == null && !o.keptOnLoad).ToList ())
				Engine.DestroyNow (go);
			scenes [buildIndex] ();
		}

		/// <summary>Loads at the start of the next frame.</summary>
		public static AsyncOperation LoadSceneAsync (int buildIndex)
		{
			pending = buildIndex;
			return new AsyncOperation ();
		}

		internal static void LoadPending ()
		{
			if (pending is int index) {
				pending = null;
				LoadScene (index);
			}
		}
	}
}

// Stand-in for the Unity engine's events (UnityEngine.Events) and scene manager
// (UnityEngine.SceneManagement). Written for this project; not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	public abstract class UnityEventBase
	{
		/// <summary>The calls set in the prefab.</summary>
		internal readonly List<Action<object>> persistent = new List<Action<object>> ();
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();
		public void AddListener (UnityAction call) => listeners.Add (call);
		public void RemoveListener (UnityAction call) => listeners.Remove (call);
		public void Invoke ()
		{
			persistent.ToList ().ForEach (p => p (null));
			listeners.ToList ().ForEach (l => l ());
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();
		public void AddListener (UnityAction<T0> call) => listeners.Add (call);
		public void RemoveListener (UnityAction<T0> call) => listeners.Remove (call);
		public void Invoke (T0 arg0)
		{
			persistent.ToList ().ForEach (p => p (arg0));
			listeners.ToList ().ForEach (l => l (arg0));
		}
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

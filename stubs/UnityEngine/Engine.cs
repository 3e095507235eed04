// Stand-in for the Unity engine's player loop: a plain engine written for this project, not Unity.
// Host-facing API: Engine.Step, Engine.Run and Engine.Reset. Frames are a fixed 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s on every frame, where Unity measures each frame's real duration;
		/// Time.time here also counts frames rather than elapsed clock time.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static int frameCount { get; internal set; }
		public static float time => frameCount * 0.02f;
	}

	public static class Engine
	{
		internal sealed class PendingInvoke
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at, repeat;
		}

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly Dictionary<Object, float> pendingDestroys = new Dictionary<Object, float> ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		/// <summary>Runs one frame.</summary>
		public static void Step ()
		{
			Time.frameCount++;
			SceneManagement.SceneManager.LoadPending ();
			foreach (Behaviour b in Live ())
				if (!b.started && b.enabled) {
					b.started = true;
					Call (b, "Start", null);
				}
			// FixedUpdate runs exactly once per Step, while Unity may run it zero or several times
			// in a frame to keep pace with real time.
			Phase ("FixedUpdate");
			Physics.Step ();
			Phase ("Update");
			RunInvokes ();
			RunCoroutines ();
			Phase ("LateUpdate");
			foreach (var pending in pendingDestroys.Where (p => p.Value <= Time.time).ToList ()) {
				pendingDestroys.Remove (pending.Key);
				DestroyNow (pending.Key);
			}
		}

		/// <summary>Runs frames for the given number of seconds.</summary>
		public static void Run (float seconds)
		{
			int frames = (int)Math.Round (seconds / Time.deltaTime);
			for (int i = 0; i < frames; i++)
				Step ();
		}

		/// <summary>Destroys every object and clears invokes, coroutines, scene loads and tweens.</summary>
		public static void Reset ()
		{
			// Teardown callbacks may make new objects (a singleton asked for again), so repeat.
			List<GameObject> roots;
			while ((roots = objects.Where (o => o.transform.parent == null).ToList ()).Count > 0)
				roots.ForEach (DestroyNow);
			invokes.Clear ();
			coroutines.Clear ();
			pendingDestroys.Clear ();
			SceneManagement.SceneManager.pending = null;
		}

		internal static IEnumerable<Behaviour> Live ()
		{
			return objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components).OfType<Behaviour> ().ToList ()
				.Where (b => b && b.gameObject.activeInHierarchy);
		}

		static void Phase (string name)
		{
			foreach (Behaviour b in Live ())
				if (b.started && b.enabled)
					Call (b, name, null);
		}

		static MethodInfo Find (Type type, string name)
		{
			if (!methods.TryGetValue ((type, name), out MethodInfo m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == name && x.GetParameters ().Length <= 1);
				methods [(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a method by name, as Unity's messages do; a missing method is no error.</summary>
		internal static object Call (object target, string name, object arg)
		{
			MethodInfo m = Find (target.GetType (), name);
			if (m == null)
				return null;
			try {
				return m.Invoke (target, m.GetParameters ().Length == 0 ? null : new [] { arg });
			} catch (TargetInvocationException e) {
				// Rethrows the message's exception with its original stack, so the exception ends
				// the whole Step; Unity logs an exception thrown in a message and goes on with the
				// other scripts.
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}

		internal static void Activate (Component c)
		{
			if (!(c is Behaviour b))
				return;
			if (!b.awoken) {
				b.awoken = true;
				Call (b, "Awake", null);
			}
			if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy) {
				b.enableCalled = true;
				Call (b, "OnEnable", null);
			}
		}

		internal static void Deactivate (Component c)
		{
			if (c is Behaviour b && b.enableCalled) {
				b.enableCalled = false;
				Call (b, "OnDisable", null);
			}
		}

		static List<GameObject> Subtree (GameObject go)
		{
			var list = new List<GameObject> { go };
			foreach (Transform child in go.transform)
				list.AddRange (Subtree (child.gameObject));
			return list;
		}

		/// <summary>Applies a change and runs the lifecycle of every object whose activeInHierarchy it changed.</summary>
		internal static void ChangeActive (GameObject go, Action change)
		{
			var before = Subtree (go).Select (o => (o, o.activeInHierarchy)).ToList ();
			change ();
			foreach (var (o, was) in before) {
				if (o.activeInHierarchy == was)
					continue;
				foreach (Component c in o.components.ToList ())
					if (was)
						Deactivate (c);
					else if (o.activeInHierarchy)
						Activate (c);
			}
		}

		internal static void AddToScene (GameObject root)
		{
			ChangeActive (root, () => {
				foreach (GameObject go in Subtree (root)) {
					go.inScene = true;
					objects.Add (go);
				}
			});
		}

		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			if (source.node == null)
				throw new NotSupportedException ("Instantiate needs an object built from a prefab: " + source.name);
			// The copy is rebuilt from the prefab's JSON, so changes made to the source at runtime
			// are not carried over, unlike Unity's Instantiate, which copies the object's current
			// state.
			GameObject copy = PrefabLoader.Build (source.node.Value);
			copy.name = source.name + "(Clone)";
			if (parent != null)
				copy.transform.SetParent (parent, false);
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			AddToScene (copy);
			return original is GameObject ? copy : copy.GetComponent (original.GetType ());
		}

		internal static void ScheduleDestroy (Object obj, float delay)
		{
			float at = Time.time + Math.Max (0f, delay);
			if (!pendingDestroys.TryGetValue (obj, out float old) || at < old)
				pendingDestroys [obj] = at;
		}

		internal static void DestroyNow (Object obj)
		{
			if (!obj)
				return;
			if (obj is Component c) {
				Deactivate (c);
				if (c is Behaviour b && b.awoken)
					Call (b, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove (c);
				return;
			}
			if (!(obj is GameObject go))
				return;
			List<GameObject> all = Subtree (go);
			foreach (GameObject o in all)
				foreach (Component comp in o.components.ToList ())
					Deactivate (comp);
			foreach (GameObject o in all)
				foreach (Behaviour b in o.components.OfType<Behaviour> ().ToList ())
					if (b.awoken)
						Call (b, "OnDestroy", null);
			foreach (GameObject o in all) {
				o.destroyed = true;
				o.components.ForEach (comp => comp.destroyed = true);
				objects.Remove (o);
			}
			go.transform.parent?.children.Remove (go.transform);
		}

		internal static void AddInvoke (MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add (new PendingInvoke { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}

		static void RunInvokes ()
		{
			foreach (PendingInvoke i in invokes.ToList ()) {
				if (!invokes.Contains (i) || i.at > Time.time + 1e-4f)
					continue;
				if (!i.owner) {
					invokes.Remove (i);
					continue;
				}
				if (i.repeat > 0)
					i.at += i.repeat;
				else
					invokes.Remove (i);
				Call (i.owner, i.method, null);
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add (co);
			Advance (co);
			return co;
		}

		static void Advance (Coroutine co)
		{
			if (!co.routine.MoveNext ()) {
				coroutines.Remove (co);
				return;
			}
			// Any yielded value other than WaitForSeconds, including a nested coroutine, resumes
			// on the next frame; Unity waits for a yielded coroutine to finish.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
		}

		static void RunCoroutines ()
		{
			foreach (Coroutine co in coroutines.ToList ()) {
				if (!coroutines.Contains (co) || co.resumeAt > Time.time + 1e-4f)
					continue;
				if (co.owner)
					Advance (co);
				else
					coroutines.Remove (co);
			}
		}
	}
}

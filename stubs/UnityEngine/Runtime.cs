// Stand-in for the Unity engine's runtime services (Debug, Application, Screen, PlayerPrefs) and
// the serialization attributes. Written for this project; not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine ("Log: " + message);
		public static void LogWarning (object message) => Console.WriteLine ("Warning: " + message);
		public static void LogError (object message) => Console.WriteLine ("Error: " + message);
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>Settable so that tests can play another platform.</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL: " + url);
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// Takes effect at once and ignores fullscreen, while Unity applies a resolution switch
		/// when the current frame ends.
		/// </summary>
		public static void SetResolution (int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	/// <summary>Prefs in memory, or in the JSON file named with UseFile.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int> ();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float> ();
		}

		static Store store = new Store ();
		static string file;

		public static void UseFile (string path)
		{
			file = path;
			store = File.Exists (path) ? JsonSerializer.Deserialize<Store> (File.ReadAllText (path)) : new Store ();
		}

		public static void Save ()
		{
			if (file != null)
				File.WriteAllText (file, JsonSerializer.Serialize (store));
		}

		public static int GetInt (string key, int defaultValue = 0) => store.ints.TryGetValue (key, out int v) ? v : defaultValue;
		public static float GetFloat (string key, float defaultValue = 0f) => store.floats.TryGetValue (key, out float v) ? v : defaultValue;
		/// <summary>
		/// Writes the whole store to the file on every set, while Unity defers writing until Save
		/// or quit; ints and floats live in separate maps, so one key can hold both, unlike Unity.
		/// </summary>
		public static void SetInt (string key, int value) { store.ints [key] = value; Save (); }
		public static void SetFloat (string key, float value) { store.floats [key] = value; Save (); }
	}

	[AttributeUsage (AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage (AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }
	[AttributeUsage (AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute (float min, float max) { } }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		public RequireComponent (params Type[] types) { this.types = types; }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage (AttributeTargets.Field)] public class FormerlySerializedAs : Attribute { public FormerlySerializedAs (string oldName) { } }
}

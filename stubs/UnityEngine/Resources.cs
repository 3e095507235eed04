// Stand-in for the Unity engine's Resources folder and prefab assets: prefabs are plain JSON
// files (Resources/<path>.json beside the running assembly). Written for this project; not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject> ();

		/// <summary>Builds the prefab as an asset (not in the scene, no lifecycle); null where there is no file.</summary>
		public static T Load<T> (string path) where T : Object => Load (path, typeof(T)) as T;

		internal static Object Load (string path, Type type)
		{
			if (!assets.TryGetValue (path, out GameObject root)) {
				string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists (file))
					return null;
				root = PrefabLoader.Build (JsonDocument.Parse (File.ReadAllText (file)).RootElement);
				assets [path] = root;
			}
			return type == typeof(GameObject) ? root : root.GetComponent (type);
		}
	}

	internal static class PrefabLoader
	{
		/// <summary>Builds the node's tree outside the scene; fields are set once every object exists.</summary>
		internal static GameObject Build (JsonElement node)
		{
			var fields = new List<(Component, JsonElement)> ();
			GameObject root = Create (node, fields);
			root.node = node;
			foreach (var (component, json) in fields)
				foreach (JsonProperty p in json.EnumerateObject ())
					if (p.Name != "type")
						SetMember (component, p.Name, p.Value, root);
			return root;
		}

		static GameObject Create (JsonElement node, List<(Component, JsonElement)> fields)
		{
			var go = new GameObject (node.GetProperty ("name").GetString (), Get (node, "rect")?.GetBoolean () ?? false, false);
			go.tag = Get (node, "tag")?.GetString () ?? "Untagged";
			go.activeFlag = Get (node, "active")?.GetBoolean () ?? true;
			Transform t = go.transform;
			t.localPosition = Get (node, "position") is JsonElement p ? (Vector3)Convert (p, typeof(Vector3), go) : Vector3.zero;
			t.localEulerAngles = Get (node, "rotation") is JsonElement r ? (Vector3)Convert (r, typeof(Vector3), go) : Vector3.zero;
			t.localScale = Get (node, "scale") is JsonElement s ? (Vector3)Convert (s, typeof(Vector3), go) : Vector3.one;
			var claimed = new HashSet<Component> { t };
			foreach (JsonElement c in Get (node, "components")?.EnumerateArray () ?? Enumerable.Empty<JsonElement> ()) {
				Type type = FindType (c.GetProperty ("type").GetString ());
				// A component that RequireComponent already added is taken, not added twice.
				Component component = go.components.FirstOrDefault (x => x.GetType () == type && !claimed.Contains (x)) ?? go.AddComponent (type);
				claimed.Add (component);
				fields.Add ((component, c));
			}
			foreach (JsonElement child in Get (node, "children")?.EnumerateArray () ?? Enumerable.Empty<JsonElement> ())
				Create (child, fields).transform.SetParent (t, false);
			return go;
		}

		static JsonElement? Get (JsonElement node, string name) => node.TryGetProperty (name, out JsonElement v) ? v : (JsonElement?)null;

		/// <summary>Looks in the loaded assemblies, then in those beside the running one.</summary>
		static Type FindType (string name)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType (name)).FirstOrDefault (t => t != null);
			if (type != null)
				return type;
			var loaded = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetName ().Name).ToHashSet ();
			foreach (string dll in Directory.GetFiles (AppContext.BaseDirectory, "*.dll").Where (f => !loaded.Contains (Path.GetFileNameWithoutExtension (f))))
				try {
					type ??= Assembly.LoadFrom (dll).GetType (name);
				} catch (BadImageFormatException) {
				}
			return type ?? throw new InvalidOperationException ("Prefab names an unknown type: " + name);
		}

		static void SetMember (object target, string name, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType (); t != null; t = t.BaseType) {
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				// Any field is set, whether public or private and with or without SerializeField,
				// and writable properties are set too; Unity's serializer fills only public or
				// SerializeField fields and never properties.
				if (t.GetField (name, flags) is FieldInfo f) {
					if (typeof(UnityEventBase).IsAssignableFrom (f.FieldType))
						Bind ((UnityEventBase)f.GetValue (target), value, root);
					else
						f.SetValue (target, Convert (value, f.FieldType, root));
					return;
				}
				if (t.GetProperty (name, flags) is PropertyInfo p && p.CanWrite) {
					p.SetValue (target, Convert (value, p.PropertyType, root));
					return;
				}
			}
			// A key that the script lacks is an error here, while Unity drops data for fields a
			// script no longer has; FormerlySerializedAs names are not consulted.
			throw new InvalidOperationException ($"Prefab sets {name}, which {target.GetType ()} does not have");
		}

		static GameObject At (GameObject root, string path)
		{
			if (path.StartsWith ("res:"))
				return (GameObject)Resources.Load (path.Substring (4), typeof(GameObject));
			return (path == "" ? root.transform : root.transform.Find (path))?.gameObject
				?? throw new InvalidOperationException ($"Prefab {root.name} has no object at {path}");
		}

		static object Convert (JsonElement v, Type type, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return v.GetString ();
			if (type == typeof(bool))
				return v.GetBoolean ();
			if (type.IsEnum)
				return Enum.Parse (type, v.GetString ());
			if (type.IsPrimitive)
				return System.Convert.ChangeType (v.GetDouble (), type);
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color)) {
				float[] n = v.EnumerateArray ().Select (e => e.GetSingle ()).ToArray ();
				if (type == typeof(Color))
					return new Color (n [0], n [1], n [2], n.Length > 3 ? n [3] : 1f);
				return type == typeof(Vector2) ? (object)new Vector2 (n [0], n [1]) : new Vector3 (n [0], n [1], n [2]);
			}
			if (type == typeof(GameObject))
				return At (root, v.GetString ());
			if (typeof(Component).IsAssignableFrom (type))
				return At (root, v.GetString ()).GetComponent (type);
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>)) {
				Type element = type.IsArray ? type.GetElementType () : type.GetGenericArguments () [0];
				var items = v.EnumerateArray ().Select (e => Convert (e, element, root)).ToList ();
				IList list = type.IsArray ? Array.CreateInstance (element, items.Count) : (IList)Activator.CreateInstance (type);
				for (int i = 0; i < items.Count; i++)
					if (type.IsArray)
						list [i] = items [i];
					else
						list.Add (items [i]);
				return list;
			}
			// An asset placeholder (clip, sprite, material) or a [Serializable] class.
			object obj = Activator.CreateInstance (type);
			foreach (JsonProperty p in v.EnumerateObject ())
				SetMember (obj, p.Name, p.Value, root);
			return obj;
		}

		/// <summary>Each entry calls the method on the target's component that has it, with the
		/// RectTransform at arg, or with the event's value.</summary>
		static void Bind (UnityEventBase evt, JsonElement entries, GameObject root)
		{
			foreach (JsonElement e in entries.EnumerateArray ()) {
				GameObject target = At (root, e.GetProperty ("target").GetString ());
				string method = e.GetProperty ("method").GetString ();
				Component receiver = target.components.FirstOrDefault (c => c.GetType ().GetMethod (method) != null)
					?? throw new InvalidOperationException ($"Prefab {root.name}: no {method} on {target.name}");
				Transform arg = e.TryGetProperty ("arg", out JsonElement a) ? At (root, a.GetString ()).transform : null;
				evt.persistent.Add (value => Engine.Call (receiver, method, value ?? arg));
			}
		}
	}
}

// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour). It is a plain engine written for this project, not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool (Object o) => !ReferenceEquals (o, null) && !o.destroyed;
		public static bool operator == (Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull == bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => o is Object other ? this == other : o == null && !this;
		public override int GetHashCode () => id;
		public override string ToString () => name;

		public static void Destroy (Object obj, float t = 0f)
		{
			if (obj)
				Engine.ScheduleDestroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go)
				go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T> (T original) where T : Object => (T)Engine.Clone (original, null, null, null);
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone (original, position, rotation, null);
		public static T Instantiate<T> (T original, Transform parent) where T : Object => (T)Engine.Clone (original, null, null, parent);

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T> ().FirstOrDefault ();
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.objects.Where (go => go.activeInHierarchy)
				.SelectMany (go => go.components.OfType<Object> ().Prepend (go)).OfType<T> ().Where (o => o).ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeFlag = true, inScene, keptOnLoad;
		internal System.Text.Json.JsonElement? node;
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }

		public GameObject (string name) : this (name, false, true) { }

		internal GameObject (string name, bool rect, bool inScene)
		{
			this.name = name;
			transform = (Transform)AddComponent (rect ? typeof(RectTransform) : typeof(Transform));
			if (inScene)
				Engine.AddToScene (this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => inScene && !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool CompareTag (string t) => tag == t;

		public void SetActive (bool value)
		{
			if (activeFlag != value)
				Engine.ChangeActive (this, () => activeFlag = value);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof(T));
		public Component AddComponent (Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes (typeof(RequireComponent), true))
				foreach (Type required in rc.types)
					if (!required.IsAbstract && GetComponent (required) == null)
						AddComponent (required);
			Component c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			if (activeInHierarchy)
				Engine.Activate (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault (c => (c as Object));
		public Component GetComponent (Type type) => components.FirstOrDefault (c => c && type.IsInstanceOfType (c));

		/// <summary>
		/// A tag that matches nothing gives null here, whereas Unity throws for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) => Engine.objects.FirstOrDefault (go => go.tag == tag && go.activeInHierarchy);
		/// <summary>
		/// Only the whole name is matched here, whereas Unity also accepts a path with '/' to
		/// search down the hierarchy.
		/// </summary>
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (go => go.name == name && go.activeInHierarchy);

		/// <summary>Calls the method on every behaviour of this object that has it.</summary>
		public void SendMessage (string methodName, object value = null)
		{
			foreach (Component c in components.ToArray ())
				if (c is Behaviour b && b)
					Engine.Call (b, methodName, value);
		}

		/// <summary>Calls the method on this object and its active children; no receiver is no error.</summary>
		public void BroadcastMessage (string methodName, object value = null)
		{
			if (!activeInHierarchy)
				return;
			SendMessage (methodName, value);
			foreach (Transform child in transform)
				child.gameObject.BroadcastMessage (methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public void BroadcastMessage (string methodName, object value = null) => gameObject.BroadcastMessage (methodName, value);
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool awoken, started, enableCalled;

		public bool enabled {
			get => enabledFlag;
			set {
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				if (awoken && gameObject.activeInHierarchy) {
					if (value)
						Engine.Activate (this);
					else
						Engine.Deactivate (this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke (string methodName, float time) => Engine.AddInvoke (this, methodName, time, -1f);
		public void InvokeRepeating (string methodName, float time, float repeatRate) => Engine.AddInvoke (this, methodName, time, repeatRate);
		public void CancelInvoke (string methodName) => Engine.invokes.RemoveAll (i => i.owner == this && i.method == methodName);

		public Coroutine StartCoroutine (IEnumerator routine) => Engine.StartCoroutine (this, routine, null);
		public Coroutine StartCoroutine (string methodName, object value = null)
		{
			return Engine.StartCoroutine (this, (IEnumerator)Engine.Call (this, methodName, value), methodName);
		}
		public void StopCoroutine (string methodName) => Engine.coroutines.RemoveAll (c => c.owner == this && c.methodName == methodName);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal float resumeAt;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent (value); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild (int index) => children [index];
		public IEnumerator GetEnumerator () => children.ToList ().GetEnumerator ();

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value);
		}
		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler (value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler (value); }
		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;
		public Vector3 TransformPoint (Vector3 point) => position + rotation * Vector3.Scale (lossyScale, point);
		public Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 s = lossyScale, local = Quaternion.Inverse (rotation) * (point - position);
			return new Vector3 (local.x / s.x, local.y / s.y, local.z / s.z);
		}

		public void Rotate (float x, float y, float z) => localRotation = localRotation * Quaternion.Euler (x, y, z);
		public void LookAt (Transform target) => rotation = Quaternion.LookRotation (target.position - position);

		public Transform Find (string path)
		{
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void SetParent (Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Engine.ChangeActive (gameObject, () => {
				parentTransform?.children.Remove (this);
				parentTransform = newParent;
				newParent?.children.Add (this);
			});
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				localScale = new Vector3 (scale.x / p.x, scale.y / p.y, scale.z / p.z);
			}
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Here anchoredPosition is simply the local position, whereas in Unity it is measured from
		/// the anchor reference point, so the two differ unless the anchors sit at the parent's
		/// pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3 (value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
	}
}

// Stand-in for the Unity engine's physics: plain velocity moves and bounding-sphere contacts,
// written for this project; not Unity's solver (no gravity, no forces beyond AddForce).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		/// <summary>
		/// Adds the force straight to velocity and ignores mass and frame time, unlike Unity's
		/// default force mode.
		/// </summary>
		public void AddForce (Vector3 force) => velocity += force;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
		internal virtual float Extent => 0f;
		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody> () is Rigidbody rb && rb)
						return rb;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override float Extent => System.Math.Max (size.x, System.Math.Max (size.y, size.z)) / 2f;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Extent => radius;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	internal static class Physics
	{
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)> ();

		internal static void Step ()
		{
			foreach (Rigidbody rb in Engine.objects.Where (go => go.activeInHierarchy).Select (go => go.GetComponent<Rigidbody> ()).Where (rb => rb != null).ToList ())
				if (!rb.isKinematic)
					rb.transform.position += rb.velocity * Time.fixedDeltaTime;

			var shapes = Engine.Live ().OfType<Collider> ().Where (c => c.enabled).Select (c => {
				Vector3 s = c.transform.localScale;
				return (c, c.transform.position, c.Extent * System.Math.Max (s.x, System.Math.Max (s.y, s.z)), c.attachedRigidbody != null);
			}).ToList ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < shapes.Count; i++)
				for (int j = i + 1; j < shapes.Count; j++) {
					var a = shapes [i];
					var b = shapes [j];
					if ((a.Item4 || b.Item4) && a.c.gameObject != b.c.gameObject && Vector3.Distance (a.Item2, b.Item2) < a.Item3 + b.Item3)
						now.Add (a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
				}
			foreach (var pair in now.Where (p => !contacts.Contains (p)).ToList ())
				Send (pair, "Enter");
			// A pair also gets Exit when one of its colliders was destroyed or disabled, which
			// Unity does not send in that case.
			foreach (var pair in contacts.Where (p => !now.Contains (p)).ToList ())
				Send (pair, "Exit");
			contacts = now;
		}

		static void Send ((Collider, Collider) pair, string when)
		{
			bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
			foreach (var (self, other) in new [] { pair, (pair.Item2, pair.Item1) })
				if (self)
					self.gameObject.SendMessage (trigger ? "OnTrigger" + when : "OnCollision" + when,
						trigger ? (object)other : new Collision { collider = other });
		}
	}
}

// Stand-in for the Unity engine: physics (raycasts, overlap queries, the physics step, contact messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }

		public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }
	}

	public struct RaycastHit
	{
		Collider hitCollider;
		Vector3 hitPoint;

		internal RaycastHit(Collider collider, Vector3 point)
		{
			hitCollider = collider; hitPoint = point;
		}

		public Vector3 point { get { return hitPoint; } set { hitPoint = value; } }
		public Collider collider { get { return hitCollider; } }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point) { this.point = point; }

		public Vector3 point { get; }
	}

	/// <summary>What a script's OnCollisionEnter/Exit receives: the other side of the contact.</summary>
	public class Collision
	{
		internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
		{
			collider = other;
			rigidbody = other.attachedRigidbody;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public Collider collider { get; }
		public Rigidbody rigidbody { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
		/// <summary>The other body's velocity minus this one's.</summary>
		public Vector3 relativeVelocity { get; }
		public ContactPoint[] contacts { get; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		/// <summary>Overlap smaller than this counts as touching, not as penetration.</summary>
		const float Eps = 1e-3f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>Pairs of colliders in contact after the last step (true for a trigger contact).</summary>
		[NonSerialized] static readonly Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>();

		static Physics()
		{
			Engine.ResetHooks += () =>
			{
				contacts.Clear();
				gravity = new Vector3(0f, -9.81f, 0f);
			};
		}

		/// <summary>Enabled colliders on active scene objects.</summary>
		internal static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabledRaw) list.Add(c);
			return list;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out _, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		/// <summary>The nearest collider (triggers too) on a layer in the mask along the ray, within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			if (ray.direction == Vector3.zero) return false;
			bool found = false;
			foreach (var c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.RayTest(ray, out var d) || d > distance) continue;
				distance = d;
				hitInfo = new RaycastHit(c, ray.GetPoint(d));
				found = true;
			}
			return found;
		}

		/// <summary>Colliders on a layer in the mask whose bounds reach into or touch the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (var c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if ((c.bounds.ClosestPoint(position) - position).magnitude <= radius + Eps) list.Add(c);
			}
			return list.ToArray();
		}

		/// <summary>One physics step, run by the engine after each FixedUpdate.</summary>
		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			if (dt <= 0f) return;
			var colliders = LiveColliders();
			var owners = colliders.ConvertAll(c => c.attachedRigidbody);
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody))) rb.Step(dt, colliders, owners);
			colliders = LiveColliders();
			UpdateContacts(colliders, colliders.ConvertAll(c => c.attachedRigidbody));
		}

		/// <summary>Whether box a moving by d first touches box s (t in [0, 1] of the move, along axis); starting deep inside s is no hit.</summary>
		internal static bool Sweep(Bounds a, Vector3 d, Bounds s, out float t, out int axis)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			t = 0; axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float a0 = a.min[i], a1 = a.max[i], s0 = s.min[i], s1 = s.max[i], v = d[i];
				if (Mathf.Abs(v) < 1e-9f)
				{
					if (a1 <= s0 + Eps || a0 >= s1 - Eps) return false;
					continue;
				}
				float tin = v > 0 ? (s0 - a1) / v : (s1 - a0) / v;
				float tout = v > 0 ? (s1 - a0) / v : (s0 - a1) / v;
				if (tin > enter) { enter = tin; axis = i; }
				exit = Mathf.Min(exit, tout);
			}
			if (axis < 0 || enter >= exit || enter > 1f || exit <= 0f) return false;
			if (enter < 0f)
			{
				if (-enter * Mathf.Abs(d[axis]) > Eps) return false;
				enter = 0f;
			}
			t = enter;
			return true;
		}

		static bool Penetrates(Bounds a, Bounds s)
		{
			for (int i = 0; i < 3; i++)
				if (Mathf.Min(a.max[i] - s.min[i], s.max[i] - a.min[i]) <= Eps) return false;
			return true;
		}

		/// <summary>
		/// Moves a body's box by delta among solid colliders: first out of any it starts inside (the shortest way),
		/// then along the move, stopping at each face it meets and sliding along it. Returns the applied move;
		/// the velocity loses the parts going into faces; ground is the collider it rests on, if any.
		/// </summary>
		internal static Vector3 Move(Bounds box, Vector3 delta, List<Collider> solids, ref Vector3 velocity, out Collider ground)
		{
			ground = null;
			var moved = Vector3.zero;
			var boxes = solids.ConvertAll(c => c.bounds);
			for (int k = 0; k < boxes.Count; k++)
			{
				var s = boxes[k];
				if (!Penetrates(box, s)) continue;
				int axis = 0;
				float push = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float up = s.max[i] - box.min[i], down = s.min[i] - box.max[i];
					if (up < Mathf.Abs(push)) { push = up; axis = i; }
					if (-down < Mathf.Abs(push)) { push = down; axis = i; }
				}
				var p = Vector3.zero;
				p[axis] = push;
				box.center += p;
				moved += p;
				if (velocity[axis] * push < 0) velocity[axis] = 0;
				if (axis == 1 && push > 0) ground = solids[k];
			}
			var rem = delta;
			for (int iter = 0; iter < 4 && rem.sqrMagnitude > 0f; iter++)
			{
				float best = 2f;
				int bestAxis = -1, bestK = -1;
				for (int k = 0; k < boxes.Count; k++)
					if (Sweep(box, rem, boxes[k], out var t, out var axis) && t < best) { best = t; bestAxis = axis; bestK = k; }
				if (bestAxis < 0)
				{
					box.center += rem;
					moved += rem;
					break;
				}
				var step = rem * best;
				box.center += step;
				moved += step;
				var s = boxes[bestK];
				float snap = rem[bestAxis] < 0 ? s.max[bestAxis] - box.min[bestAxis] : s.min[bestAxis] - box.max[bestAxis];
				var c = box.center;
				c[bestAxis] += snap;
				box.center = c;
				moved[bestAxis] += snap;
				if (velocity[bestAxis] * rem[bestAxis] > 0) velocity[bestAxis] = 0;
				if (bestAxis == 1 && rem.y < 0) ground = solids[bestK];
				rem *= 1f - best;
				rem[bestAxis] = 0;
			}
			return moved;
		}

		/// <summary>The middle of where two boxes meet.</summary>
		internal static Vector3 ContactCenter(Bounds a, Bounds b)
		{
			return (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
		}

		static bool Touching(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] > b.max[i] + Eps || b.min[i] > a.max[i] + Eps) return false;
			return true;
		}

		/// <summary>A pair of colliders, in either order, compared by reference.</summary>
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		/// <summary>
		/// Finds which pairs touch now (at least one rigidbody; a collision needs a non-kinematic one; pairs whose
		/// bodies all sleep keep their state), then sends Exit for pairs that parted and Enter for new ones.
		/// A collider that went away (destroyed, disabled, inactive) drops its pairs without a message.
		/// </summary>
		static void UpdateContacts(List<Collider> colliders, List<Rigidbody> owners)
		{
			var now = new Dictionary<Pair, bool>();
			var boxes = colliders.ConvertAll(c => c.bounds);
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Rigidbody ra = owners[i], rb = owners[j];
					if (ra == null && rb == null || ra != null && ReferenceEquals(ra, rb)) continue;
					var pair = new Pair(colliders[i], colliders[j]);
					if ((ra == null || ra.Asleep) && (rb == null || rb.Asleep))
					{
						if (contacts.TryGetValue(pair, out var kept)) now[pair] = kept;
						continue;
					}
					bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (Touching(boxes[i], boxes[j])) now[pair] = trigger;
				}
			var live = new HashSet<Collider>(colliders, ReferenceEqualityComparer.Instance);
			var events = new List<KeyValuePair<Pair, int>>();
			foreach (var old in contacts)
			{
				bool still = now.TryGetValue(old.Key, out var kind);
				if (still && kind == old.Value) continue;
				if (live.Contains(old.Key.a) && live.Contains(old.Key.b)) events.Add(new KeyValuePair<Pair, int>(old.Key, old.Value ? 0 : 1));
			}
			foreach (var cur in now)
			{
				if (contacts.TryGetValue(cur.Key, out var kind) && kind == cur.Value) continue;
				events.Add(new KeyValuePair<Pair, int>(cur.Key, cur.Value ? 2 : 3));
			}
			contacts.Clear();
			foreach (var cur in now) contacts.Add(cur.Key, cur.Value);
			foreach (var e in events)
			{
				var a = e.Key.a; var b = e.Key.b;
				switch (e.Value)
				{
					case 0: Send(a, b, "OnTriggerExit", true, false); Send(b, a, "OnTriggerExit", true, false); break;
					case 1: Send(a, b, "OnCollisionExit", false, false); Send(b, a, "OnCollisionExit", false, false); break;
					case 2: Send(a, b, "OnTriggerEnter", true, true); Send(b, a, "OnTriggerEnter", true, true); break;
					default:
						Wake(a, b); Wake(b, a);
						Send(a, b, "OnCollisionEnter", false, true); Send(b, a, "OnCollisionEnter", false, true);
						break;
				}
			}
		}

		/// <summary>A body that sleeps wakes when an awake body runs into it.</summary>
		static void Wake(Collider self, Collider other)
		{
			var body = self.attachedRigidbody;
			var by = other.attachedRigidbody;
			if (body != null && body.Asleep && by != null && !by.Asleep) body.WakeUp();
		}

		/// <summary>Sends the message to the scripts on self's object and on its rigidbody's object, if that is another one.</summary>
		static void Send(Collider self, Collider other, string message, bool trigger, bool enter)
		{
			if (self.destroyed || other.destroyed) return;
			var selfBody = self.attachedRigidbody;
			object arg = other;
			if (!trigger)
			{
				var otherBody = other.attachedRigidbody;
				var rel = (otherBody != null ? otherBody.stepVelocity : Vector3.zero) - (selfBody != null ? selfBody.stepVelocity : Vector3.zero);
				var points = new ContactPoint[0];
				if (enter) points = new[] { new ContactPoint(ContactCenter(self.bounds, other.bounds)) };
				arg = new Collision(other, rel, points);
			}
			SendTo(self.gameObject, message, arg);
			if (selfBody != null && !ReferenceEquals(selfBody.gameObject, self.gameObject)) SendTo(selfBody.gameObject, message, arg);
		}

		/// <summary>Contact messages reach disabled scripts too, as in Unity.</summary>
		static void SendTo(GameObject go, string message, object arg)
		{
			if (go == null) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, message, arg);
		}
	}
}

// Stand-in for the Unity engine: colliders (tested as world axis-aligned boxes) and physic materials.

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;

		public PhysicMaterial(string name) { this.name = name; }
	}

	/// <summary>A collider; used directly (a RequireComponent of Collider) it is a unit box on its object.</summary>
	public class Collider : Component
	{
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		PhysicMaterial ownMaterial;

		/// <summary>The collider's own copy of its shared material, made on first use and then shared no more.</summary>
		public PhysicMaterial material
		{
			get
			{
				if (ownMaterial == null || !ReferenceEquals(ownMaterial, sharedMaterial))
				{
					var source = sharedMaterial;
					ownMaterial = new PhysicMaterial((source != null ? source.name : "Default") + " (Instance)");
					if (source != null)
					{
						ownMaterial.dynamicFriction = source.dynamicFriction;
						ownMaterial.staticFriction = source.staticFriction;
					}
					sharedMaterial = ownMaterial;
				}
				return ownMaterial;
			}
		}

		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		/// <summary>World axis-aligned box around the collider.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		internal float Friction { get { return sharedMaterial != null ? sharedMaterial.dynamicFriction : 0.6f; } }

		internal virtual Bounds WorldBounds() { return BoxBounds(Vector3.zero, Vector3.one); }

		/// <summary>The world box around a local box (center, size) turned and scaled with the transform.</summary>
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			var t = transform;
			var half = Vector3.Scale(size * 0.5f, t.lossyScale);
			var rot = t.rotation;
			var ax = Abs(rot * new Vector3(half.x, 0, 0));
			var ay = Abs(rot * new Vector3(0, half.y, 0));
			var az = Abs(rot * new Vector3(0, 0, half.z));
			return new Bounds(t.TransformPoint(center), (ax + ay + az) * 2f);
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		/// <summary>Ray against the collider; a ray that starts inside does not hit it.</summary>
		internal virtual bool RayTest(Ray ray, out float distance)
		{
			var b = bounds;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out distance)) { distance = 0; return false; }
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds WorldBounds() { return BoxBounds(center, size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		float WorldRadius
		{
			get
			{
				var s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); }

		internal override bool RayTest(Ray ray, out float distance)
		{
			var c = transform.TransformPoint(center);
			float r = WorldRadius;
			var oc = ray.origin - c;
			distance = 0;
			float c2 = oc.sqrMagnitude - r * r;
			if (c2 <= 0f) return false;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - c2;
			if (disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f) return false;
			distance = t;
			return true;
		}
	}
}

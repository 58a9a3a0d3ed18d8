// Stand-in for the Unity engine: rigidbodies (velocity, forces, gravity, drag, stopped by and resting on solid colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		[NonSerialized] Vector3 vel, angVel;
		[NonSerialized] bool sleeping;
		[NonSerialized] Vector3? moveTarget;
		[NonSerialized] Quaternion? moveRotation;
		/// <summary>The velocity this body had in the last step, including MovePosition moves; used for contacts.</summary>
		[NonSerialized] internal Vector3 stepVelocity;

		public Vector3 velocity { get { return vel; } set { vel = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return angVel; } set { angVel = value; sleeping = false; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		/// <summary>Moves the body to the position in the next physics step (blocked by solid colliders unless kinematic).</summary>
		public void MovePosition(Vector3 position) { moveTarget = position; sleeping = false; }

		public void MoveRotation(Quaternion rot) { moveRotation = rot; sleeping = false; }

		public void Sleep() { sleeping = true; vel = angVel = Vector3.zero; }

		public void WakeUp() { sleeping = false; }

		internal bool Asleep { get { return sleeping; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			vel += Change(force, mode);
			sleeping = false;
		}

		/// <summary>The velocity change a force gives in one physics step.</summary>
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return force / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				case ForceMode.Impulse: return force / m;
				default: return force;
			}
		}

		/// <summary>A force at a point also turns the body (unit inertia per unit of mass, about its position).</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			vel += Change(force, mode);
			angVel += Change(Vector3.Cross(position - transform.position, force), mode);
			sleeping = false;
		}

		/// <summary>Pushes away from the point (moved down by upwardsModifier), fading linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			bool solid = OwnBounds(Physics.LiveColliders(), out var box);
			var center = solid ? box.center : transform.position;
			float dist = Vector3.Distance(solid ? box.ClosestPoint(explosionPosition) : center, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			var dir = (center - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
			if (dir == Vector3.zero) dir = Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}

		/// <summary>Casts the body's solid colliders along the direction; true with the nearest collider it would touch.</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity)
		{
			hitInfo = new RaycastHit();
			var all = Physics.LiveColliders();
			Bounds box;
			var dir = direction.normalized;
			if (dir == Vector3.zero || !OwnBounds(all, out box)) return false;
			distance = Mathf.Min(distance, 1e5f);
			var d = dir * distance;
			float best = float.PositiveInfinity;
			foreach (var c in all)
			{
				if (c.isTrigger || ReferenceEquals(c.attachedRigidbody, this)) continue;
				var b = c.bounds;
				if (!Physics.Sweep(box, d, b, out var t, out _) || t * distance >= best) continue;
				best = t * distance;
				var moved = box;
				moved.center += d * t;
				hitInfo = new RaycastHit(c, Physics.ContactCenter(moved, b));
			}
			return best < float.PositiveInfinity;
		}

		/// <summary>The box around this body's solid colliders.</summary>
		bool OwnBounds(List<Collider> all, out Bounds box)
		{
			box = new Bounds();
			bool any = false;
			foreach (var c in all)
			{
				if (c.isTrigger || !ReferenceEquals(c.attachedRigidbody, this)) continue;
				if (any) box.Encapsulate(c.bounds); else { box = c.bounds; any = true; }
			}
			return any;
		}

		/// <summary>One physics step: pending moves, gravity, drag, velocity, then stop against (or out of) other solid colliders, other bodies' too.</summary>
		internal void Step(float dt, List<Collider> colliders, List<Rigidbody> owners)
		{
			stepVelocity = Vector3.zero;
			var t = transform;
			var start = t.position;
			var delta = moveTarget.HasValue ? moveTarget.Value - start : Vector3.zero;
			if (moveRotation.HasValue) t.rotation = moveRotation.Value;
			moveTarget = null;
			moveRotation = null;
			if (isKinematic)
			{
				t.position = start + delta;
				stepVelocity = delta / dt;
				return;
			}
			if (sleeping) return;
			if (useGravity) vel += Physics.gravity * dt;
			vel *= 1f / (1f + Mathf.Max(drag, 0f) * dt);
			angVel *= 1f / (1f + Mathf.Max(angularDrag, 0f) * dt);
			Freeze();
			if (angVel.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(angVel.magnitude * dt * Mathf.Rad2Deg, angVel) * t.rotation;
			delta += vel * dt;
			stepVelocity = delta / dt;

			var box = new Bounds();
			bool any = false;
			float friction = 0.6f;
			var solids = new List<Collider>();
			for (int i = 0; i < colliders.Count; i++)
			{
				var c = colliders[i];
				if (c.isTrigger) continue;
				if (ReferenceEquals(owners[i], this))
				{
					if (any) box.Encapsulate(c.bounds); else { box = c.bounds; any = true; friction = c.Friction; }
				}
				else solids.Add(c);
			}
			if (!any) { t.position = start + delta; return; }
			var moved = Physics.Move(box, delta, solids, ref vel, out var ground);
			t.position = start + moved;
			if (ground != null)
			{
				float slow = (friction + ground.Friction) * 0.5f * Physics.gravity.magnitude * dt;
				var flat = new Vector3(vel.x, 0, vel.z);
				flat = flat.magnitude <= slow ? Vector3.zero : flat - flat.normalized * slow;
				vel = new Vector3(flat.x, vel.y, flat.z);
			}
		}

		void Freeze()
		{
			var c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) vel.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) vel.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) vel.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angVel.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angVel.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angVel.z = 0;
		}
	}
}

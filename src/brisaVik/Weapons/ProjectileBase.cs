/*
 * Moves a projectile along its forward axis through its rigidbody until it collides or outlives
 * lifeTime. On a collision it damages each DestroyableObject on colliders inside its sphere
 * collider's radius, then dies. Dying spawns an optional effect and despawns into GameRoot's pool
 * when the object came from it, or destroys it otherwise. Launch must be called first, since
 * lifetime counts from launchTime.
 */
using UnityEngine;

namespace brisaVik.Weapons {
	public class ProjectileBase : MonoBehaviour {

		public float lifeTime = 3f;
		public float flySpeed = 1f;
		public int damage;
		private float launchTime;
		
		public GameObject dieEffectPrefab;
		public GameManager.DamageType damageType = GameManager.DamageType.Push;
		
		bool isDead = false;
		
		/// <summary>
		/// Pooled instances are re-enabled on reuse, so the dead flag has to be cleared here.
		/// </summary>
		void OnEnable() {
			this.isDead = false;
		}
		
		public void Launch(Vector3 from, Vector3 direction) {
			this.transform.position = from;
			this.transform.rotation = Quaternion.LookRotation(direction);
			this.launchTime = Time.time;
		}
		
		
		void FixedUpdate() {
			if (Time.time - this.launchTime >= this.lifeTime) {
				Die();
				return;
			}
			
			// Moves flySpeed units per second, scaled by the fixed timestep; a speed of 10 moves
			// 0.2 units per 0.02 s step.
			this.rigidbody.MovePosition(this.transform.position + this.transform.forward * this.flySpeed * Time.fixedDeltaTime);
		}
		
		private void Die() {
			if (GameRoot.instance != null && GameRoot.Game.defaultSpawnPool.IsSpawned(this.transform)) {
				if (this.dieEffectPrefab != null) {
					GameRoot.Game.defaultSpawnPool.Spawn(this.dieEffectPrefab.transform, this.transform.position, this.dieEffectPrefab.transform.rotation);
				}
				GameRoot.Game.defaultSpawnPool.Despawn(this.transform);
			} else {
				if (this.dieEffectPrefab != null) {
					Instantiate(this.dieEffectPrefab, this.transform.position, this.dieEffectPrefab.transform.rotation);
				}
				Destroy(this.gameObject);
			}
			// The flag stops a later collision callback from dealing damage or despawning a second
			// time.
			this.isDead = true;
		}
		
		void OnCollisionEnter(Collision collisionInfo) {
			if (this.isDead) {
				return;
			}

		
			// The collider must be a SphereCollider or the cast throws. Only components on each
			// collider itself are checked, without a parent lookup or a duplicate check.
			Collider[] colliders = Physics.OverlapSphere(this.transform.position, ((SphereCollider)this.collider).radius);

			foreach (Collider collider in colliders) {
				DestroyableObject destroyable = collider.GetComponent<DestroyableObject>();
				if (destroyable != null) {
					destroyable.ApplyDamage(this.damage, this.gameObject);
				}
			}
			
			this.Die();
		}
	}
}

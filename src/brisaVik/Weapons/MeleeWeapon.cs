/*
 * Runs a melee swing as a timed series of attack points. DoAttack resets the index and raises the
 * attacking flag, then Update fires each point in array order once its time offset past
 * lastUseTime has elapsed. Each point damages every DestroyableObject within its radius around the
 * weapon once, crediting weaponOwner, and plays the sound.
 */
using UnityEngine;

namespace brisaVik.Weapons {
	public class MeleeWeapon : AbstractWeapon {
		/// <summary>
		/// time is seconds after lastUseTime, distance is the sphere radius, and damage is
		/// truncated to int when applied.
		/// </summary>
		[System.Serializable]
		public class WeaponAttackPoint {
			public float time;
			public GameManager.DamageType damageType;
			public float damage;
			public float distance;
		}

		public WeaponAttackPoint[] attacks;

		private int attackPoint;
		private bool attacking;
		public GameObject weaponOwner;

		protected override void DoAttack() {
			this.attackPoint = 0;
			this.attacking = true;
		}

		private void Update() {
			if (!this.attacking) {
				return;
			}
				
			// Once every point has fired, the swing ends and the flag is cleared.
			if (this.attackPoint >= this.attacks.Length) {
				this.attacking = false;
				return;
			}
			
			WeaponAttackPoint point = this.attacks[this.attackPoint];
			// At most one point fires per frame, so points with equal times fire on consecutive
			// frames. With times 0.1 and 0.3, the first fires about 0.1 s after use and the second
			// about 0.3 s after.
			if (Time.time - this.lastUseTime > point.time) {
				this.PerformAttack(point);
				this.attackPoint++;
			}			
		}
		
		private void PerformAttack(WeaponAttackPoint point) {
			// No damage is dealt once the game has ended; without a GameRoot the check is skipped.
			if (GameRoot.instance != null && GameRoot.Game.gameEnded) {
				return;
			}
			
			Collider[] cs = Physics.OverlapSphere(this.transform.position, point.distance);
			if (cs.Length == 0) {
				return;
			}
			
			// The list keeps an object with several colliders, found directly or through a parent,
			// from being damaged more than once per point.
			System.Collections.Generic.List<DestroyableObject> hit = new System.Collections.Generic.List<DestroyableObject>();
			foreach (Collider c in cs) {
				DestroyableObject destroyable = c.GetComponent<DestroyableObject>();
				if (destroyable == null) {
					destroyable = c.GetComponentInParent<DestroyableObject>();
				}
				if (destroyable == null || hit.Contains(destroyable)) {
					continue;
				}
				hit.Add(destroyable);
		
				destroyable.ApplyDamage((int)point.damage, weaponOwner);
			}	
			
			// The sound only plays when something overlapped, because an empty overlap returned
			// earlier.
			if (this.audio != null &&  this.sound != null)
				this.audio.PlayOneShot(this.sound);
		}
		
		void OnDrawGizmos() {
			// Editor gizmos draw at most five radii, one color per attack point in order.
			Color[] colors = new Color[] {Color.red, Color.grey, Color.blue, Color.yellow, Color.cyan};
			int maxPoints = Mathf.Min(this.attacks.Length, colors.Length);
			for(int i = 0; i < maxPoints; i++) {
				Gizmos.color = colors[i];
				Gizmos.DrawWireSphere(this.transform.position, this.attacks[i].distance);	
			}
		}
	}
}

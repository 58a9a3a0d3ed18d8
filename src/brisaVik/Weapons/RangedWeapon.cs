/*
 * Fires one projectile per attack from the first launch point. It takes the projectile from
 * GameRoot's spawn pool when a GameRoot exists and instantiates it otherwise. Orientation chooses
 * the launch point's forward or the weapon's own forward as the direction.
 */
using UnityEngine;

namespace brisaVik.Weapons {
	public class RangedWeapon : AbstractWeapon {
		public enum Orientation {
			Local,
			Weapon
		}
		
		public ProjectileBase projectilePrefab;
		public Orientation orientation;
		public Transform[] launchPoints;
		
		private Transform launchPoint;	
		
		
		protected override void DoAttack() {
			// Only the first launch point is used; an empty array throws here.
			this.launchPoint = this.launchPoints[0];
			
			GameObject projectile = null;
			
			if (GameRoot.instance == null) {		
				projectile = (GameObject)Instantiate(this.projectilePrefab.gameObject);
			} else {
				projectile = GameRoot.Game.defaultSpawnPool.Spawn(this.projectilePrefab.transform).gameObject;
			}
			
			Vector3 forward = this.orientation == Orientation.Local ? this.launchPoint.forward : this.transform.forward;
			projectile.GetComponent<ProjectileBase>().Launch(this.launchPoint.position, forward);
		}
		
		/// <summary>
		/// Always reports the player as in range.
		/// </summary>
		public override bool isPlayerInRange {
			get { return true; }
		}	
	}
}

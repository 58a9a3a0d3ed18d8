/*
 * Keeps a body still until a player touch or a hard enough hit, then hands it and the listed child
 * bodies to physics, once per enable.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class WakeOnTouch : MonoBehaviour {
    private bool activated = false;
	public Rigidbody [] activateChildren;

	#region Unity
	void OnEnable() {
		activated = false;
	}

	void OnCollisionEnter(Collision collision) {

		if (!enabled || activated) {
			return;
		}

		// Contacts that are not the player wake it only above
		// Config.MinCollisionPowerForNonPlayerObject relative speed.
		if (collision.gameObject.tag == "Player" || collision.relativeVelocity.magnitude > Config.MinCollisionPowerForNonPlayerObject) {
			// body wake
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			
			// note we was activated
			activated = true;

			// stop animations
			if (animation != null) {
				animation.Stop();
			}
			
			Animator an = GetComponent<Animator>();
			
			if (an) {
				an.StopPlayback();
				an.enabled = false;
				
				// Bodies with an Animator also get a push of strength 100 from the first contact
				// point.
				rigidbody.AddExplosionForce(100f, collision.contacts[0].point, 1f, -0.5f);
			}

			foreach (var body in activateChildren) {
				// suppress errors
				if (body == null) {
					continue;
				}

				// wake
				body.isKinematic = false;
				body.useGravity = true;
			}
		}
	}
	#endregion
}

/*
 * Each frame this picks a ScoringObject that is in range, in front and not yet activated. Activate
 * then triggers it on demand, passing this object's own collider as the touching one.
 */
using UnityEngine;

public class ScoringObjectActivator : MonoBehaviour {
	public LayerMask layerMask;
	public float activationRange = 3f;
	public float activationHeading = 0.5f;

	private ScoringObject activeObject;

	public void Activate() {
		if (activeObject != null && !activeObject.activated) {
			activeObject.ActivateScoringObject(collider, activeObject.transform.position);
		}
	}

	public bool canActivate {
		get {
			return activeObject != null;
		}
	}

	void Update() {
		activeObject = null;

		Vector3 pos = collider.bounds.center;
		var objects = Physics.OverlapSphere(pos, activationRange, layerMask);

		if (objects != null && (objects.Length > 0)) {
			// найти объекты, находящиеся впереди
			foreach (var other in objects) {
				// направление на объект
				var direction = (other.transform.position - pos).normalized;
				
				// Both vectors are unit length, so the dot is the cosine of the angle. A heading
				// of 0.5 accepts objects within 60 degrees of forward.
				if (Vector3.Dot(direction, transform.forward) < activationHeading) {
					continue;
				}

				var scoringObject = other.transform.GetComponent<ScoringObject>();

				if (scoringObject.activated) {
					continue;
				}

				// Later candidates overwrite earlier ones, so the last qualifying collider in the
				// overlap result wins.
				activeObject = scoringObject;
			}
		}
	}

	void OnDrawGizmos() {
		if (activeObject != null) {
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(activeObject.transform.position, 1f);
		}
	}
}

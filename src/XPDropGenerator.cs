/*
 * Turns hits on a sibling DestroyableObject and activations of a sibling ScoringObject into owed
 * XP. Update pays it out through GenerateXPDrop a random chunk at a time, or all at once when the
 * scoring object destroys itself.
 */
using UnityEngine;

public class XPDropGenerator : MonoBehaviour {
	private ScoringObject scoringObject;
	private DestroyableObject destroyableObject;

	public int xpMin;
	public int xpMax = 2;

	private int xpLeft;
	public float delayBetweenDrops = 0.1f;
	private float lastDropTime;

	private Vector3 dropPoint;

	#region Unity
	void OnEnable() {
		scoringObject = GetComponent<ScoringObject>();

		if (scoringObject != null) {
			scoringObject.onObjectActivated += HandleonObjectActicated;
		}

		destroyableObject = GetComponent<DestroyableObject>();

		if (destroyableObject != null) {
			destroyableObject.onObjectHit += HandleonObjectHit;
		}
	}

	void HandleonObjectHit (DestroyableObject obj, GameObject source)
	{
		dropPoint = (scoringObject != null) ? scoringObject.position : transform.position;
		// Integer Random.Range excludes the maximum, so the defaults of 0 and 2 add 0 or 1.
		xpLeft += Random.Range(xpMin, xpMax);
	}

	void HandleonObjectActicated (ScoringObject self)
	{
		dropPoint = scoringObject.position;
		xpLeft += Random.Range(xpMin, xpMax);

		if (scoringObject.destroyOnActivate) {
			// A destroyed object can't keep dripping, so all pending XP goes out in one drop.
			GameRoot.Game.GenerateXPDrop(xpLeft, dropPoint);
			xpLeft = 0;
		}
	}

	void OnDisable() {
		if (scoringObject != null) {
			scoringObject.onObjectActivated -= HandleonObjectActicated;
		}

		if (destroyableObject != null) {
			destroyableObject.onObjectHit -= HandleonObjectHit;
		}
	}
	
	void Update () {
		if ((xpLeft > 0) && (Time.time - lastDropTime >= delayBetweenDrops)) {
			lastDropTime = Time.time;
			// The upper bound is exclusive, so with 5 owed a drop is 1 to 4. With 1 owed, min
			// equals max and 1 drops.
			int drop = Random.Range(1, xpLeft);
			xpLeft -= drop;

			GameRoot.Game.GenerateXPDrop(drop, dropPoint);
		}
	}
	#endregion
}

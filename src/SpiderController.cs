using UnityEngine;

/// <summary>
/// Walks between walkPoints in a loop, turning in place before each straight move, while its
/// Rigidbody stays kinematic.
/// </summary>
[RequireComponent (typeof(Rigidbody))]
public class SpiderController : MonoBehaviour 
{
	public Transform[] walkPoints;
	public float walkSpeed = 5f;
	public float turnSpeed = 10f;
	
	private int targetPointIndex = 0;
	private Transform targetPoint;

	void Start () 
	{
		// The object is destroyed at end of frame, so stop Update and return before the points are read.
		if(walkPoints.Length < 2)
		{
			Debug.LogWarning("SpiderController > need at least 2 points to play");
			MonoBehaviour.Destroy(gameObject);
			enabled = false;
			return;
		}
		
		targetPoint = walkPoints[targetPointIndex];
	}

	void Update () 
	{
		// Once physics takes over, only this script is removed, and the body falls freely.
		if(rigidbody.isKinematic == false) {
			Destroy(this);
			return;
		}
		
		Vector3 delta = (targetPoint.position - transform.position).normalized;
		
		float turnAngle = Vector3.Angle(delta, transform.forward);
		// Moves only when facing the target within 0.1°, so the walk always runs along a straight
		// line.
		if(Mathf.Abs(turnAngle) > 0.1f)
		{
			transform.rotation = 
				Quaternion.RotateTowards(
					transform.rotation, 
					Quaternion.LookRotation(delta), 
					turnSpeed * Time.deltaTime);
		}
		else
		{
			transform.position += transform.forward * walkSpeed * Time.deltaTime;
			// The arrival radius is this frame's step, so a long frame cannot step past the point.
			if(Vector3.Distance(transform.position, targetPoint.position) < walkSpeed * Time.deltaTime)
			{
				targetPointIndex++;
				if(targetPointIndex >= walkPoints.Length)
				{
					// After the last point, the walk wraps around to the first.
					targetPointIndex = 0;
				}
				
				targetPoint = walkPoints[targetPointIndex];
			}
		}
	}
}

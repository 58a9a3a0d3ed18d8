/*
 * Pushes its own rigidbody with a fixed force when hit by an object whose tag is in tagFilter. The
 * force is turned about the vertical axis by the angle between the hitter's rotation and a
 * one-degree turn about x.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class KickOnTouch : MonoBehaviour
{
	public Vector3 force;
	public ForceMode forceMode;
	public string[] tagFilter = new string[] { "Player" };
	
	void OnCollisionEnter(Collision collision)
	{
		if (ProcessTagFilter(collision.gameObject.tag))
		{
			// Quaternion.Angle is never negative, so the force only turns one way around up, by 0
			// to 180 degrees.
			float ang = Quaternion.Angle(Quaternion.Euler(Vector3.right), collision.transform.rotation);
			this.rigidbody.AddForce(Quaternion.AngleAxis(ang, Vector3.up) * force, forceMode);
		}
	}
	
	/// <summary>
	/// Each entry is compared as an exact, case-sensitive match, and an empty filter rejects every
	/// collision.
	/// </summary>
	bool ProcessTagFilter(string targetTag)
	{
		int count = tagFilter.Length;
		for (int i = 0; i < count; ++ i)
		{
			if (tagFilter[i] == targetTag)
			{
				return true;
			}
		}
		
		return false;
	}
}

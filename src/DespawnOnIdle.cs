using UnityEngine;

/// <summary>
/// The objects destroys itself if it does not move for certain amount of 
/// frames and if the time out is elapsed
/// </summary>
public class DespawnOnIdle : MonoBehaviour 
{
	const int MeasuresTillSleep = 10;
	const float DistanceError = 0.1f;

	// do not allow pooling on start
	bool allowInteraction = false;

	Vector3 lastPosition;
	int calculationAmount = MeasuresTillSleep;
	float despawnTimeCheck = 0.0f;
	public float despawnTimeout = 5.0f;

	// Use this for initialization
	void Start () 
	{
		lastPosition = transform.position;		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!allowInteraction)
		{
			// The counter counts down once per frame while the object moves less than
			// DistanceError between frames and resets on any larger move.
			if (Vector3.Distance(lastPosition, transform.position) < DistanceError)
			{
				calculationAmount--;
			}
			else
			{
				calculationAmount = MeasuresTillSleep;
			}

			// After 10 still frames the despawn countdown starts; any movement after that no
			// longer cancels it.
			if (calculationAmount == 0)
			{
				allowInteraction = true;
				calculationAmount = MeasuresTillSleep;
				despawnTimeCheck = despawnTimeout;
			}
		}
		else
		{
			despawnTimeCheck -= Time.deltaTime;
			// A despawnTimeout of zero disables destruction entirely.
			if (despawnTimeCheck <= 0.0f && despawnTimeout != 0.0f)
			{
				Destroy(gameObject);
			}
		}

		lastPosition = transform.position;		
	}

	void OnDrawGizmos()
	{
		if (allowInteraction)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
}

/*
 * Lets a ragdoll be kicked again once it has settled, and removes it after it has rested. Update
 * counts consecutive still frames and arms interaction after ten of them. An armed ragdoll is
 * destroyed after despawnTimeout when Player.GetTargetHeading for its position is at most
 * despawnHeading. A Player trigger contact disarms it and launches it up and away.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class RagdollInteraction : MonoBehaviour 
{
	private const int MeasuresTillSleep = 10;
	private const float DistanceError = 0.1f;
	
	private bool allowInteraction = false;
	private Vector3 lastPosition = Vector3.zero;
	private int calculationAmount = MeasuresTillSleep;
	
	public float despawnTimeout = 5f;
	public float despawnHeading = 0.3f;
	private float despawnTimeCheck = 0;
	
	void Start()
	{
		lastPosition = transform.position;
	}

	void Update () 
	{
		if(!allowInteraction)
		{
			// Any frame that moves 0.1 or more restarts the count, so ten still frames in a row
			// are needed.
			if(Vector3.Distance(lastPosition, transform.position) < DistanceError)
			{
				calculationAmount--;
			}
			else
			{
				calculationAmount = MeasuresTillSleep;
			}
			
			if(calculationAmount == 0)
			{
				allowInteraction = true;
				calculationAmount = MeasuresTillSleep;
				despawnTimeCheck = despawnTimeout;
			}
		}
		else
		{
			despawnTimeCheck -= Time.deltaTime;
			float heading = 0;
			if(GameRoot.instance != null)
			{
				heading = Player.GetTargetHeading(transform.position);
			}
			// A despawnTimeout of 0 turns despawning off. Without GameRoot the heading stays 0,
			// which passes the test with the default 0.3.
			if(despawnTimeCheck <= 0 && despawnTimeout != 0 && heading <= despawnHeading)
			{
				Destroy(gameObject);
			}
		}
		
		lastPosition = transform.position;
	}
	
	void OnDrawGizmos()
	{
		if(allowInteraction)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if(!allowInteraction) return;
		
		if(other.tag == "Player")
		{
			allowInteraction = false;
			
			Vector3 forceDirection = (transform.position - other.transform.position).normalized;
			Vector3 impulseForce = Vector3.up * Config.RagdollOffTheGroundPower + forceDirection * Config.RagdollPushPower;
			
			rigidbody.AddForce(impulseForce, ForceMode.VelocityChange);
		}
	}
}

/*
 * Moves a pooled XP orb through phases timed from its enable. It bursts out as a solid body with
 * gravity, becomes collectable after pickupTimeout, and becomes a gravity-free trigger after
 * aliveTimeout. It then drifts toward the player until lifeTime, when it is despawned and marked
 * activated. Each enable also gives it a random size and colour, and it faces the main camera
 * every frame.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody), typeof(ScoringObject))]
public class XPBall : MonoBehaviour 
{
	private ScoringObject scoring;
	
	private float creationTime = 0;
	private bool isLive = false;

#region config
	
	public float aliveTimeout = 1f;
	public float pickupTimeout = 0.5f;
	public float lifeTime = 1f;
	
	public float maxPlayerDistance = 60;
	public float attractForce = 10f;
	
	public Vector3 randomDirection;
	public float randomForce;
	
	public Color[] randomColors;
	public Renderer targetRenderer;
	public Light targetLight;
	
	public float randomSizeMin = 0.1f;
	public float randomSizeMax = 0.15f;
	
#endregion
	
	void Awake()
	{
		scoring = GetComponent<ScoringObject>();
	}
	
	void OnEnable () 
	{
		creationTime = Time.time;
		// OnEnable resets all phase state because Update returns the orb to the pool instead of
		// destroying it.
		scoring.enabled = false;
		
		collider.isTrigger = false;
		rigidbody.useGravity = true;
		
		isLive = false;
		
		// add random velocity
		
		Vector3 forceDirection = new Vector3(
			Random.Range(-randomDirection.x, randomDirection.x),
			Random.Range(randomForce / 2, randomForce),
			Random.Range(-randomDirection.z, randomDirection.z));
		forceDirection.Normalize();
		
		Vector3 impulseForce = forceDirection * randomForce;
		
		rigidbody.AddForce(impulseForce, ForceMode.VelocityChange);
		
		float rndScale = Random.Range(randomSizeMin, randomSizeMax);
		transform.localScale = new Vector3(rndScale, rndScale, rndScale);
		
		if(randomColors.Length > 0)
		{
			Color randomColor = randomColors[Random.Range(0, randomColors.Length)];
			
			if(targetRenderer != null)
			{
				targetRenderer.material.SetColor("_Color", randomColor);
			}
			
			if(targetLight != null)
			{
				targetLight.color = randomColor;
			}
		}
	}
	
	void Update()
	{
		if(isLive == false) 
		{
			if(Time.time - creationTime >= pickupTimeout) 
			{
				scoring.enabled = true;
			}
			
			if(Time.time - creationTime >= aliveTimeout) 
			{
				isLive = true;
				rigidbody.useGravity = false;
				collider.isTrigger = true;
			}
		}
		else
		{
			if(GameRoot.instance != null && GameRoot.Player != null)
			{
				Vector3 playerCenter = GameRoot.Player.collider.bounds.center;
				float sqDistaceToPlayer = (transform.position - playerCenter).sqrMagnitude;
				
				// Squared distances avoid a square root, so the default 60 is compared as 3600.
				// Low drag lets the pull act, and high drag slows orbs that are out of range.
				if(sqDistaceToPlayer <= maxPlayerDistance * maxPlayerDistance) {
					rigidbody.AddForce( (playerCenter - transform.position).normalized * attractForce, ForceMode.Acceleration);
					rigidbody.drag = 0.5f;
				} else {
					rigidbody.drag = 10f;
				}
			}
			
			if(Time.time - creationTime >= lifeTime) 
			{
				GameRoot.Game.defaultSpawnPool.Despawn(transform);
				scoring.activated = true;
			}
		}
		
		transform.LookAt(Camera.main.transform.position);
	}
}

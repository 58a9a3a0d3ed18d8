/*
 * Swaps this object for a ragdoll copy when it dies, when the player touches it, or when a fast
 * rigidbody enters it. All of these paths end in ReplaceNow, which spawns and pushes the ragdoll,
 * copies the material, plays a collider sound, and then destroys or deactivates this object.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class ReplaceByRagdoll : MonoBehaviour 
{
	public GameObject ragdoll;
	public Renderer sourceRenderer;
	public bool matchParent = true;
	
	public bool manualDestroy;
	
	/// <summary>
	/// Stops a second replacement when a trigger and a death event both arrive. OnEnable resets it
	/// so a reused object can be replaced again.
	/// </summary>
	private bool alreadyReplaced = false;
	
	void OnEnable() 
	{
		alreadyReplaced = false;

		DestroyableObject obj = GetComponent<DestroyableObject>();
		if (obj != null)
		{
			obj.onObjectDestroyed += HandleonDeath;
		}
	}
	
	void OnDisable()
	{
		DestroyableObject obj = GetComponent<DestroyableObject>();
		if (obj != null)
		{
			obj.onObjectDestroyed -= HandleonDeath;
		}
	}
	
	void HandleonDeath (DestroyableObject obj, GameObject source)
	{
		ReplaceNow(Vector3.up);
	}

	void OnTriggerEnter (Collider other) 
	{
		if(alreadyReplaced) return;
		
		if(other.gameObject.tag == "Player" || 
		   other.rigidbody != null && other.rigidbody.velocity.magnitude > Config.MinCollisionPowerForNonPlayerObject) {
			ReplaceNow((transform.position - other.transform.position).normalized);
		}
	}
	
	public void ReplaceNow(Vector3 pushDirection)
	{
		if(alreadyReplaced) return;
		
		alreadyReplaced = true;
		
		GameObject obj = Instantiate(ragdoll) as GameObject;
		
		if(matchParent) 
		{
			obj.transform.parent = transform.parent;
			// With matchParent, the prefab's own position is kept as an offset from this object's
			// position under the same parent.
			obj.transform.position = obj.transform.position + transform.position;
		} 
		else 
		{
			obj.transform.rotation = transform.rotation;
			obj.transform.position = transform.position;
		}
		
		obj.renderer.material = sourceRenderer.material;
		
		var impulseForce = pushDirection * Config.RagdollPushPower;
		obj.rigidbody.AddForce(impulseForce, ForceMode.VelocityChange);
		
		if(GameRoot.instance != null && collider != null)
		{
			GameRoot.Sound.GenerateSoundForCollider(collider, transform.position, false);
		}
		
		if (!manualDestroy)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}

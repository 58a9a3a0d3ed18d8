/*
 * Removes its object despawnTimeout seconds after each enable, returning it to the default pool if
 * that pool spawned it and destroying it otherwise.
 */
using UnityEngine;
using PathologicalGames;


public class DespawnAfterTimeout : MonoBehaviour
{
	public float despawnTimeout = 30.0f;
	private float creationTime;
	
	void OnEnable()
	{
		// Set on every enable, so a pooled object restarts its timer each time it is respawned.
		creationTime = Time.time;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Time.time - creationTime >= despawnTimeout)
		{
			var pool = GameRoot.Game.defaultSpawnPool;
			if(pool.IsSpawned(transform))
			{
				pool.Despawn(transform);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}

/*
 * Keeps at most one spoil at the spawn point. While none is out, Update rolls spawnProbabily every
 * 0.1 seconds, and DoSpoilSpawn creates a random prefab as a child. When the game reports a hit on
 * that object, the flag clears and the next roll is delayed by spawnDelay.
 */
using UnityEngine;

public class SpoilSpawner : MonoBehaviour 
{
	public GameObject spawnEffect;
	public bool spawnOnStart;
	public Transform spawnPoint;
	public ScoringObject[] spoilPrefabs;
	public float spawnProbabily = 0.01f;
	public float spawnDelay = 1;
	
	private float lastSpawnCheck = 0;
	private bool spoilSpawned = false;
	private ScoringObject spawned;
	
	void OnEnable()
	{
		if(GameRoot.instance != null)
		{
			GameRoot.Game.onHitScoringObject += HandleonHitScoringObject;
		}
		
		if(spawnEffect != null) {
			spawnEffect.SetActive(false);
		}
	}
	
	void HandleonHitScoringObject (ScoringObject objectRef, int score)
	{
		if(objectRef == spawned) {
			Debug.Log("SpoilSpawner > picked up " + objectRef);
			spoilSpawned = false;
			// A future check time makes Time.time - lastSpawnCheck negative. With spawnDelay 1,
			// rolls resume 1.1 seconds after pickup.
			lastSpawnCheck = Time.time + spawnDelay;
			
			if(spawnEffect != null) {
				spawnEffect.SetActive(false);
			}
		}
	}
	
	void OnDisable()
	{
		if(GameRoot.instance != null)
		{
			GameRoot.Game.onHitScoringObject -= HandleonHitScoringObject;
		}
	}

	void Start () 
	{
		if(spawnOnStart) {
			DoSpoilSpawn(false);
		}
		
		lastSpawnCheck = Time.time;
	}

	void Update () 
	{
		if(spoilSpawned) return;
		
		if(Time.time - lastSpawnCheck >= 0.1f) {
			
			lastSpawnCheck = Time.time;
			
			if(Random.value < spawnProbabily) 
			{
				DoSpoilSpawn(true);
			}
		}
	}
	
	void DoSpoilSpawn (bool withEffect = true)
	{
		spoilSpawned = true;
		
		ScoringObject prefab = spoilPrefabs[Random.Range(0, spoilPrefabs.Length)];
		GameObject spoilObj = GameObject.Instantiate(prefab.gameObject) as GameObject;
		
		spoilObj.transform.parent = transform;
		spoilObj.transform.position = spawnPoint.position;
		
		if(spawnEffect != null) {
			spawnEffect.SetActive(true);
		}
		
		spawned = spoilObj.GetComponent<ScoringObject>();
	}
}

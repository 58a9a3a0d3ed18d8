using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns zombies around spawnCenter on a timer with a random chance, and removes far ones.
/// </summary>
public class ZombieSpawner : MonoBehaviour {
	public float checkFrequency = 1f;
	public GameObject [] zombiePrefab;

	public bool manualSpawn;

	public int maxZombieAmount = 10;

	public float spawnDistanceMin = 40f;
	public float spawnDistanceMax = 60f;
	public float spawnProbability = 0.05f;

	public float despawnDistance = 70f;
	public float despawnProbability = 0.05f;

	/// <summary>
	/// Holds the min and max spawn distance set in Start, and is used only as a pair of bounds.
	/// </summary>
	protected RangeAttribute spawnDistance;

	public Transform spawnCenter;
	public LayerMask spawnableLayers;

	public GameObject spawnEffect;
	public GameObject despawnEffect;

	private float lastCheckTime;

	/// <summary>
	/// Must equal zombies.Count when Process runs, because Despawn indexes zombies up to
	/// spawnTotal.
	/// </summary>
	protected int spawnTotal = 0;

	protected List<GameObject> zombies;

	#region Unity
	void Start() {
		// create range for spawn distance
		spawnDistance = new RangeAttribute(spawnDistanceMin, spawnDistanceMax);
		lastCheckTime = Time.time;

		// create container for zombies
		zombies = new List<GameObject>();

		// Defaults to the player, so zombies spawn around them.
		if (spawnCenter == null) {
			spawnCenter = GameRoot.Player;
		}
	}

	void Update() {
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked) {
			return;
		}

		// skip processing if manual spawn
		if (manualSpawn) {
			return;
		}

		// check for frequency
		if (Time.time - lastCheckTime > checkFrequency) {
			// Work runs once per checkFrequency seconds, not every frame.
			lastCheckTime = Time.time;

			// zombies killed and destroyed elsewhere leave the count
			spawnTotal -= zombies.RemoveAll(zombie => zombie == null);

			// Null entries are removed just above, so here spawnTotal matches the list.
			Process();
		}
	}
	#endregion

	/// <summary>
	/// Process this instance.
	/// This method handles spawn and despawn process
	/// </summary>
	protected virtual void Process() {

		// SpawnPoint can spawn only if max zombie total has not been reached and spawn probability
		if (spawnTotal < maxZombieAmount) {
			// With the default 0.05 and a 1 s check, a spawn comes about every 20 s while under
			// the cap.
			if (Random.value < spawnProbability) {
				// spawn zombie
				Spawn();
			}
		}

		// run despawner
		Despawn();
	}

	protected void Spawn() {
		// Make sure we do not exceed max spawn
		if (spawnTotal >= maxZombieAmount) {
			return;
		}
	
		// Spawn zombie
		float angle = Random.Range(0f, 360f);

		// The angle is in degrees and is converted below; the point lies on a ring around
		// spawnCenter.
		float distance = Random.Range(spawnDistance.min, spawnDistance.max);

		// compute sky point
		var skyPoint = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * distance, 0f, Mathf.Sin(angle * Mathf.Deg2Rad) * distance);

		// make sure that sky point if above spawn center
		skyPoint += spawnCenter.position;

		// cast ray from sky
		var ray = new Ray(skyPoint + Vector3.up * 10000f, Vector3.down);

		// find spawn position	
		RaycastHit hit;

		// Starts 10000 units above the point, so the ray hits the highest spawnable surface. No
		// hit means no zombie and no count change.
		if (Physics.Raycast(ray, out hit, 100000f, spawnableLayers)) {
			GameObject zombie = (GameObject)Object.Instantiate(zombiePrefab[Random.Range(0, zombiePrefab.Length)], hit.point, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up));
			zombies.Add(zombie);

			if (spawnEffect != null) {
				// create spawn effect
				Instantiate(spawnEffect, hit.point + Vector3.up, Quaternion.identity);	
			}

			spawnTotal ++;
		}
	}

	void Despawn() {
		// Zombie Despawner: removes zombies that are too far from the spawn center
		var pos = spawnCenter.position;

		// Targets are collected first, because DespawnSingle removes from zombies and would shift
		// the indexes being walked.
		var despawnTargets = new List<GameObject>();

		// check all zombies
		for (int i = 0; i < spawnTotal; i++) {
			// Each zombie gets a despawnProbability roll per check; only those past
			// despawnDistance are removed.
			var zombie = zombies[i];
			
			// if zombie fell for chance, check it for despawning relative to spawning center
			if (Random.value < despawnProbability) {
				// find distance to only zombies, that are out of despawn radius
				if (Vector3.Distance(pos, zombie.transform.position) >= despawnDistance) {
					
					// add it to remove list
					despawnTargets.Add(zombie);
				}
			}
		}

		// remove despawn targets
		int targetsCount = despawnTargets.Count;
		for (int i = 0; i < targetsCount; i++) {
			DespawnSingle(despawnTargets[i]);
		}
	}

	/// <summary>
	/// Removes from the list and decreases the count together, keeping the two in step.
	/// </summary>
	protected void DespawnSingle(GameObject zombie) {
		// remove it from zombie list
		zombies.Remove(zombie);
		
		if (despawnEffect != null) {
			// create despawn effect
			Instantiate(despawnEffect, zombie.transform.position + Vector3.up, Quaternion.identity);
		}
		
		// destroy it
		Destroy(zombie);

		spawnTotal --;
	}
}

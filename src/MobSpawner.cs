/*
 * Spawns and despawns mob prefabs around an activator transform, which is the player unless one is
 * assigned. Update runs Process once per checkFrequency seconds, unless controls are locked or
 * manualSpawn is set. Process rolls spawnProbability while under maxMobs, then runs Despawn. Spawn
 * picks a point on a ring around the activator and drops it onto the ground on spawnableLayers.
 * spawnTotal and the mobs list are changed together, both when a mob's ScoringObject activates and
 * when a far mob is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobSpawner : MonoBehaviour 
{
	public float		checkFrequency = 1;		// seconds
	public int			maxMobs = 10;
	public float		spawnDistanceMin = 40;
	public float		spawnDistanceMax = 60;
	public float		spawnProbability = 0.05f;
	public float		despawnDistance = 100;
	public float		despawnProbability = 0.05f;
	public GameObject[]	mobPrefabs;
	public float		spawnRadius;
	public Transform	activatorTransform;
	public LayerMask 	spawnableLayers;

	private float		lastCheckTime;
	protected int		spawnTotal;

	protected List<GameObject>	mobs;

	public 	bool		manualSpawn = false;

	public	GameObject	spawnEffect;
	public	GameObject	despawnEffect;

	// Use this for initialization
	void Start () 
	{
		lastCheckTime = Time.time;
		mobs = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( GameRoot.instance != null && GameRoot.Game.controlsLocked)
			return;

		if (manualSpawn)
			return;

		if (activatorTransform == null)
			activatorTransform = GameRoot.Player;
		
		float checkTime = Time.time;
		if (checkTime - lastCheckTime > checkFrequency)
		{
			lastCheckTime = checkTime;

			Process();
		}
	}

	protected virtual void Process()
	{
		if (spawnTotal < maxMobs)
		{
			float r = Random.value;
			if (r < spawnProbability)
			{
				Spawn();
			}
		}
		Despawn();
	}

	protected void Spawn() 
	{
		if (spawnTotal >= maxMobs)
			return;

		// Spawning happens only while the activator is within spawnRadius of this spawner. Squared
		// lengths are compared to avoid a square root; for example, with radius 30 and the
		// activator 40 away, 1600 >= 900 returns.
		if ( (transform.position - activatorTransform.position).sqrMagnitude >= spawnRadius * spawnRadius )
			return;

		float angle = Random.Range(0f, 360f);
		float distance = Random.Range(spawnDistanceMin, spawnDistanceMax);
		// Builds the point on the ring; angle 90 with distance 50 gives the offset (0, 0, 50).
		Vector3 spawnPoint = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * distance, 0, Mathf.Sin(angle * Mathf.Deg2Rad) * distance);

		spawnPoint += activatorTransform.position;
		
		// The ray starts 10000 units up and reaches 100000 units, so it finds ground far above or
		// below the activator. On a miss, nothing spawns and spawnTotal is unchanged.
		Ray ray = new Ray(spawnPoint + Vector3.up * 10000, Vector3.down);
		
		RaycastHit rhit;
		if (Physics.Raycast(ray, out rhit, 100000, spawnableLayers))
		{
			GameObject mob = ((GameObject)Instantiate(mobPrefabs[Random.Range(0, mobPrefabs.Length)], rhit.point, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up)));
			mobs.Add(mob);
			
			ScoringObject so = mob.GetComponent<ScoringObject>();
			// Activation frees the mob's slot through HandleonObjectActivated.
			if (so != null)
				so.onObjectActivated += HandleonObjectActivated;

			if (spawnEffect != null)
				Instantiate(spawnEffect, rhit.point + Vector3.up, Quaternion.identity);
			
			spawnTotal++;
		}
	}

	void HandleonObjectActivated (ScoringObject self)
	{
		// The handler only drops the mob from tracking and frees its slot. The object itself is
		// left in the scene.
		self.onObjectActivated -= HandleonObjectActivated;

		mobs.Remove(self.gameObject);
		spawnTotal--;
	}

	private void Despawn()
	{
		Vector3 playerPosition = activatorTransform.position;

		List<GameObject> toDespawn = new List<GameObject>();

		// Candidates are collected first, because DespawnSingle removes entries from mobs and
		// would shift the indices being walked.
		for (int i = 0; i < spawnTotal; i++)
		{
			GameObject mob = mobs[i];
			// Each mob beyond despawnDistance has a despawnProbability chance per check. At 0.05
			// with a one-second check, that averages about 20 seconds.
			if (Random.value < despawnProbability)
				if (Vector3.Distance(playerPosition, mob.transform.position) >= despawnDistance )
					toDespawn.Add(mob);
		}

		{
			int len = toDespawn.Count;
			for (int i = 0; i < len; i++)
			{
				DespawnSingle(toDespawn[i]);
			}
		}
	}
	
	protected void DespawnSingle(GameObject mobInstance) 
	{
		mobs.Remove(mobInstance);

		if (despawnEffect != null)
			Instantiate(despawnEffect, mobInstance.transform.position + Vector3.up, Quaternion.identity);

		// Unsubscribing keeps a destroyed mob from calling back and freeing its slot a second
		// time.
		ScoringObject so = mobInstance.GetComponent<ScoringObject>();
		if (so != null)
			so.onObjectActivated -= HandleonObjectActivated;
		
		Destroy(mobInstance);
		
		spawnTotal--;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		DrawGizmoCircle(transform.position, spawnRadius, 10);
		if (activatorTransform != null)
		{
			Gizmos.color = Color.gray;
			DrawGizmoCircle(activatorTransform.position, spawnDistanceMin, 10);

			Gizmos.color = Color.green;
			DrawGizmoCircle(activatorTransform.position, spawnDistanceMax, 10);

			Gizmos.color = Color.red;
			DrawGizmoCircle(activatorTransform.position, despawnDistance, 10);
		}
	}

	private void DrawGizmoCircle(Vector3 center, float distance, float angleStep = 10) 
	{
		// Each circle point is projected onto the ground. With a 10 degree step, 36 segments are
		// drawn, and the point at 360 degrees closes the loop.
		Vector3 prevPoint = RaycastPoint(new Vector3(distance, 0, 0) + center);
		for (float angle = angleStep; angle <= 360; angle += angleStep)
		{
			Vector3 nextPoint = RaycastPoint(new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) * distance, 0, Mathf.Sin(angle * Mathf.Deg2Rad) * distance) + center);
			Gizmos.DrawLine(prevPoint, nextPoint);
			prevPoint = nextPoint;
		}
	}

	Vector3 RaycastPoint(Vector3 position)
	{
		RaycastHit hit;
		float height = 10000;
		// Falls back to the unprojected point when no spawnable surface lies below.
		if (Physics.Raycast(position + Vector3.up * height, Vector3.down, out hit, height * 100, spawnableLayers.value))
			return hit.point;
		return position;
	}
}

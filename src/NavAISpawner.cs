/*
 * Keeps a pooled population of NPC prefabs around spawnCenter, which defaults to the player,
 * placed on an A* pathfinding graph chosen by graphIndex. Start builds the distance range and pool
 * and resolves the graph. Update then runs Process once per checkFrequency seconds. Spawn picks a
 * point mostly behind spawnCenter, snaps it to the nearest walkable node, requires an obstacle
 * toward it and a spawnable ground hit, then SpawnAt reuses a pooled instance or creates one.
 * DespawnSingle deactivates an instance, parents it under this spawner and pushes it to the pool.
 * It runs for far or behind instances and when an instance raises onObjectDestroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavAISpawner : MonoBehaviour 
{
	public float		checkFrequency = 1;		// seconds
	public int			maxZombieAmount = 10;
	public float		spawnDistanceMin = 40;
	public float		spawnDistanceMax = 60;
	public float		spawnProbability = 0.05f;
	public float		despawnDistance = 70;
	public float		despawnProbability = 0.05f;
	public float		despawnHeading = -0.2f;
	public bool			raycastObstacles = true;
	public LayerMask	obstacleLayers;
	public Vector3		spawnGroundOffset = Vector3.up;

	/// <summary>
	/// Used only to hold the min and max. It is built once in Start, so later edits to
	/// spawnDistanceMin and spawnDistanceMax do not change spawn distance, though the Min field is
	/// still read directly elsewhere.
	/// </summary>
	protected RangeAttribute	spawnDistance;

	public GameObject[]	zombiePrefab;
	public float		spawnHeading = 0.3f;
	public LayerMask 	spawnableLayers;

	private float		lastCheckTime;
	protected int		spawnTotal;

	protected List<GameObject>	zombies;
	/// <summary>
	/// Holds inactive instances that SpawnAt reuses before creating new ones.
	/// </summary>
	protected Stack<GameObject>	pool;

	public 	bool		manualSpawn = false;

	public Transform		spawnCenter;

	public	GameObject		spawnEffect;
	public	GameObject		despawnEffect;

	public int	graphIndex = 0;

	private Pathfinding.NavGraph linkedGraph = null;

	// Use this for initialization
	void Start () 
	{
		spawnDistance = new RangeAttribute(spawnDistanceMin, spawnDistanceMax);

		lastCheckTime = Time.time;
		zombies = new List<GameObject>();
		pool = new Stack<GameObject>();

		if (spawnCenter == null)
		{
			if (GameRoot.instance == null)
			{
				Debug.LogWarning("NavAISpawner > GameRoot not found, disable");
				gameObject.SetActive(false);
			}
			spawnCenter = GameRoot.Player;
		}

	    if (linkedGraph == null)
		{
	        // Make sure that this graph is actually part of a recast graph that was scanned
	        if (graphIndex < 0 || graphIndex >= AstarPath.active.graphs.Length)
			{
				gameObject.SetActive(false);
				Debug.LogError("CarAI > can't find nav graph #" + graphIndex);
				return;
	        }
	        linkedGraph = AstarPath.active.graphs[graphIndex];
    	}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( GameRoot.instance != null && GameRoot.Game.controlsLocked)
			return;

		if (manualSpawn)
			return;

		if (Time.time - lastCheckTime > checkFrequency)
		{
			lastCheckTime = Time.time;

			Process();
		}
	}

	protected virtual void Process()
	{
		if (spawnTotal < maxZombieAmount)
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
		if (spawnTotal >= maxZombieAmount)
			return;

		// spawnHeading is in dot-product units, so -1 leaves a cone of zero width.
		if (spawnHeading <= -1)
		{
			return;
		}

		// Half-width in degrees of the yaw range around 180, which is behind. The default 0.3
		// gives 117, so angles run from 63 to 297 and only a 126 degree wedge ahead is excluded. A
		// value of 1 allows the full circle.
		float headingArea = (spawnHeading + 1) * 90;
		Quaternion quat = Quaternion.AngleAxis( Random.Range( 180 - headingArea, 180 + headingArea ), Vector3.up);

		float distance = Random.Range(spawnDistance.min, spawnDistance.max);
		Vector3 spawnPoint = (quat * spawnCenter.transform.forward) * distance;
		spawnPoint += spawnCenter.position;

		Vector3 spawnPointNearObstacle = Vector3.zero;
	    if (graphIndex > -1)
		{
	        // Request info about the closest point on the navmesh, constrained to the navmesh that was scanned using the specific graph
	        var info = linkedGraph.GetNearest(spawnPoint, Pathfinding.NNConstraint.Default);
	        // If the nearest node is not walkable, the attempt is dropped until the next check.
	        if (info.node.Walkable)
	        {
	            // Move the point
	            spawnPointNearObstacle = info.clampedPosition;
			}
			else
			{
				return;
			}
		}
		else
			spawnPointNearObstacle = spawnPoint;

		RaycastHit obstacleRHit;

		if (raycastObstacles)
		{
			Vector3 spawnDirectionNormalized = (spawnPointNearObstacle - spawnCenter.position).normalized;
			// The attempt continues only if an obstacle on obstacleLayers lies within
			// spawnDistanceMin toward the point. A clear line aborts it.
			if ( !Physics.Raycast(spawnCenter.position + spawnGroundOffset, spawnDirectionNormalized, spawnDistanceMin, obstacleLayers.value) )
			{
				return;
			}
		}

		// Only the first collider hit is tested against spawnableLayers. Anything on another layer
		// above the ground therefore blocks the spawn.
		Ray ray = new Ray(spawnPointNearObstacle + Vector3.up * 100, Vector3.down);
		
		if (Physics.Raycast(ray, out obstacleRHit, 1000))
		{
			// Bit test on the hit layer; for example, layer 8 checks mask bit 256.
			if ((spawnableLayers.value & (1 << obstacleRHit.collider.gameObject.layer)) != 0)
			{
				SpawnAt(obstacleRHit.point);
			}
		}
	}

	private void SpawnAt(Vector3 position)
	{
		GameObject zombie;
		// A reused instance keeps its old rotation and prefab. The random prefab and yaw apply
		// only to new instances.
		if (pool.Count > 0)
		{
			zombie = pool.Pop();
			zombie.transform.parent = null;
			zombie.transform.position = position;
			zombie.SetActive(true);
			zombie.GetComponent<DestroyableObject>().Resurrect();
		}
		else
		{
			zombie = ((GameObject)Instantiate(zombiePrefab[Random.Range(0, zombiePrefab.Length)], position, Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up)));
		}

		DestroyableObject so = zombie.GetComponent<DestroyableObject>();
		// Each spawn subscribes once, and DespawnSingle unsubscribes, so pooled reuse does not
		// stack handlers.
		if (so != null)
			so.onObjectDestroyed += HandleonObjectDestroyed;

		zombies.Add(zombie);

		if (spawnEffect != null)
			Instantiate(spawnEffect, position, Quaternion.identity);

		spawnTotal++ ;
	}

	void HandleonObjectDestroyed (DestroyableObject obj, GameObject source)
	{
		DespawnSingle(obj.gameObject);
	}
	
	private void Despawn()
	{
		Vector3 playerPosition = spawnCenter.position;

		List<GameObject> toDespawn = new List<GameObject>();

		for (int i = 0; i < spawnTotal; i++)
		{
			GameObject zombie = zombies[i];
			// Inactive instances are despawned without the probability roll.
			if (zombie.activeSelf == false)
			{
				toDespawn.Add(zombie);
				continue;
			}

			// heading is 1 straight ahead of spawnCenter and -1 behind. With the default -0.2,
			// "behind" means more than about 101 degrees off forward. An instance 50 units
			// directly behind qualifies once it is past the default minimum of 40.
			float heading = Vector3.Dot((zombie.transform.position - spawnCenter.position).normalized, spawnCenter.forward);
			float playerDistance = Vector3.Distance(playerPosition, zombie.transform.position);

			if (Random.value < despawnProbability)
				if ( playerDistance >= despawnDistance || (heading <= despawnHeading && playerDistance >= spawnDistanceMin))
					toDespawn.Add(zombie);
		}

		{
			// Candidates are collected first, because DespawnSingle removes entries from zombies.
			int len = toDespawn.Count;
			for (int i = 0; i < len; i++)
			{
				DespawnSingle(toDespawn[i]);
			}
		}
	}
	
	protected void DespawnSingle(GameObject zombie) 
	{
		zombies.Remove(zombie);

		if (despawnEffect != null)
			Instantiate(despawnEffect, zombie.transform.position + Vector3.up, Quaternion.identity);

		spawnTotal--;

		DestroyableObject so = zombie.GetComponent<DestroyableObject>();
		if (so != null)
			so.onObjectDestroyed -= HandleonObjectDestroyed;

		// SpawnAt reverses these steps when it pops the instance from the pool.
		zombie.gameObject.SetActive(false);
		zombie.transform.parent = transform;
		pool.Push(zombie);
	}
}

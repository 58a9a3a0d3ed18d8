// Stand-in for the PoolManager asset (PathologicalGames.SpawnPool): reuses despawned instances of a prefab.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// Spawn hands out an inactive instance of the prefab if one was despawned, else instantiates a new one
	/// under the pool. Despawn deactivates an instance and keeps it for the next Spawn of the same prefab.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		[NonSerialized] readonly List<Transform> spawned = new List<Transform>();
		[NonSerialized] readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		[NonSerialized] readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
		[NonSerialized] readonly List<KeyValuePair<Transform, float>> timed = new List<KeyValuePair<Transform, float>>();

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			if (prefab == null) throw new ArgumentNullException("prefab");
			spawned.RemoveAll(t => t == null);
			Transform inst = null;
			if (despawned.TryGetValue(prefab, out var free))
			{
				free.RemoveAll(t => t == null);
				if (free.Count > 0)
				{
					inst = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
					inst.position = pos;
					inst.rotation = rot;
					inst.gameObject.SetActive(true);
				}
			}
			if (inst == null)
			{
				inst = (Transform)Instantiate(prefab, pos, rot);
				inst.parent = transform;
				inst.gameObject.SetActive(true);
				prefabOf[inst] = prefab;
			}
			spawned.Add(inst);
			return inst;
		}

		/// <summary>True while the instance is out of this pool (spawned and not despawned or destroyed).</summary>
		public bool IsSpawned(Transform instance)
		{
			return instance != null && spawned.Contains(instance);
		}

		public void Despawn(Transform instance)
		{
			if (!IsSpawned(instance))
			{
				Debug.LogWarning("SpawnPool " + name + " > " + (instance == null ? "null" : instance.name) + " wasn't spawned by this pool");
				return;
			}
			spawned.Remove(instance);
			timed.RemoveAll(p => p.Key == instance);
			instance.gameObject.SetActive(false);
			if (instance.parent != transform) instance.parent = transform;
			var prefab = prefabOf[instance];
			if (!despawned.TryGetValue(prefab, out var free)) despawned[prefab] = free = new List<Transform>();
			free.Add(instance);
		}

		/// <summary>Despawns the instance after the given seconds of game time.</summary>
		public void Despawn(Transform instance, float seconds)
		{
			if (!IsSpawned(instance))
			{
				Debug.LogWarning("SpawnPool " + name + " > " + (instance == null ? "null" : instance.name) + " wasn't spawned by this pool");
				return;
			}
			timed.RemoveAll(p => p.Key == instance);
			timed.Add(new KeyValuePair<Transform, float>(instance, Time.time + seconds));
		}

		public void DespawnAll()
		{
			foreach (var t in spawned.ToArray())
			{
				if (t != null) Despawn(t);
				else spawned.Remove(t);
			}
		}

		void Update()
		{
			foreach (var p in timed.ToArray())
				if (p.Value <= Time.time)
				{
					timed.Remove(p);
					if (IsSpawned(p.Key)) Despawn(p.Key);
				}
		}
	}
}

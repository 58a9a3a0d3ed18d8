/*
 * Starts and ends floating for FloatInWater objects as they enter and leave this trigger. On entry
 * it also spawns a pooled splash that despawns after 2 seconds and plays a random limited splash
 * sound.
 */
using UnityEngine;
using PathologicalGames;

[RequireComponent (typeof(Collider))]
public class WaterVolume : MonoBehaviour 
{	
	[SerializeField] protected GameObject splashEffect;
	[SerializeField] protected AudioClip[] splashSounds;
	[SerializeField] protected float effectSleepTime = 1f;
	
	private float sleepTimer = 0;
	
	private static WaterVolume _instance;
	
	public static WaterVolume instance
	{
		get
		{
			return _instance;
		}
		set
		{
		}
	}
	
	void OnEnable () 
	{
		// Each enable overwrites the shared instance, so the most recently enabled volume is the
		// one returned.
		_instance = this;
	}
	
	void Awake () 
	{
		sleepTimer = Time.time;
	}

	void OnTriggerEnter (Collider other) 
	{
		FloatInWater floater = other.gameObject.GetComponent<FloatInWater>();
		if(floater != null)
		{
			floater.StartFloating();
			
			// Splashes are skipped until effectSleepTime seconds after Awake, which is the only
			// place sleepTimer is set.
			if(splashEffect != null && Time.time - sleepTimer > effectSleepTime ) 
			{
				SpawnPool pool = GameRoot.Game.defaultSpawnPool;
				Transform splash = pool.Spawn(splashEffect.transform);
				Vector3 closestPoint = collider.ClosestPointOnBounds( other.transform.position );
				splash.position = closestPoint + Vector3.up * 0.1f;
				pool.Despawn(splash, 2f);
			}
			
			if(splashSounds.Length > 0)
			{
				GameRoot.Sound.PlaySoundLimited(splashSounds[Random.Range(0, splashSounds.Length)], other.transform.position);
			}
		}
	}

	void OnTriggerExit(Collider other) 
	{
		FloatInWater floater = other.gameObject.GetComponent<FloatInWater>();
		if(floater != null)
		{
			floater.EndFloating();
		}
	}
}

/*
 * Keeps at most one instance of objectPrefab at this transform. It creates the instance when the
 * player comes within spawnDistance of the spawner and deactivates it once it is beyond
 * despawnDistance from the player. Later spawns re-enable the same instance and reset it to the
 * spawner's pose. Checks run once per updateInterval seconds.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour 
{
	public float spawnDistance = 100;
	public float despawnDistance = 150;
	public GameObject objectPrefab;

	public float updateInterval = 1;

	private float lastTimeCheck;

	private GameObject spawnedObject;

	// Update is called once per frame
	void Update () 
	{
		if (Time.time - lastTimeCheck > updateInterval)
		{
			lastTimeCheck = Time.time;

			Transform playerTransform = GameRoot.Player.transform;
			// nearPlayer is measured from the spawner and farFromPlayer from the instance. With
			// the defaults, an instance at the spawner and a player 120 away triggers neither. An
			// instance moved far off while the spawner is near is deactivated and then re-enabled
			// at the spawner in the same pass.
			bool nearPlayer = (transform.position - playerTransform.position).sqrMagnitude < spawnDistance * spawnDistance;
			bool farFromPlayer = spawnedObject != null && (spawnedObject.transform.position - playerTransform.position).sqrMagnitude > despawnDistance * despawnDistance;

			// despawn
			if (spawnedObject != null && spawnedObject.activeSelf)
			{
				if (farFromPlayer)
				{
					Debug.Log("ObjectSpawner > despawn " + objectPrefab);
					spawnedObject.SetActive(false);
				}
			}

			// spawn
			if ((spawnedObject == null || !spawnedObject.activeSelf))
			{
				if (nearPlayer)
				{
					Debug.Log("ObjectSpawner > spawn " + objectPrefab);
					if (spawnedObject == null)
					{
						spawnedObject = (GameObject)Instantiate(objectPrefab, transform.position, transform.rotation);
					}
					else
					{
						spawnedObject.SetActive(true);
						spawnedObject.transform.position = transform.position;
						spawnedObject.transform.rotation = transform.rotation;
					}

				}
			}
		}
	}
}

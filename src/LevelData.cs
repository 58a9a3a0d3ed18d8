/*
 * Holds a scene's per-mission setup: spawn points, objects shown only for one mission, and sky,
 * fog and light presets chosen by map type. On enable it loads scene 0 when no GameRoot instance
 * exists and autoLoadGameRoot is set. On Start it hands itself to GameState.ParseLevelData if a
 * GameState is found. The lookup methods take a mission key or map type. ApplySkySetup reaches a
 * preset in skies only through an index stored in missionSkies, so the two arrays must agree.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{

	[System.Serializable]
	public class SpawnPointBinding
	{
		public GameManager.MissionKeys	mission;
		public Transform		spawnPoint;
		public Transform		cameraStart;
		public string			spawnPointName;
		public AnimationClip	previewAnimation;
	}

	[System.Serializable]
	public class MissionSpecificElements
	{
		public GameManager.MissionKeys missionKey;
		public GameObject[] elements;
	}

	[System.Serializable]
	public class SkySetup
	{
		public Material		skyBoxMaterial;
		public Color		fogColor;
		public Color		ambientLight;
		public AudioClip	music;
		
		public FogMode		fogMode;
		public float		linearFogStart;
		public float		linearFogEnd;
		public float		fogDensity;
		
		public GameObject[] lightObjects;
	}

	[System.Serializable]
	public class MissionSkyBinding
	{
		public GameManager.MapType mapType;
		/// <summary>
		/// Index into skies. A value outside 0..skies.Length-1 makes ApplySkySetup leave all render
		/// settings unchanged.
		/// </summary>
		public int skySetupIndex;
	}
	
	
	public SpawnPointBinding[] spawnPoints;
	public Vector3 gameplayAreaBounds;
	public MissionSpecificElements[] missionElements;
	
	public SkySetup[] skies;
	public MissionSkyBinding[] missionSkies;

	public bool		autoLoadGameRoot = true;

	private void OnEnable()
	{
		if (GameRoot.instance == null)
		{
			if (autoLoadGameRoot)
			{
				Debug.LogWarning("AUTOMATIC SWITCH TO FIRST SCENE");
				Application.LoadLevel(0);
			}
		}
	}

	void Start() 
	{
		GameState gs = GameObject.FindObjectOfType<GameState>();
		if (gs != null)
			gs.ParseLevelData(this);
	}
	
	public SpawnPointBinding GetSpawnPointForMission(GameManager.MissionKeys missionKey)
	{
		foreach (SpawnPointBinding spawnpoint in spawnPoints)
		{
			if (spawnpoint.mission == missionKey)
				return spawnpoint;
		}
		// When no binding matches the mission, a random binding is returned instead.
		return spawnPoints[Random.Range(0, spawnPoints.Length)];
	}

	public void ShowMissionElements(GameManager.MissionKeys missionKey)
	{
		foreach (MissionSpecificElements mse in missionElements)
		{
			if (mse.missionKey == missionKey)
			{
				foreach (GameObject go in mse.elements)
					go.SetActive(true);
				// Only the first matching entry is used. Nothing is deactivated here, so elements
				// already shown stay active.
				break;
			}
		}
	}

	public void ApplySkySetup(GameManager.MapType mapType)
	{
		int skySetup = -1;
		foreach (MissionSkyBinding msb in missionSkies)
		{
			if (msb.mapType == mapType)
			{
				skySetup = msb.skySetupIndex;
				break;
			}
		}

		// skySetup stays -1 when no binding has this map type, and that skips the whole block.
		if (skySetup >= 0 && skySetup < skies.Length)
		{
			SkySetup ss = skies[skySetup];

			RenderSettings.skybox = ss.skyBoxMaterial;
			RenderSettings.ambientLight = ss.ambientLight;

			RenderSettings.fogColor = ss.fogColor;
			RenderSettings.fogStartDistance = ss.linearFogStart;
			RenderSettings.fogEndDistance = ss.linearFogEnd;
			RenderSettings.fogDensity = ss.fogDensity;
			RenderSettings.fogMode = ss.fogMode;

			foreach (GameObject go in ss.lightObjects)
				go.SetActive(true);

			// The camera clear colour is set to the fog colour, so empty background matches
			// distant fogged geometry.
			Camera.main.backgroundColor = ss.fogColor;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		// The cube is centred at half its size, so it spans from the origin to the bounds; for
		// example, (100, 20, 200) draws a box from (0, 0, 0) to (100, 20, 200).
		Gizmos.DrawWireCube(gameplayAreaBounds * 0.5f, gameplayAreaBounds);
	}
}

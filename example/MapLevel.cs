// The host's part: level 3, the map loaded additively, as its scene file would hold it.
using UnityEngine;

namespace Example
{
	public static partial class Levels
	{
		/// <summary>
		/// The map: 200 x 200 of ground from the origin. Walking forward (+z) from Mission11's spawn point passes
		/// the food, the barrel and the zombie, then Mission11's canister; Mission12 starts facing the buggy and
		/// Mission13 facing two more zombies.
		/// </summary>
		static void BuildLevel()
		{
			var data = Build.Add<LevelData>("LevelData");
			var t = data.transform;
			// These are the bounds of the play area: 200 wide, 40 high and 200 deep.
			data.gameplayAreaBounds = new Vector3(200f, 40f, 200f);
			// Each spawn point faces +z. Mission11 starts at z 20, Mission12 at x 120 and z 48,
			// and Mission13 at z 64.
			data.spawnPoints = new[]
			{
				SpawnPoint(t, GameManager.MissionKeys.Mission11, new Vector3(100f, 0f, 20f)),
				SpawnPoint(t, GameManager.MissionKeys.Mission12, new Vector3(120f, 0f, 48f)),
				SpawnPoint(t, GameManager.MissionKeys.Mission13, new Vector3(100f, 0f, 64f)),
			};
			// Only Mission11's spawn point gets a preview animation.
			data.spawnPoints[0].previewAnimation = Build.Anim("Mission11Preview", 2f);

			var sun = Build.Add<Light>("Sun", t);
			// The sun starts inactive; the sky setup lists it under lightObjects.
			sun.gameObject.SetActive(false);
			data.skies = new[]
			{
				new LevelData.SkySetup
				{
					skyBoxMaterial = new Material("BushSkybox"), fogColor = new Color(0.85f, 0.7f, 0.5f, 1f), ambientLight = new Color(0.5f, 0.45f, 0.4f, 1f),
					music = Build.Clip("BushAmbience", 90f), fogMode = FogMode.Linear, linearFogStart = 30f, linearFogEnd = 150f, fogDensity = 0.01f,
					lightObjects = new[] { sun.gameObject },
				},
			};
			// Map1_Bush uses sky setup index 0, the only entry in skies.
			data.missionSkies = new[] { new LevelData.MissionSkyBinding { mapType = GameManager.MapType.Map1_Bush, skySetupIndex = 0 } };

			// The box is 1 high and centred at y -0.5, so its top lies at y 0. Spanning 200 around
			// x and z 100, it covers 0 to 200 on both axes.
			var ground = Build.Shape("Ground", null, new Vector3(100f, -0.5f, 100f), "BushGround");
			ground.layer = Build.GroundLayer;
			Build.Box<BoxCollider>(ground, new Vector3(200f, 1f, 200f));

			// Mission11's line
			var food = Pickup("Food", new Vector3(100f, 0.5f, 28f), ScoringObjectType.Food);
			// On the line from Mission11's spawn at z 20, the food lies at z 28, the barrel at 34,
			// the zombie at 42 and the canister at 50.
			food.activateEffect = Prefabs.Effect("MunchEffect", 1f);

			var barrel = Build.Shape("Barrel", null, new Vector3(100f, 0f, 34f), "RustyBarrel");
			// A centre of 0.6 on a box 1.2 high puts the barrel's base at y 0.
			Build.Box<BoxCollider>(barrel, new Vector3(0.8f, 1.2f, 0.8f)).center = new Vector3(0f, 0.6f, 0f);
			barrel.AddComponent<Rigidbody>();
			barrel.AddComponent<DestroyableObject>().hitEffectPrefab = Prefabs.Effect("BarrelHit", 0.5f);
			var barrelScoring = barrel.AddComponent<ScoringObject>();
			barrelScoring.objectType = ScoringObjectType.Barrel;
			// The barrel is destroyed on activation, while the pickups are only disabled.
			barrelScoring.destroyOnActivate = true;
			var drop = barrel.AddComponent<XPDropGenerator>();
			drop.xpMin = 1;
			// The barrel's XP drop ranges from xpMin 1 to xpMax 4.
			drop.xpMax = 4;

			// This zombie is built directly on a scene object, not spawned from the prefab.
			Prefabs.BuildZombie(Build.Obj("Zombie", null, new Vector3(100f, 0f, 42f)));

			var canister = Pickup("CanisterPickup", new Vector3(100f, 0.5f, 50f), ScoringObjectType.HeartContainer);
			// The canister's linked ability is Canister1, the one Mission13 requires.
			canister.gameObject.AddComponent<UnlockableScoringObject>().linkedAbility = GameManager.PlayerAbilities.Canister1;

			// Mission12: the buggy
			var buggy = Build.Shape("Buggy", null, new Vector3(120f, 0f, 58f), "Buggy");
			// The buggy stands at z 58, 10 ahead of Mission12's spawn point at z 48.
			buggy.tag = "Vehicle";
			Build.Box<BoxCollider>(buggy, new Vector3(1.6f, 1.2f, 2.6f)).center = new Vector3(0f, 0.6f, 0f);
			// The body is kinematic, so physics does not move the buggy.
			buggy.AddComponent<Rigidbody>().isKinematic = true;
			var bike = buggy.AddComponent<BikeController>();
			var car = buggy.GetComponent<CarControl>();
			// Both controllers start disabled.
			bike.enabled = car.enabled = false;
			bike.carComponents = new MonoBehaviour[] { car };
			bike.steerWithButtons = true;
			bike.showOnBike = Build.Shape("BuggyDriver", buggy.transform, new Vector3(0f, 1f, 0f), "KangarooDriving");
			// The driver shape starts hidden under the buggy.
			bike.showOnBike.SetActive(false);
			buggy.AddComponent<ScoringObject>().objectType = ScoringObjectType.Buggy;

			// Mission13: more zombies
			var horde = Build.Obj("Horde");
			// The horde zombies stand at x 97 and 103, 12 ahead of Mission13's spawn at z 64.
			Prefabs.BuildZombie(Build.Obj("HordeZombie1", horde.transform, new Vector3(97f, 0f, 76f)));
			Prefabs.BuildZombie(Build.Obj("HordeZombie2", horde.transform, new Vector3(103f, 0f, 76f)));

			// Elements deactivates each object, so the canister, buggy and horde all start
			// inactive and are listed under their missions' keys.
			data.missionElements = new[]
			{
				Elements(GameManager.MissionKeys.Mission11, canister.gameObject),
				Elements(GameManager.MissionKeys.Mission12, buggy),
				Elements(GameManager.MissionKeys.Mission13, horde),
			};

			var pond = Build.Shape("Pond", null, new Vector3(150f, 0f, 40f), "Water");
			pond.tag = "WaterVolume";
			// The volume reaches above the floaters' water level (2.1), so a floating body stays inside it.
			var water = Build.Box<BoxCollider>(pond, new Vector3(20f, 3f, 20f));
			// A box 3 high centred at 1.5 spans y 0 to 3.
			water.center = new Vector3(0f, 1.5f, 0f);
			water.isTrigger = true;
			var volume = pond.AddComponent<WaterVolume>();
			// Both fields are set by name through reflection, because Build.Field also reaches
			// fields that are not public.
			Build.Field(volume, "splashEffect", Prefabs.Effect("Splash", 2f));
			Build.Field(volume, "splashSounds", new[] { Build.Clip("Splash", 0.6f) });

			var spawner = Build.Add<ZombieSpawner>("ZombieSpawner");
			// The spawner stands at the map's centre, which it also uses as its spawn centre.
			spawner.transform.position = new Vector3(100f, 0f, 100f);
			spawner.spawnCenter = spawner.transform;
			spawner.zombiePrefab = new[] { Prefabs.Zombie() };
			spawner.spawnableLayers = 1 << Build.GroundLayer;
			// Spawning is limited to the ground layer's mask, with at most 3 zombies.
			spawner.maxZombieAmount = 3;
			spawner.spawnEffect = Prefabs.Effect("ZombieRise", 1f);
			spawner.despawnEffect = Prefabs.Effect("ZombieSink", 1f);
		}

		/// <summary>A spawn point facing +z, and a camera start behind and above it looking at the player.</summary>
		static LevelData.SpawnPointBinding SpawnPoint(Transform parent, GameManager.MissionKeys mission, Vector3 position)
		{
			// Adding an enum to a string uses its name, giving objects like "Mission11Spawn".
			var spawn = Build.Obj(mission + "Spawn", parent, position).transform;
			var camera = Build.Obj(mission + "Camera", parent, position + new Vector3(0f, 4f, -8f)).transform;
			// For Mission11 the camera is at (100, 4, 12), aiming at (100, 1, 20), one unit above
			// the spawn. The view direction is (0, -3, 8): forward and down.
			camera.rotation = Quaternion.LookRotation(position + Vector3.up - camera.position);
			return new LevelData.SpawnPointBinding { mission = mission, spawnPoint = spawn, cameraStart = camera, spawnPointName = spawn.name };
		}

		/// <summary>A trigger the player picks up by touch, on the layer the player's activator looks at.</summary>
		static ScoringObject Pickup(string name, Vector3 position, ScoringObjectType type)
		{
			// The pickup's name also serves as its material name.
			var go = Build.Shape(name, null, position, name);
			go.layer = Build.PickupLayer;
			// Vector3.one gives a trigger sphere of radius 0.5.
			Build.Box<SphereCollider>(go, Vector3.one).isTrigger = true;
			var scoring = go.AddComponent<ScoringObject>();
			scoring.objectType = type;
			scoring.disableOnActivate = true;
			return scoring;
		}

		static LevelData.MissionSpecificElements Elements(GameManager.MissionKeys mission, GameObject element)
		{
			// Every mission element starts inactive.
			element.SetActive(false);
			return new LevelData.MissionSpecificElements { missionKey = mission, elements = new[] { element } };
		}
	}
}

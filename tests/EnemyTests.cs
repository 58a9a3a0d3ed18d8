// Enemies in a started mission: the zombie, the spawners, the player's death.
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EnemyTests
	{
		/// <summary>Menu → mission → Go; the level's zombie spawner.</summary>
		internal static ZombieSpawner StartMission(bool go = true)
		{
			// With go false the mission waits before the Go button, which the spawner test then
			// clicks itself.
			TestHost.StartMission(go: go);
			return TestHost.Find<ZombieSpawner>();
		}

		/// <summary>
		/// Instantiated copies carry Unity's "(Clone)" suffix, so this counts spawned zombies and
		/// leaves out the level's own object named "Zombie".
		/// </summary>
		static GameObject[] Zombies() { return Named("Zombie(Clone)"); }

		static GameObject[] Named(string name)
		{
			// Every GameObject has a Transform, so searching Transforms and taking their
			// gameObject finds objects of any kind by exact name.
			return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Select(t => t.gameObject).ToArray();
		}

		[Fact]
		public void ZombieFollowsBitesHalfWayThroughItsClipIsHitAndDies()
		{
			StartMission();
			var zombie = GameObject.Find("Zombie");
			var anim = zombie.GetComponent<Animation>();
			var player = GameRoot.Game.player;
			Assert.True(anim.IsPlaying("zombie_idle"));
			// Moving the player next to the idle zombie makes it start walking toward the player.
			player.transform.position = new Vector3(100f, 0f, 39f);
			Engine.Run(0.6f);
			Assert.True(anim.IsPlaying("zombie_walk"));
			Assert.InRange(zombie.transform.position.z, 40.9f, 41.3f);
			// Steps one frame at a time, at most 100 times, until either attack clip starts; the
			// timings that follow depend on which clip it is.
			for (int i = 0; i < 100 && !anim.IsPlaying("zombie_bite") && !anim.IsPlaying("zombie_swipe"); i++) Engine.Step();
			// The damage lands halfway through the clip: 0.4 s into a bite, 0.5 s into a swipe.
			// Health is recorded as the clip starts.
			float half = anim.IsPlaying("zombie_bite") ? 0.4f : 0.5f, health = player.health;
			// 0.1 s before the midpoint the player is still unhurt, within 0.05; 0.1 s after it,
			// one attack has taken 0.5 health.
			Engine.Run(half - 0.1f);
			Assert.InRange(player.health, health - 0.05f, health);
			Engine.Run(0.2f);
			Assert.InRange(player.health, health - 0.55f, health - 0.5f);

			var weapon = player.GetComponent<KangarooController>().meleeWeapon;
			weapon.Attack();
			Engine.Run(0.25f);
			// After the first melee hit the zombie has 1 hp left and plays its hit clip; the
			// second hit, 0.85 s later, starts the death clip.
			Assert.Equal(1f, zombie.GetComponent<DestroyableObject>().hp);
			Assert.True(anim.IsPlaying("zombie_hit"));
			Engine.Run(0.6f);
			weapon.Attack();
			Engine.Run(0.25f);
			Assert.True(anim.IsPlaying("zombie_death"));
			Engine.Run(1.5f);
			// 1.5 s after dying its Animation is disabled, and 5.5 s after that the object is
			// destroyed; == null uses Unity's check for destroyed objects.
			Assert.False(anim.enabled);
			Engine.Run(5.5f);
			Assert.True(zombie == null);
			TestHost.NoExceptions();
		}

		[Fact]
		public void BittenToDeathThePlayerEndsTheGameAsDie()
		{
			StartMission();
			var player = GameRoot.Game.player;
			// Leaves the player at 0.4 health, less than one 0.5 bite, so the first bite ends the
			// game.
			player.ReduceHealth(player.health - 0.4f);
			player.transform.position = new Vector3(100f, 0f, 40.5f);
			Engine.Run(1.6f);
			// The game ends with the Die result within 1.6 s, and the end popup appears 1.1 s
			// after that.
			Assert.True(GameRoot.Game.gameEnded && TestHost.Logged("EndGame with result: Die"));
			Engine.Run(1.1f);
			Assert.NotNull(GameObject.Find("EndGamePopup"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void ZombieSpawnerWaitsForGoFillsItsRingToMaxAndRemovesFarOnes()
		{
			var spawner = StartMission(false);
			// Probabilities of 1 make every spawn and despawn check succeed, so the counts are
			// deterministic.
			spawner.spawnProbability = spawner.despawnProbability = 1f;
			Engine.Run(2.5f);
			Assert.Empty(Zombies());
			TestHost.Click("GoButton");
			Engine.Run(4.6f);
			var zombies = Zombies();
			// Three is the ring's maximum in this level; each zombie stands 40 to 60 units from
			// the spawner, on the ground at y 0.
			Assert.Equal(3, zombies.Length);
			foreach (var z in zombies)
			{
				Assert.InRange(Vector3.Distance(z.transform.position, spawner.transform.position), 40f, 60f);
				Assert.Equal(0f, z.transform.position.y, 3);
			}
			// One killed elsewhere leaves the count, sinks nowhere, and is replaced.
			Object.Destroy(zombies[0]);
			// Checked every 0.1 s for 2 s: a zombie destroyed from outside never leaves a
			// ZombieSink, unlike one the spawner removes.
			for (int i = 0; i < 20; i++)
			{
				Engine.Run(0.1f);
				Assert.Empty(Named("ZombieSink(Clone)"));
			}
			zombies = Zombies();
			Assert.Equal(3, zombies.Length);
			// Each sink is expected one unit above the spot of the zombie it replaces.
			var spots = zombies.Select(z => z.transform.position + Vector3.up).ToArray();
			// A despawn distance of 30 is below the ring's 40-unit minimum, so all three zombies
			// now count as far away and are removed within 1 s.
			spawner.despawnDistance = 30f;
			Engine.Run(1f);
			Assert.All(zombies, z => Assert.True(z == null));
			Assert.All(spots, p => Assert.Contains(p, Named("ZombieSink(Clone)").Select(s => s.transform.position)));
			TestHost.NoExceptions();
		}

		[Fact]
		public void WaveSpawnerSendsGrowingTimedWavesAndWaveInfoShowsThem()
		{
			var level = StartMission();
			// The level's own spawner is disabled so that only the wave spawner's zombies are
			// counted.
			level.enabled = false;
			var waves = Build.Add<WaveSpawner>("Waves");
			var t = waves.transform;
			waves.zombiePrefab = new[] { Prefabs.Zombie() };
			waves.spawnableLayers = 1 << Build.GroundLayer;
			waves.spawnCenter = level.transform;
			// Checks every 0.5 s; a wave lasts at most 4 s, and the next wave follows 2 s after
			// one ends.
			waves.checkFrequency = 0.5f;
			waves.waveTimeout = 4f;
			waves.waveDelayTimeout = 2f;
			waves.newWaveSound = Build.Clip("Horn");
			var info = waves.gameObject.AddComponent<WaveInfo>();
			info.waveSpawner = waves;
			info.waveCaption = Build.Label("WaveCaption", t);
			info.timerLabel = Build.Label("WaveTimer", t);
			info.waveProgress = Build.Add<UISlider>("WaveSlider", t);

			Engine.Run(1.1f);
			// Wave 1 sends 5 zombies and wave 2 sends 8; the progress slider starts at 0.
			Assert.Equal(5, Zombies().Length);
			Assert.Equal("Wave #1", info.waveCaption.text);
			Assert.Equal("Time left 00:03", info.timerLabel.text);
			Assert.Equal(0f, info.waveProgress.value);
			// Once the 4 s timeout has passed, the wave's zombies are removed and the caption
			// shows the pause between waves.
			Engine.Run(4f);
			Assert.Empty(Zombies());
			Assert.Equal("Prepare for wave", info.waveCaption.text);
			Engine.Run(2.5f);
			// The horn sounds as wave 2 starts.
			Assert.True(TestHost.Logged("Waves plays Horn"));
			Assert.Equal(8, Zombies().Length);
			Assert.Equal("Wave #2", info.waveCaption.text);
			// A wave whose zombies are all killed and gone ends before its time runs out.
			foreach (var zombie in Zombies()) Object.Destroy(zombie);
			// 0.6 s covers one 0.5 s check, which finds no zombies left and ends the wave early.
			Engine.Run(0.6f);
			Assert.Equal("Prepare for wave", info.waveCaption.text);
			TestHost.NoExceptions();
		}

		[Fact]
		public void NavAISpawnerUsesWalkableNodesBehindCoverAndPoolsWhatFallsBehind()
		{
			var level = StartMission();
			// The level's spawner is disabled so that the only zombie comes from the NavAISpawner.
			level.enabled = false;
			var astar = Build.Add<AstarPath>("Pathfinder");
			astar.graphs = new[] { new Pathfinding.NavGraph() };
			// Only the second node is added with true, and that node at (150, 0, 100) is where the
			// zombie appears.
			astar.graphs[0].AddNode(new Vector3(100f, 0f, 60f), false);
			astar.graphs[0].AddNode(new Vector3(150f, 0f, 100f), true);
			var spawner = Build.Add<NavAISpawner>("NavSpawner");
			spawner.spawnCenter = level.transform;
			spawner.zombiePrefab = new[] { Prefabs.Zombie() };
			spawner.spawnableLayers = 1 << Build.GroundLayer;
			spawner.obstacleLayers = 1;
			spawner.maxZombieAmount = 1;
			spawner.spawnProbability = spawner.despawnProbability = 1f;
			Engine.Run(2.1f);
			// With no cover near the nodes, 2.1 s pass without a spawn.
			Assert.Empty(Zombies());
			// A wall at x 120, 80 units long in z, puts the node at x 150 behind cover, so
			// spawning there becomes allowed.
			Build.Box<BoxCollider>(Build.Obj("Wall", null, new Vector3(120f, 1f, 100f)), new Vector3(1f, 3f, 80f));
			Engine.Run(1.1f);
			// Exactly one zombie appears, since maxZombieAmount is 1, and it stands exactly on the
			// node.
			var zombie = Zombies().Single();
			Assert.Equal(new Vector3(150f, 0f, 100f), zombie.transform.position);

			// Turning the center by -90 degrees leaves the zombie behind it; it is pooled by being
			// deactivated, not destroyed.
			level.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
			Engine.Run(1.1f);
			Assert.False(zombie.activeSelf);
			level.transform.rotation = Quaternion.identity;
			Engine.Run(1.1f);
			// Turned back, the pooled zombie is reactivated, with no parent.
			Assert.True(zombie.activeSelf && zombie.transform.parent == null);
			// Damage of 2 kills it and pools it at once; 1.1 s later the same object spawns again,
			// and a second kill pools it again.
			zombie.GetComponent<DestroyableObject>().ApplyDamage(2f, GameRoot.Game.player.gameObject);
			Assert.False(zombie.activeSelf);
			Engine.Run(1.1f);
			Assert.True(zombie.activeSelf);
			zombie.GetComponent<DestroyableObject>().ApplyDamage(2f, GameRoot.Game.player.gameObject);
			Assert.False(zombie.activeSelf);
			TestHost.NoExceptions();
		}

		[Fact]
		public void MobSpawnerSpawnsAroundItsActivatorForgetsActivatedMobsDestroysFarOnes()
		{
			// The level's spawner is disabled; the player at x 100 stands inside the 20-unit
			// radius of the MobSpawner at x 110.
			StartMission().enabled = false;
			var player = GameRoot.Game.player;
			player.transform.position = new Vector3(100f, 0f, 100f);
			var spawner = Build.Add<MobSpawner>("MobSpawner");
			spawner.transform.position = new Vector3(110f, 0f, 100f);
			spawner.spawnRadius = 20f;
			spawner.mobPrefabs = new[] { Prefabs.Zombie() };
			spawner.spawnableLayers = 1 << Build.GroundLayer;
			spawner.maxMobs = 1;
			spawner.spawnProbability = spawner.despawnProbability = 1f;
			Engine.Run(2.1f);
			var first = Zombies().Single();
			// The mob is placed 40 to 60 units from the player, its activator, not from the
			// spawner.
			Assert.InRange(Vector3.Distance(first.transform.position, player.transform.position), 40f, 60f);
			// Once hit, the first mob no longer counts toward maxMobs of 1, so a second is spawned
			// while the first stays.
			first.GetComponent<DestroyableObject>().ApplyDamage(2f, player.gameObject);
			Engine.Run(1.1f);
			Assert.Equal(2, Zombies().Length);
			spawner.despawnDistance = 30f;
			Engine.Run(1.1f);
			// With despawnDistance 30 only the counted mob is removed; the forgotten first one is
			// left alone.
			Assert.Equal(new[] { first }, Zombies());
			TestHost.NoExceptions();
		}
	}
}

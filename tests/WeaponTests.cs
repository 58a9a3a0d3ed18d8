// Weapons and destruction in a started mission, the timers, spawners and the spawn pool.
using System.Linq;
using brisaVik.Weapons;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WeaponTests
	{
		/// <summary>
		/// Builds a named box collider at a position, scaled by size on every axis. It adds a
		/// Rigidbody only when body is true, so static targets and falling props come from one
		/// helper.
		/// </summary>
		static GameObject Crate(string name, Vector3 position, float size = 1f, bool body = false)
		{
			var go = Build.Shape(name, null, position, name);
			Build.Box<BoxCollider>(go, Vector3.one * size);
			if (body) go.AddComponent<Rigidbody>();
			return go;
		}

		/// <summary>
		/// Counts matching log lines, so a test can check how many times a message was written, not
		/// just whether it was.
		/// </summary>
		static int Count(string text) { return Debug.Lines.Count(l => l.Contains(text)); }

		static PathologicalGames.SpawnPool Pool { get { return GameRoot.Game.defaultSpawnPool; } }

		[Fact]
		public void MeleePointsLandInTurnTheBarrelBreaksAndItsXPBallsFlyToThePlayer()
		{
			EnemyTests.StartMission();
			var player = GameRoot.Game.player;
			player.transform.position = new Vector3(100f, 0f, 32.5f);
			var weapon = player.GetComponent<KangarooController>().meleeWeapon;
			// These two points replace the weapon's own. A 1-point hit comes at 0.1 s with 0.3
			// reach, and a 1.9-point hit at 0.3 s with 1.5 reach. At 0.25 s only the first has
			// landed, leaving 1 hp. By 0.35 s the second has also landed, and it exceeds what is
			// left.
			weapon.attacks = new[]
			{
				new MeleeWeapon.WeaponAttackPoint { time = 0.1f, damage = 1f, distance = 0.3f },
				new MeleeWeapon.WeaponAttackPoint { time = 0.3f, damage = 1.9f, distance = 1.5f },
			};
			var barrel = GameObject.Find("Barrel");
			weapon.Attack();
			Engine.Run(0.25f);
			Assert.Equal(1f, barrel.GetComponent<DestroyableObject>().hp);
			Engine.Run(0.1f);
			// Unity's overloaded equality makes a destroyed object compare equal to null, which is
			// how removal is checked here and below.
			Assert.True(barrel == null);
			Assert.Equal(2, GameRoot.Game.score);
			var balls = Object.FindObjectsOfType<XPBall>();
			Assert.InRange(balls.Length, 2, 6);
			Engine.Run(0.3f);
			// At 0.65 s after the attack the balls are expected to be solid and not yet scoring.
			// By 1.45 s the live ones are weightless triggers. By 4.95 s every ball is inactive
			// and back out of the pool.
			Assert.All(balls, b => Assert.False(b.collider.isTrigger || b.GetComponent<ScoringObject>().enabled));
			Engine.Run(0.8f);
			Assert.All(balls.Where(b => b.gameObject.activeSelf), b => Assert.False(b.rigidbody.useGravity || !b.collider.isTrigger));
			Engine.Run(3.5f);
			Assert.All(balls, b => Assert.False(b.gameObject.activeSelf || Pool.IsSpawned(b.transform)));
			// Each collected ball adds one point to the 2 the barrel gave.
			Assert.Equal(2 + balls.Length, GameRoot.Game.score);

			// A crate with a child collider loses one point's damage; with no scoring it still drops XP,
			// and a live ball 20 units away is drawn to the player.
			var crate = Crate("Crate", weapon.transform.position);
			Build.Box<BoxCollider>(Build.Obj("Lid", crate.transform, Vector3.zero), Vector3.one);
			var destroyable = crate.AddComponent<DestroyableObject>();
			destroyable.hp = 5f;
			crate.AddComponent<XPDropGenerator>().xpMin = 1;
			weapon.Attack();
			Engine.Run(0.25f);
			Assert.Equal(4f, destroyable.hp);
			var ball = Object.FindObjectsOfType<XPBall>().Single(b => b.gameObject.activeSelf);
			// The ball is set 20 units to the side and 0.5 units up from the player.
			ball.transform.position = player.transform.position + new Vector3(20f, 0.5f, 0f);
			Engine.Run(1.1f);
			Assert.Equal(0.5f, ball.rigidbody.drag);
			TestHost.NoExceptions();
		}

		[Fact]
		public void RangedShotsFlyDamageAndGoBackToThePoolOrExpire()
		{
			EnemyTests.StartMission();
			var gun = Build.Obj("Gun", null, new Vector3(100f, 1f, 60f)).AddComponent<RangedWeapon>();
			// Turned 90 degrees about y, the gun fires along +x from a muzzle 0.5 units ahead, at
			// x 100.5. The crate's near face at x 103.8 lies a little over 3 units away, which a
			// bolt at 10 units per second covers within the 0.4 s run.
			gun.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			gun.projectilePrefab = Engine.Prefab("Bolt", go =>
			{
				go.AddComponent<Rigidbody>().useGravity = false;
				go.AddComponent<SphereCollider>();
				var p = go.AddComponent<ProjectileBase>();
				p.flySpeed = 10f;
				p.damage = 1;
				p.dieEffectPrefab = Prefabs.Effect("Spark", 0.3f);
			}).GetComponent<ProjectileBase>();
			gun.cooldown = 0.5f;
			gun.launchPoints = new[] { Build.Obj("Muzzle", gun.transform, new Vector3(0f, 0f, 0.5f)).transform };
			var target = Crate("Crate", new Vector3(104.3f, 1f, 60f)).AddComponent<DestroyableObject>();
			target.hp = 2f;
			int deaths = 0;
			target.onObjectDestroyed += (d, s) => deaths++;

			gun.Attack();
			// Only one projectile exists at this point, so Single both finds the shot and checks
			// that no second one was made.
			var shot = Object.FindObjectsOfType<ProjectileBase>().Single().transform;
			Engine.Run(0.4f);
			Assert.Equal(1f, target.hp);
			// On a hit the bolt is expected to be despawned into the pool rather than destroyed,
			// and to leave its Spark effect.
			Assert.False(shot.gameObject.activeSelf || Pool.IsSpawned(shot));
			Assert.NotNull(GameObject.Find("Spark(Clone)"));
			// With 0.55 s gone in all, the 0.5 s cooldown has passed. The next Attack therefore
			// fires, and the pool hands back the same transform.
			Engine.Run(0.15f);
			gun.Attack();
			Assert.True(shot.gameObject.activeSelf && Pool.IsSpawned(shot));
			Engine.Run(0.6f);
			// The second bolt takes the last hp, so onObjectDestroyed is raised exactly once.
			Assert.Equal(1, deaths);
			// Facing +z with nothing ahead, the bolt starts near z 60.5 and is past z 85 after 2.9
			// s. The test expects it gone by 3.1 s.
			gun.transform.rotation = Quaternion.identity;
			gun.Attack();
			Engine.Run(2.9f);
			Assert.True(shot.gameObject.activeSelf && shot.position.z > 85f);
			Engine.Run(0.2f);
			Assert.False(shot.gameObject.activeSelf);
			TestHost.NoExceptions();
		}

		[Fact]
		public void DestroyableObjectTakesForceDamageAndIgnoresLightHits()
		{
			EnemyTests.StartMission();
			var target = Crate("Crate", new Vector3(110f, 0.5f, 30f)).AddComponent<DestroyableObject>();
			target.hp = 10f;
			target.damageByForce = true;
			target.hitEffectPrefab = Prefabs.Effect("Splinters", 0.5f);
			int hits = 0;
			target.onObjectHit += (d, s) => hits++;
			// The 0.5 damage comes straight off the hp, but this light hit is expected to raise no
			// onObjectHit and spawn no Splinters.
			target.ApplyDamage(0.5f, null);
			Assert.Equal(9.5f, target.hp);
			Assert.Null(GameObject.Find("Splinters(Clone)"));

			// A half-size rock dropped from 3 units onto the crate, with damageByForce on, is
			// expected to count as one hit. That hit takes 5.5 to 6.1 points off the 9.5 left.
			Crate("Rock", new Vector3(110f, 3f, 30f), 0.5f, true);
			Engine.Run(1f);
			Assert.InRange(target.hp, 3.4f, 4f);
			Assert.Equal(1, hits);
			Assert.NotNull(GameObject.Find("Splinters(Clone)"));
			// The cart's right face is 0.5 units from the crate. Moving at 2 units per second with
			// no gravity, it meets the crate in about 0.25 s. That Vehicle-tagged hit is expected
			// to take all the remaining hp.
			var cart = Crate("Cart", new Vector3(108.5f, 0.55f, 30f), 1f, true).rigidbody;
			cart.tag = "Vehicle";
			cart.useGravity = false;
			cart.velocity = new Vector3(2f, 0f, 0f);
			Engine.Run(0.5f);
			Assert.Equal(0f, target.hp);
			Assert.Equal(2, hits);
			TestHost.NoExceptions();
		}

		[Fact]
		public void ExplosionPushesTheBodiesInItsRadiusAwayOncePerSpawn()
		{
			EnemyTests.StartMission();
			// Near sits 2 units from the blast at x 110 and far sits 8 units away. The test
			// expects far to stay still and near to get speed 5 along the 2-unit outward offset
			// tipped upward.
			var near = Crate("Near", new Vector3(112f, 0.5f, 30f), 1f, true).rigidbody;
			var far = Crate("Far", new Vector3(118f, 0.5f, 30f), 1f, true).rigidbody;
			var blast = Engine.Prefab("Blast", go => go.AddComponent<Explosion>().force = 10f).transform;
			var first = Pool.Spawn(blast, new Vector3(110f, 0.5f, 30f), Quaternion.identity);
			Engine.Step();
			Assert.Equal(1, Count("Explosion > explode 2 colliders"));
			Assert.Equal(new Vector3(2f, 1f, 0f).normalized * 5f, near.velocity);
			Assert.Equal(Vector3.zero, far.velocity);
			Engine.Run(0.5f);
			// Despawning and respawning must return the same instance. The second Step logs a
			// second explode, so the push runs on each spawn, not once per object.
			Pool.Despawn(first);
			Assert.Same(first, Pool.Spawn(blast, new Vector3(110f, 0.5f, 30f), Quaternion.identity));
			Engine.Step();
			Assert.Equal(2, Count("Explosion > explode"));
			TestHost.NoExceptions();
		}

		[Fact]
		public void PropsWakeKickTurnToRagdollsOrSettleToBeKnockedAndDespawnOutOfView()
		{
			EnemyTests.StartMission();
			var player = GameRoot.Game.player;
			var scarecrow = Crate("Scarecrow", new Vector3(98f, 0.5f, 21f), 1f, true);
			scarecrow.rigidbody.isKinematic = true;
			var sway = scarecrow.AddComponent<Animator>();
			scarecrow.AddComponent<WakeOnTouch>();
			var ball = Crate("Ball", new Vector3(101f, 0.5f, 21f), 1f, true).AddComponent<KickOnTouch>();
			ball.force = new Vector3(0f, 0f, 10f);
			ball.forceMode = ForceMode.VelocityChange;
			var front = Crate("PropFront", new Vector3(100f, 0.5f, 25f), 1f, true);
			var behind = Crate("PropBehind", new Vector3(100f, 0.5f, 5f), 1f, true);
			foreach (var prop in new[] { front, behind })
			{
				Build.Box<BoxCollider>(Build.Obj("Sensor", prop.transform), Vector3.one * 1.4f).isTrigger = true;
				prop.AddComponent<RagdollInteraction>().despawnTimeout = 0.5f;
			}
			var figure = Crate("Figure", new Vector3(102f, 0.5f, 18f));
			figure.collider.isTrigger = true;
			var replace = figure.AddComponent<ReplaceByRagdoll>();
			replace.sourceRenderer = figure.renderer;
			replace.ragdoll = Engine.Prefab("FigureRagdoll", go => Build.Box<BoxCollider>(go, Vector3.one).gameObject.AddComponent<Rigidbody>());
			replace.ragdoll.AddComponent<MeshRenderer>();
			Engine.Run(1f);
			// After 1 s the prop at z 5, with its 0.5 s timeout, is expected gone while the one at
			// z 25 stays. The test's name ties this to being out of view.
			Assert.True(behind == null && front != null);

			// r is the player's half width. Each Touch puts the player's edge 0.05 units past a
			// face. For example, 98.45 + r reaches into the scarecrow, whose face is at 98.5. At z
			// 24.35 the player meets only the front prop's 1.4-size sensor, not its body at 24.5.
			float r = player.collider.bounds.extents.x;
			void Touch(float x, float z) { player.transform.position = new Vector3(x, 0f, z); Engine.Step(); }
			Touch(98.45f + r, 21f);
			Assert.False(scarecrow.rigidbody.isKinematic || sway.enabled);
			Touch(100.55f - r, 21f);
			// The kick sets about 10 along z as a velocity change. The test also expects a small x
			// speed of 0.1 to 0.2.
			Assert.InRange(ball.rigidbody.velocity.z, 9.5f, 10f);
			Assert.InRange(ball.rigidbody.velocity.x, 0.1f, 0.2f);
			Touch(100f, 24.35f - r);
			Assert.True(front.rigidbody.velocity.y > 40f && front.rigidbody.velocity.z > 100f);
			Touch(101.55f - r, 18f);
			Assert.True(figure == null);
			var copy = GameObject.Find("FigureRagdoll(Clone)");
			// The ragdoll copy is expected to carry an instance of the figure's material and to
			// stand where the figure stood, moving at 150.
			Assert.Equal("Figure (Instance)", copy.renderer.sharedMaterial.name);
			Assert.Equal(new Vector3(102f, 0.5f, 18f), copy.transform.position);
			Assert.Equal(150f, copy.rigidbody.velocity.magnitude, 1);

			// Killed, a destroyable one swaps for its ragdoll pushed up, once.
			var dummy = Crate("Dummy", new Vector3(90f, 0.5f, 18f));
			var life = dummy.AddComponent<DestroyableObject>();
			var dies = dummy.AddComponent<ReplaceByRagdoll>();
			dies.sourceRenderer = dummy.renderer;
			dies.ragdoll = replace.ragdoll;
			life.ApplyDamage(1f, player.gameObject);
			Engine.Step();
			Assert.True(dummy == null);
			// The figure's copy sits at x 102, so the one west of x 95 can only be the dummy's.
			var fallen = Object.FindObjectsOfType<Rigidbody>().Where(b => b.name == "FigureRagdoll(Clone)" && b.transform.position.x < 95f);
			Assert.True(fallen.Single().velocity.y > 140f);
			TestHost.NoExceptions();
		}

		[Fact]
		public void TimersDespawnDestroyAndHideAndARestartEmptiesThePool()
		{
			EnemyTests.StartMission();
			var puff = Prefabs.Effect("Puff", 0.5f).transform;
			var pooled = Pool.Spawn(puff, Vector3.zero, Quaternion.identity);
			var loose = Object.Instantiate(puff);
			var idle = Crate("Debris", new Vector3(110f, 3f, 30f), 1f, true).AddComponent<DespawnOnIdle>();
			idle.despawnTimeout = 1f;
			var stays = Crate("Wreck", new Vector3(112f, 0.5f, 30f), 1f, true).AddComponent<DespawnOnIdle>();
			stays.despawnTimeout = 0f;
			var sign = Build.Add<DisableAfterTimeout>("Sign");
			sign.timeout = 0.5f;
			// After 0.6 s the 0.5 s Puff timers have run. The pooled puff is despawned, the one
			// made with Instantiate is destroyed, and the sign with its 0.5 s timeout is disabled.
			Engine.Run(0.6f);
			Assert.False(pooled.gameObject.activeSelf || Pool.IsSpawned(pooled) || sign.gameObject.activeSelf || loose != null);
			// Spawning again returns the same pooled puff. Re-enabling the sign restarts its
			// timer, so both are still on 0.3 s later.
			Assert.Same(pooled, Pool.Spawn(puff, Vector3.zero, Quaternion.identity));
			sign.gameObject.SetActive(true);
			Engine.Run(0.3f);
			Assert.True(pooled.gameObject.activeSelf && sign.gameObject.activeSelf && idle != null);
			Engine.Run(2f);
			// By 2.9 s in all, the debris with a 1 s idle timeout is gone, while the wreck with
			// timeout 0 is expected to stay.
			Assert.True(idle == null && stays != null);
			Assert.False(sign.gameObject.activeSelf);
			// A restart from the pause menu must empty the pool, including a puff spawned just
			// before it.
			Pool.Spawn(puff, Vector3.zero, Quaternion.identity);
			TestHost.Click("PauseButton");
			TestHost.Click("PauseRestartButton");
			Assert.False(pooled.gameObject.activeSelf || Pool.IsSpawned(pooled));
			TestHost.NoExceptions();
		}

		[Fact]
		public void SpoilAndObjectSpawnersKeepTheirOneObjectAroundThePlayer()
		{
			EnemyTests.StartMission();
			var player = GameRoot.Game.player;
			var spoils = Build.Add<SpoilSpawner>("Tree");
			var tree = spoils.gameObject;
			spoils.spoilPrefabs = new[] { Engine.Prefab("Apple", go => Build.Box<SphereCollider>(go, Vector3.one).isTrigger = true).AddComponent<ScoringObject>() };
			spoils.spoilPrefabs[0].disableOnActivate = true;
			spoils.spawnPoint = Build.Obj("Branch", tree.transform, new Vector3(96f, 0.5f, 20f)).transform;
			spoils.spawnEffect = Build.Obj("Glow", tree.transform);
			spoils.spawnOnStart = true;
			spoils.spawnProbabily = 1f;
			var spawner = Build.Obj("CrateSpot", null, new Vector3(100f, 0.5f, 60f)).AddComponent<ObjectSpawner>();
			spawner.spawnDistance = 50f;
			spawner.despawnDistance = 60f;
			spawner.objectPrefab = Engine.Prefab("SpotCrate");
			// The first Step spawns the apple at the branch, because spawnOnStart is set and
			// spawnProbabily is 1.
			Engine.Step();
			var first = tree.GetComponentInChildren<ScoringObject>().gameObject;
			Assert.Equal(spoils.spawnPoint.position, first.transform.position);
			// The player's front edge lands 0.05 units past the apple's near side at z 19.5. That
			// touch is expected to disable the apple, being disableOnActivate, and the spawn
			// effect with it.
			player.transform.position = new Vector3(96f, 0f, 19.55f - player.collider.bounds.extents.z);
			Engine.Step();
			Assert.False(first.activeSelf || spoils.spawnEffect.activeSelf);
			player.transform.position = new Vector3(92f, 0f, 20f);
			Engine.Run(1.2f);
			// The true argument counts inactive children too, so 2 means a second apple was
			// spawned while the first stays disabled.
			Assert.Equal(2, tree.GetComponentsInChildren<ScoringObject>(true).Length);

			var crate = GameObject.Find("SpotCrate(Clone)").transform;
			Assert.Equal(spawner.transform.position, crate.position);
			// z 190 is 130 units from the spawner, past despawnDistance 60. The player at x 92, z
			// 20 is about 41 units away, inside spawnDistance 50. So the crate is despawned and
			// expected back at the spawner within 1.1 s.
			crate.position = new Vector3(100f, 0.5f, 190f);
			Engine.Run(1.1f);
			Assert.Equal(spawner.transform.position, crate.position);
			Assert.True(crate.gameObject.activeSelf && TestHost.Logged("ObjectSpawner > despawn"));
			TestHost.NoExceptions();
		}
	}
}

// The host's part: the gameplay prefabs (the player, pickups, the zombie, effects).
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		/// <summary>The player GameState instantiates at the mission's spawn point: its pivot is at its feet.</summary>
		public static Player Player()
		{
			// The player is assigned inside the callback given to Engine.Prefab. It is returned
			// after that call, so it is null unless the callback has already run.
			Player player = null;
			Engine.Prefab("Player", go =>
			{
				go.tag = "Player";
				var t = go.transform;
				var body = go.AddComponent<Rigidbody>();
				// Freezing X and Z rotation stops physics from tipping the body over while still
				// letting it turn about Y.
				body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				var box = Build.Box<BoxCollider>(go, new Vector3(1f, 1.6f, 1f));
				// A box 1.6 high centred at 0.9 spans 0.1 to 1.7 above the pivot, leaving 0.1 at
				// the bottom for the feet.
				box.center = new Vector3(0f, 0.9f, 0f);
				go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Kangaroo");
				go.AddComponent<AudioSource>();

				player = go.AddComponent<Player>();
				player.maxHealth = 3f;
				var controller = go.AddComponent<KangarooController>();
				controller.animator = go.AddComponent<Animator>();
				controller.footstepSound = Build.Clip("Footstep", 0.2f);
				// 1 << 8 is 256, the ground layer's bit, which the map's ground uses.
				controller.groundLayers = 1 << Build.GroundLayer;

				// The feet: a small box under the body with its own (shared) material.
				var feet = Build.Obj("Feet", t, new Vector3(0f, 0.05f, 0f));
				feet.tag = "Player";
				// The feet box is 0.1 high and centred at 0.05, so it spans 0 to 0.1 and fills the
				// gap under the body box.
				controller.feetCollider = Build.Box<BoxCollider>(feet, new Vector3(0.8f, 0.1f, 0.8f));
				controller.feetCollider.sharedMaterial = new PhysicMaterial("KangarooFeet");

				// The weapon sits 0.8 up and 0.8 ahead of the pivot.
				var weapon = Build.Obj("Weapon", t, new Vector3(0f, 0.8f, 0.8f)).AddComponent<brisaVik.Weapons.MeleeWeapon>();
				weapon.weaponOwner = go;
				weapon.cooldown = 0.5f;
				weapon.sound = Build.Clip("Punch", 0.3f);
				weapon.gameObject.AddComponent<AudioSource>();
				weapon.attacks = new[]
				{
					new brisaVik.Weapons.MeleeWeapon.WeaponAttackPoint { time = 0.2f, damageType = GameManager.DamageType.Melee, damage = 1f, distance = 1.5f },
				};
				controller.meleeWeapon = weapon;

				var activator = go.AddComponent<ScoringObjectActivator>();
				// 1 << 9 is 512, the pickup layer that Pickup and XPBall put their objects on.
				activator.layerMask = 1 << Build.PickupLayer;
				controller.activator = activator;

				var upgrade = go.AddComponent<KangarooUpgrade>();
				upgrade.upgradeEffectPrefab = Effect("LevelUpEffect", 1.5f);
				var floater = go.AddComponent<FloatInWater>();
				// Set through reflection by field name, because Build.Field reaches fields that
				// are not public.
				Build.Field(floater, "rippleEffectPrefab", Effect("Ripple", 2f));
				go.AddComponent<NJGMapItem>();
			});
			return player;
		}

		public static GameObject XPBall()
		{
			// XP balls go on the pickup layer so the player's activator, which masks that layer,
			// finds them.
			return Engine.Prefab("XPBall", go =>
			{
				go.layer = Build.PickupLayer;
				// Build.Box turns size.x into a sphere radius, so Vector3.one gives a radius of
				// 0.5.
				Build.Box<SphereCollider>(go, Vector3.one);
				var renderer = go.AddComponent<MeshRenderer>();
				renderer.sharedMaterial = new Material("XPGlow");
				var ball = go.AddComponent<XPBall>();
				ball.randomDirection = new Vector3(1f, 0f, 1f);
				ball.randomForce = 4f;
				ball.lifeTime = 6f;
				ball.randomColors = new[] { Color.yellow, Color.green };
				// The ball's target renderer is the one created just above.
				ball.targetRenderer = renderer;
				// The ScoringObject is looked up, not added, so it comes from whatever is already
				// on the object.
				var scoring = go.GetComponent<ScoringObject>();
				scoring.objectType = ScoringObjectType.XP;
				scoring.destroyOnActivate = true;
			});
		}

		/// <summary>A visible effect that goes back to the pool (or is destroyed) after its time.</summary>
		public static GameObject Effect(string name, float seconds)
		{
			return Engine.Prefab(name, go =>
			{
				// The material is named after the effect, so each effect name brings its own
				// material.
				go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
				go.AddComponent<DespawnAfterTimeout>().despawnTimeout = seconds;
			});
		}

		/// <summary>A zombie: legacy animation with its clips, damage and scoring, and a voice.</summary>
		public static GameObject Zombie()
		{
			// The prefab's callback reuses BuildZombie, which the map also calls directly on scene
			// objects.
			return Engine.Prefab("Zombie", go => BuildZombie(go));
		}

		public static ZombieAI BuildZombie(GameObject go)
		{
			var body = go.AddComponent<Rigidbody>();
			body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			// A box 1.8 high centred at 0.9 spans 0 to 1.8, so the zombie stands on its pivot.
			Build.Box<BoxCollider>(go, new Vector3(0.8f, 1.8f, 0.8f)).center = new Vector3(0f, 0.9f, 0f);
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Zombie");

			var animation = go.AddComponent<Animation>();
			var zombie = go.AddComponent<ZombieAI>();
			zombie.idleAnimation = Build.Anim("zombie_idle", 2f);
			zombie.walkAnimation = Build.Anim("zombie_walk", 1f);
			// Only idle and walk loop; the attack, hit and death clips keep their default wrap
			// mode.
			zombie.idleAnimation.wrapMode = zombie.walkAnimation.wrapMode = WrapMode.Loop;
			zombie.attackAnimations = new[] { Build.Anim("zombie_bite", 0.8f), Build.Anim("zombie_swipe", 1f) };
			zombie.hitAnimation = Build.Anim("zombie_hit", 0.5f);
			zombie.deathAnimation = Build.Anim("zombie_death", 1.5f);
			// Each clip is added under its own name so the Animation component can play it by that
			// name.
			foreach (var clip in new[] { zombie.idleAnimation, zombie.walkAnimation, zombie.attackAnimations[0], zombie.attackAnimations[1], zombie.hitAnimation, zombie.deathAnimation })
				animation.AddClip(clip, clip.name);
			zombie.customAnimator = animation;
			zombie.damageType = GameManager.DamageType.Bite;
			zombie.walkSpeed = 1.5f;
			// The zombie senses the player within 8 and attacks within 1.2.
			zombie.playerSenseDistance = 8;
			zombie.attackDistance = 1.2f;
			zombie.behaviourSounds = new[]
			{
				new ZombieAI.SoundBinding { pattern = ZombieAI.BehaviourPattern.Follow, sounds = new[] { Build.Clip("ZombieGroan", 1.5f) } },
				new ZombieAI.SoundBinding { pattern = ZombieAI.BehaviourPattern.Attack, sounds = new[] { Build.Clip("ZombieBite", 0.5f) } },
				new ZombieAI.SoundBinding { pattern = ZombieAI.BehaviourPattern.Hit, sounds = new[] { Build.Clip("ZombieOuch", 0.4f) } },
				new ZombieAI.SoundBinding { pattern = ZombieAI.BehaviourPattern.Death, sounds = new[] { Build.Clip("ZombieDeath", 1f) } },
			};

			var destroyable = go.AddComponent<DestroyableObject>();
			destroyable.hp = 2f;
			destroyable.hitEffectPrefab = Effect("HitEffect", 0.5f);
			// The hit effect appears 1.2 above the pivot, about chest height on a body 1.8 tall.
			destroyable.hitEffectOffset = new Vector3(0f, 1.2f, 0f);
			var scoring = go.AddComponent<ScoringObject>();
			// The Zombie type is what mission tasks, the "Zombie hunter" achievement and the
			// SoundManager's hit sound key on.
			scoring.objectType = ScoringObjectType.Zombie;
			return zombie;
		}
	}
}

using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class ZombieAI : MonoBehaviour {
	/// <summary>
	/// Sounds for one behaviour pattern. PlaySound uses the first binding that matches.
	/// </summary>
	[System.Serializable]
	public class SoundBinding {
		public BehaviourPattern pattern;
		public AudioClip [] sounds;
	}

	private BehaviourPattern pattern;

	public Animation customAnimator;

	public AnimationClip walkAnimation;
	public AnimationClip [] attackAnimations;
	public AnimationClip idleAnimation;

	public AnimationClip hitAnimation;
	public AnimationClip deathAnimation;

	public SoundBinding[] behaviourSounds;

	public GameManager.DamageType damageType;
	
	public float walkSpeed = 10f;
	public float walkAnimationSpeed = 1f;
	public int playerSenseDistance = 50;
	
	public float attackDistance = 0.5f;
	
	public float followSoundProbabilty = 0.05f;
	
	private Transform trackingTransform = null;

	#region Unity
	void OnEnable() {
		// Falls back to the legacy Animation component on this object.
		if (customAnimator == null) {
			customAnimator = animation;
		}

		// set default behaviour pattern
		pattern = BehaviourPattern.Idle;
		
		if (idleAnimation != null) {
			customAnimator.Play(idleAnimation.name, PlayMode.StopAll);
		}

		// listen for damage
		DestroyableObject dmg = GetComponent<DestroyableObject>();

		// Paired with RemoveDamageListeners in OnDisable, so re-enabling does not double the
		// handlers.
		if (dmg != null) {
			// listen for destroy
			dmg.onObjectHit += HandleonObjectHit;
			dmg.onObjectDestroyed += HandleonObjectDestroyed;
		}
	}

	void HandleonObjectDestroyed (DestroyableObject obj, GameObject source)
	{
		Death();
	}

	void HandleonObjectHit (DestroyableObject obj, GameObject source)
	{
		Hit();
	}

	void OnDisable() {
		RemoveDamageListeners();
	}

	void RemoveDamageListeners() {
		DestroyableObject dmg = GetComponent<DestroyableObject>();
		
		if (dmg != null) {
			// stop listening for damage and destroy
			dmg.onObjectHit -= HandleonObjectHit;
			dmg.onObjectDestroyed -= HandleonObjectDestroyed;
		}
	}

	/// <summary>
	/// Tracks the player again every frame, so a replaced player transform is picked up.
	/// </summary>
	void Update() {
		trackingTransform = GameRoot.Player;
		
		Vector3 trackingPosition = trackingTransform.position;
		Vector3 direction = trackingPosition - transform.position;
		
		float distance = Vector3.Distance(transform.position, trackingPosition);
		
		// State machine. Idle turns to Follow inside playerSenseDistance. Follow turns to Attack
		// inside attackDistance and back to Idle at or beyond playerSenseDistance. Hit returns to
		// Idle, and Death is final.
		if (pattern == BehaviourPattern.Idle) {
			// check if player is close enough to activate zombie
			if (distance <= playerSenseDistance) {
				Follow();
			}
		} else if (pattern == BehaviourPattern.Attack) {
			// rotate zombie while attacking
			transform.LookAt(new Vector3(trackingPosition.x, transform.position.y, trackingPosition.z), Vector3.up);
			
			// check if attack animation is finished
			bool attackAnimationStillPlaying = false;
			
			// A new attack waits until no attack clip is playing.
			foreach (AnimationClip attackAnimation in attackAnimations) {
				if (customAnimator.IsPlaying(attackAnimation.name)) {
					attackAnimationStillPlaying = true;
					break;
				}
			}

			// make a new attack if ready
			if (!attackAnimationStillPlaying) {
				if (distance <= attackDistance) {
					Attack();
				} else {
					// player is getting away
					Follow();
				}
			}
		} else if (pattern == BehaviourPattern.Follow) {
			// move forward to position
			transform.position = transform.position + direction.normalized * walkSpeed * Time.deltaTime;
			// Keeps the target at this zombie's own height, so it turns only around the vertical
			// axis.
			transform.LookAt(new Vector3(trackingPosition.x, transform.position.y, trackingPosition.z), Vector3.up);
			
			// check if zombie is near
			if (distance <= attackDistance) {
				// Movement happens first, so this distance is from before this frame's step.
				Attack();
			} else if (distance >= playerSenseDistance) {
				// stop following, player just left
				Idle();
			}
			
			// В каждом кадре, если мы идем к игроку, у нас есть вероятность сделать звук преследования
			if (followSoundProbabilty != 0) {
				// Rolled every frame. At 0.05 and 60 fps that is about three tries a second, and
				// PlaySound drops any try while audio is still playing.
				if (Random.value < followSoundProbabilty) {
					PlaySound(BehaviourPattern.Follow);
				}
			}
		} else if (pattern == BehaviourPattern.Hit) {
			// if we finished hit, switch to idle
			if (hitAnimation != null && !customAnimator.IsPlaying(hitAnimation.name)) {
				// Without a hit clip the pattern never becomes Hit, so this only ends a real hit
				// reaction.
				Idle();
			}
		} else if (pattern == BehaviourPattern.Death) {
			// do nothing
		}
	}

	/// <summary>
	/// Needs at least one attack clip; Random.Range over an empty array gives index 0.
	/// </summary>
	void Attack() {
		pattern = BehaviourPattern.Attack;
		
		// play random attack
		AnimationClip attack = attackAnimations[Random.Range(0, attackAnimations.Length)];
		// Damage lands halfway through the chosen clip. For a 1.2 s clip, that is 0.6 s after the
		// attack starts.
		customAnimator.CrossFade(attack.name, 0.01f);

		// play attack sound
		PlaySound(BehaviourPattern.Attack);

		// apply damage
		StartCoroutine(ApplyDamageLater(attack.length / 2));
	}

	/// <summary>
	/// Anything already playing blocks the new sound, including a looping clip started with repeat.
	/// </summary>
	void PlaySound(BehaviourPattern pattern, bool repeat = false) {
		if (audio.isPlaying) {
			// do not play new sounds on attack, cause it could be repeated
			return;
		}

		// play sound bound to the pattern
		foreach (var binding in behaviourSounds) {
			if (binding.pattern == pattern) {
				if (binding.sounds.Length > 0) {
					if (repeat) {
						audio.loop = true;
						audio.clip = binding.sounds[Random.Range(0, binding.sounds.Length)];
						audio.Play();
					} else {
						audio.PlayOneShot(binding.sounds[Random.Range(0, binding.sounds.Length)]);
					}
				}
				
				break;
			}
		}
	}

	/// <summary>
	/// Checks death and distance again after the delay. A player who stepped out of range, or a
	/// zombie killed meanwhile, deals no damage.
	/// </summary>
	IEnumerator ApplyDamageLater(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (GameRoot.instance != null && pattern != BehaviourPattern.Death) {
			// simple distance check
			if (Vector3.Distance(trackingTransform.position, transform.position) <= attackDistance) {
				// apply damage by type
				float damage = 0f;

				// Bite deals 0.5 and Melee 1. Any other damage type applies 0.
				switch (damageType) {
				case GameManager.DamageType.Bite: 
					damage = 0.5f;
					break;
				case GameManager.DamageType.Melee:
					damage = 1f;
					break;
				}
				
				GameRoot.Game.player.ApplyDamage(damage);
			}
		}
	}

	void Follow() {
		pattern = BehaviourPattern.Follow;
		
		customAnimator.CrossFade(walkAnimation.name, 0.1f);

		// Sets the clip speed apart from walkSpeed, so the stride can be matched to the movement.
		customAnimator[walkAnimation.name].speed = walkAnimationSpeed;
	}
	
	void Idle() {
		pattern = BehaviourPattern.Idle;
		
		if (idleAnimation != null) {
			customAnimator.CrossFade(idleAnimation.name, 0.1f);
		} else {
			// Without an idle clip the zombie stands frozen in its last pose.
			customAnimator.Stop();
		}
	}
	
	void Hit() {
		if (hitAnimation != null) {
			// crossfade to hit animation
			customAnimator.CrossFade(hitAnimation.name, 0.1f);
			// Only a hit clip puts the zombie into Hit, which stops walking and attacking until
			// the clip ends.
			pattern = BehaviourPattern.Hit;
		} else {
			// design decision: do not stop animation from playing, just overlap them
		}

		// play hit sound
		PlaySound(BehaviourPattern.Hit);
	}
	
	void Death() {
		// Set first so pending damage coroutines see the death.
		pattern = BehaviourPattern.Death;

		if (deathAnimation != null) {
			// play death animation and overlay all pother animations
			customAnimator.Play(deathAnimation.name, PlayMode.StopAll);
			// Runs after the death clip has played through once.
			StartCoroutine(DisableAnimationsLater(deathAnimation.length));
		} else {
			// design decision: do not stop animation from playing, just overlap them
		}

		// play death sound
		PlaySound(BehaviourPattern.Death);
		
		// prevent damage on dead zombie
		RemoveDamageListeners();
	}

	IEnumerator DisableAnimationsLater(float timeout) {
		yield return new WaitForSeconds(timeout);

		if (customAnimator != null) {
			// disable all animations, just play death animation in the future
			customAnimator.Stop();

			// Freezes the last death frame. FreezeRotation then lets the body settle without
			// tipping over.
			customAnimator.enabled = false;
		}

		// lock body rotation
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation;

		// despawn the body once it stays idle
		gameObject.AddComponent<DespawnOnIdle>();
	}

	public enum BehaviourPattern {
		Idle,
		Follow,
		Attack,
		Hit,
		Death
	}
	#endregion
}

/*
 * Drives a player character through a small state machine of behaviour patterns, turning Player
 * input events and movement into rigidbody motion, animation cross-fades and sounds. Fire and jump
 * events from Player call DoAttack and DoJump. FixedUpdate advances timed states, then moves and
 * turns the body, which can switch between Idle and Walk. Each state change looks up a
 * StateAnimation entry by pattern, through PlayStateAnimation or DoWalk. The ground check is
 * cached in isOnGroundTemp until LateUpdate clears it, and while the game reports controls locked,
 * input is ignored and the character counts as grounded.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class AlienPlayerController : MonoBehaviour
{
	#region animation definitions
	/// <summary>
	/// Inspector entry tying one pattern to its clips and sounds. PlayStateAnimation picks one clip
	/// at random, while DoWalk indexes clips by movement speed, so for Walk later clips are used at
	/// higher speeds.
	/// </summary>
	[System.Serializable]
	public class StateAnimation
	{
		public BehaviourPattern pattern;
		public AnimationClip[] clips;
		public AudioClip[] sounds;
		/// <summary>
		/// When set, only sounds[0] is used and kept looping on the AudioSource; otherwise a random
		/// entry is played once at the character's position.
		/// </summary>
		public bool loopSound;
		/// <summary>
		/// Playback speed of the chosen clip before any speedIncrease is added; for Walk it also
		/// sets how wide each clip's speed band is in DoWalk.
		/// </summary>
		public float speed = 1.0f;
	}
	#endregion

	#region private data

	/// <summary>
	/// Cached result of the ground ray cast; Unchecked means the next IsOnGround call casts again.
	/// </summary>
	private enum IsOnGroundState
	{
		Unchecked,
		OnGround,
		InAir,
	}

	/// <summary>
	/// Seconds spent in Jump, reset by DoJump and advanced by the fixed time step in FixedUpdate.
	/// </summary>
	private float jumpProgress = 0.0f;

	private Player player;

	private IsOnGroundState isOnGroundTemp;

	#endregion

	#region inspector fields
	
	public float pushPower = 10.0f;
	
	public LayerMask groundLayers;

	/// <summary>
	/// jumpDelay is the wait after entering Jump before upward force starts, jumpSpeed is the force
	/// added each step after that, and jumpTime is how long Jump lasts before DoIdle.
	/// </summary>
	public float jumpDelay = 0.1f;
	public float jumpSpeed = 1.0f;
	public float jumpTime = 0.5f;
	
	public float shootDelay = 0.1f;
	
	/// <summary>
	/// Multiplies forward input or horizontal speed into the speedIncrease that selects a walk
	/// clip.
	/// </summary>
	public float moveAnimationIncreaseFactor = 3.0f;
	public float animationFading = 0.1f;

	/// <summary>
	/// Searched in order by pattern; the first matching entry wins, and a pattern with no entry
	/// stops the animation.
	/// </summary>
	public StateAnimation[] animations;

	#endregion
	#region behaviour pattern
	public enum BehaviourPattern
	{
		Idle,
		Walk,
		Jump,
		Attack,
		InAir,
		Land,
		Hit
	}

	/// <summary>
	/// Current state, read by AlienPlayerSounds and written only inside this class.
	/// </summary>
	public BehaviourPattern pattern { get; private set; }
	#endregion

	#region game engine events
	// Use this for initialization
	void Start()
	{
		player = GetComponent<Player>();
		// Must come after the GetComponent call because EnableAllListeners dereferences player.
		EnableAllListeners();
		
		// Setting Idle first means DoIdle plays nothing when grounded and only switches to InAir
		// when no ground is found.
		pattern = BehaviourPattern.Idle;
		DoIdle();
	}

	/// <summary>
	/// Adds back the handlers OnDisable removed; the first time it runs before Start, which adds them.
	/// </summary>
	void OnEnable()
	{
		if (player != null)
		{
			EnableAllListeners();
		}
	}

	/// <summary>
	/// Unhooks input and the game-end event so the character stops reacting once the game is over.
	/// </summary>
	void HandleonGameEnd (int finalScore, int earnedScore, GameManager.EndGameType endGameType)
	{
		DisableAllListeners();
	}
	
	void OnDisable()
	{
		DisableAllListeners();
	}
	
	/// <summary>
	/// Each call adds the handlers again, so two calls without DisableAllListeners in between would
	/// run every handler twice per event.
	/// </summary>
	void EnableAllListeners()
	{
		player.onFire += OnActionFire;
		player.onJump += OnActionJump;
		if (GameRoot.instance != null)
		{
			GameRoot.Game.onGameEnd += HandleonGameEnd;
		}
	}
	
	void DisableAllListeners()
	{
		player.onFire -= OnActionFire;
		player.onJump -= OnActionJump;
		if (GameRoot.instance != null)
		{
			GameRoot.Game.onGameEnd -= HandleonGameEnd;
		}
	}

	/// <summary>
	/// Interrupts any state with Hit; FixedUpdate returns to Idle once the hit animation ends.
	/// </summary>
	void HandleonHealthDecrease (int decrease, int total)
	{
		pattern = BehaviourPattern.Hit;
		PlayStateAnimation(BehaviourPattern.Hit);
	}

	/// <summary>
	/// Finds the first entry for newPattern, cross-fades to a random clip from it at its speed plus
	/// speedIncrease, then updates the sound. With no entries or no match the animation is stopped
	/// and the sound is left as it was.
	/// </summary>
	void PlayStateAnimation(BehaviourPattern newPattern, float speedIncrease = 0)
	{
		if (animations.Length == 0)
		{
			animation.Stop();
			return;
		}
		
		StateAnimation animationDef = animations[0];
		bool animationFound = false;
		
		for (int i = 0; i < animations.Length; i++)
		{
			animationDef = animations[i];
			if (animationDef.pattern == newPattern)
			{
				animationFound = true;
				break;
			}
		}
		
		if (!animationFound)
		{
			animation.Stop();
			return;
		}
		
		// Int Random.Range excludes the upper bound, so any index in clips can be chosen.
		AnimationClip clip = animationDef.clips[Random.Range(0, animationDef.clips.Length)];
		animation.CrossFade(clip.name, animationFading);
		animation[clip.name].speed = animationDef.speed + speedIncrease;
		
		PlayAnimationSound(animationDef);
	}

	/// <summary>
	/// Chooses among three sound modes: the first clip looping on the attached AudioSource, a
	/// random one-shot at the character's position, or silence when the entry has no sounds.
	/// </summary>
	private void PlayAnimationSound(StateAnimation animationDef)
	{
		if (animationDef.sounds.Length > 0)
		{
			if (animationDef.loopSound)
			{
				AudioClip loopSound = animationDef.sounds[0];
				// Starts the loop when nothing is playing or another loop is, so a one-shot clip
				// already on the source is not cut off and the same loop is not restarted.
				if (!audio.isPlaying || (audio.loop && audio.clip != loopSound))
				{
					audio.clip = loopSound;
					audio.loop = true;
					audio.Play();
				}
			}
			else
			{
				// PlayClipAtPoint plays on a temporary source, so it does not disturb a loop on
				// this object's AudioSource.
				AudioSource.PlayClipAtPoint(animationDef.sounds[Random.Range(0, animationDef.sounds.Length)], transform.position);
			}
		}
		else
		{
			// An entry without sounds stops whatever the source was playing, including a loop from
			// the previous state.
			audio.Stop();
			audio.clip = null;
		}
	}

	/// <summary>
	/// Same search as PlayStateAnimation but returns the entry, or null when none matches; an empty
	/// list also stops the animation.
	/// </summary>
	StateAnimation GetStateAnimation(BehaviourPattern newPattern)
	{
		if (animations.Length == 0)
		{
			animation.Stop();
			return null;
		}
		
		StateAnimation animationDef = animations[0];
		bool animationFound = false;
		
		for (int i = 0; i < animations.Length; i++)
		{
			animationDef = animations[i];
			if (animationDef.pattern == newPattern)
			{
				animationFound = true;
				break;
			}
		}
		
		if (animationFound)
		{
			return animationDef;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// A jump starts only from Idle or Walk; presses in any other state are ignored.
	/// </summary>
	void DoJump()
	{
		if (pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk) return;
		
		pattern = BehaviourPattern.Jump;
		jumpProgress = 0.0f;
		
		PlayStateAnimation(BehaviourPattern.Jump);
	}

	/// <summary>
	/// Only a press from Idle starts the Attack animation; in Walk or Attack it only logs, and
	/// other states ignore the press.
	/// </summary>
	void DoAttack()
	{
		if (pattern != BehaviourPattern.Idle && pattern != BehaviourPattern.Walk && pattern != BehaviourPattern.Attack) return;
		
		if (pattern == BehaviourPattern.Idle)
		{
			pattern = BehaviourPattern.Attack;
			PlayStateAnimation(BehaviourPattern.Attack);
		}
		else if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Attack)
		{
			Debug.Log("TODO: implement melee weapon");
		}
	}

	/// <summary>
	/// When grounded, Idle is set only if it is not already current, so the idle animation is not
	/// restarted every step; in the air InAir is set and its animation played again on each call.
	/// </summary>
	void DoIdle()
	{
		if (IsOnGround())
		{
			if (pattern != BehaviourPattern.Idle)
			{
				pattern = BehaviourPattern.Idle;
				PlayStateAnimation(BehaviourPattern.Idle);
			}
		}
		else
		{
			pattern = BehaviourPattern.InAir;
			PlayStateAnimation(BehaviourPattern.InAir);
		}
	}

	/// <summary>
	/// Picks a walk clip from speedIncrease, with each clip covering a band of width speed /
	/// clips.Length + 0.01. Example: speed 1 and 3 clips give a band of about 0.343, so
	/// speedIncrease 0.5 gives index 1, while 1.2 gives index 3, which is out of range and leaves
	/// the current clip and sound unchanged.
	/// </summary>
	void DoWalk(float speedIncrease = 0)
	{
		// Read before pattern changes so the sound step can tell a new walk from a continuing one.
		bool wasWalking = pattern == BehaviourPattern.Walk;
		// Set before the lookup, so the state is Walk even when no clip is found or the index is
		// out of range.
		pattern = BehaviourPattern.Walk;
		
		StateAnimation walkAnimation = GetStateAnimation(BehaviourPattern.Walk);
		
		if (walkAnimation != null)
		{
			int animationIndex = Mathf.FloorToInt(speedIncrease / (walkAnimation.speed / walkAnimation.clips.Length + 0.01f));
			DebugHUD.Log("Player > move, speed increase: " + speedIncrease + " animation: " + animationIndex);
			
			if (animationIndex >= 0 && animationIndex < walkAnimation.clips.Length)
			{
				AnimationClip clip = walkAnimation.clips[animationIndex];
				this.animation.CrossFade(clip.name, animationFading);
			}
			else
			{
				return;
			}
		}
		else
		{
			return;
		}
		
		// Runs every physics step, so a one-shot sound plays only when the walk starts.
		if (!wasWalking || walkAnimation.loopSound)
		{
			PlayAnimationSound(walkAnimation);
		}
	}
	
	void DoLand()
	{
		pattern = BehaviourPattern.Land;
		PlayStateAnimation(BehaviourPattern.Land);
	}

	void HandleOn_ButtonUp(string buttonName)
	{
	}

	/// <summary>
	/// Grounded means the downward ray from half a unit above the pivot hits groundLayers within
	/// 0.2 of the pivot. A hit farther away leaves the cache Unchecked, so that call returns false
	/// and the next call casts again.
	/// </summary>
	bool IsOnGround()
	{
		// While controls are locked the character always counts as grounded, so DoIdle never
		// switches it to InAir.
		if (controlsLocked)
		{
			return true;
		}
		
		if (isOnGroundTemp == IsOnGroundState.Unchecked)
		{
			Ray ray = new Ray(transform.position + Vector3.up * 0.5f, Vector3.down);
			RaycastHit hitInfo = new RaycastHit();
			
			if (Physics.Raycast(ray, out hitInfo, 10.0f, groundLayers))
			{
				if (Vector3.Distance(hitInfo.point, transform.position) < 0.2f)
				{
					isOnGroundTemp = IsOnGroundState.OnGround;
				}
			}
			else
			{
				isOnGroundTemp = IsOnGroundState.InAir;
			}
		}
		
		return isOnGroundTemp == IsOnGroundState.OnGround;
	}

	#endregion
	#region behaviour - idle, run, die, jump
	/// <summary>
	/// Timed states advance first, then movement is applied, which can switch between Idle and Walk
	/// in the same step.
	/// </summary>
	void FixedUpdate()
	{
		switch (pattern)
		{
		case BehaviourPattern.Idle:
			if (!IsOnGround())
			{
				this.DoIdle();
			}
			break;
		case BehaviourPattern.Jump:
			// Example: with jumpDelay 0.1, jumpTime 0.5 and a 0.02 step, force is added from about
			// the sixth step until Jump ends around the twenty-fifth.
			jumpProgress += Time.fixedDeltaTime;
			
			if (jumpProgress > jumpDelay)
			{
				// ForceMode.Force takes mass and step time into account, so jumpSpeed acts as a
				// force, not a velocity.
				this.rigidbody.AddForce(Vector3.up * jumpSpeed, ForceMode.Force);
			}
			if (jumpProgress >= jumpTime)
			{
				// DoIdle moves to InAir if no ground is found, and landing is then detected in the
				// InAir case.
				DoIdle();
			}
			break;
		case BehaviourPattern.Attack:
			// Attack ends only after the clip finishes and the player is not holding auto fire.
			if (!animation.isPlaying)
			{
				if (!player.isFiring || !player.isAutoFire)
				{
					DoIdle();
				}
			}
			break;
		case BehaviourPattern.InAir:
			// InAir exits through Land, whose animation must finish before Idle.
			if (IsOnGround())
			{
				DoLand();
			}
			break;
		case BehaviourPattern.Land:
			if (!animation.isPlaying)
			{
				DoIdle();
			}
			break;
		case BehaviourPattern.Hit:
			if (!animation.isPlaying)
			{
				DoIdle();
			}
			break;
		}
		
		UpdateMovementAndTurn();
		UpdateActions();
		
		DebugHUD.Log("PlayerState", "State: " + System.Enum.GetName(typeof(BehaviourPattern), pattern) + ", on ground: " + IsOnGround() + ", ground check: " + System.Enum.GetName(typeof(IsOnGroundState), isOnGroundTemp));
	}
	
	/// <summary>
	/// Clears the ground cache once per frame; every FixedUpdate step in the same frame reuses the
	/// earlier result.
	/// </summary>
	void LateUpdate()
	{
		isOnGroundTemp = IsOnGroundState.Unchecked;
	}
	
	void OnActionJump()
	{
		if (controlsLocked) return;
		DoJump();
	}	

	void OnActionFire()
	{
		if (controlsLocked) return;
		DoAttack();
	}

	/// <summary>
	/// Input with squared length above 0.01 moves along forward by movement.y and yaws by
	/// movement.x degrees per second, both scaled by the fixed step. Without input, Idle and Walk
	/// follow the horizontal rigidbody speed instead, so a body that is pushed still shows walking.
	/// </summary>
	void UpdateMovementAndTurn()
	{
		Vector3 movement = player.movement;
		
		if (movement.sqrMagnitude > 0.01f && !controlsLocked)
		{
			Vector3 linearMovement = transform.forward * movement.y * Time.fixedDeltaTime;
			Quaternion rotation = Quaternion.Euler(Vector3.up * movement.x * Time.fixedDeltaTime);
			
			Quaternion newRotation = this.rigidbody.rotation * rotation;
			
			this.rigidbody.MovePosition(transform.position + linearMovement);
			this.rigidbody.MoveRotation(newRotation);
			
			// Only Idle and Walk switch to walking; moving during Jump, Attack, InAir, Land or Hit
			// keeps that state's animation.
			if (pattern == BehaviourPattern.Walk || pattern == BehaviourPattern.Idle)
			{
				DoWalk(Mathf.Abs(movement.y) * moveAnimationIncreaseFactor);
			}
			
			DebugHUD.Log("Movement", "Move: " + movement.ToString("F3"));
		}
		else if (pattern == BehaviourPattern.Idle || pattern == BehaviourPattern.Walk)
		{
			Vector3 velocity = this.rigidbody.velocity;
			// Vertical speed is dropped so falling or rising does not count as walking.
			velocity.y = 0.0f;
			
			float velMagnitude = velocity.magnitude;
			
			if (velMagnitude > 0.1f)
			{
				DoWalk(velMagnitude * moveAnimationIncreaseFactor);
			}
			else
			{
				DoIdle();
			}
			
			DebugHUD.Log("Movement", "Vel: " + velocity.ToString("F3") + ", mag: " + velocity.magnitude.ToString("F5"));
		}
	}
	
	void UpdateActions()
	{
	}
	
	/// <summary>
	/// Treated as unlocked when no GameRoot exists.
	/// </summary>
	bool controlsLocked
	{
		get
		{
			if (GameRoot.instance == null) return false;
			return GameRoot.Game.controlsLocked;
		}
	}
	#endregion
}

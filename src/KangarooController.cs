using UnityEngine;

/// <summary>
/// Component that controls the physics of the Kangaroo (well, maybe not necessarily kangaroo)
/// model, manages animation triggers (like upgrades and deaths), talks to the player instance
/// </summary>
[RequireComponent(typeof(Player), typeof(Rigidbody))]
public class KangarooController : MonoBehaviour 
{
	// Constants
	// -------------------------
	#region
	private const float MoveThreshold = 0.05f;
	#endregion

	// Unity links
	// -------------------------
	#region
	/// <summary>
	/// Animator component drives the animation of the model
	/// </summary>
	public Animator animator;
	/// <summary>
	/// The sound played when the kangaroo makes a step
	/// </summary>
	public AudioClip footstepSound;
	/// <summary>
	/// Collider attached to the bottom of the kangaroo (was done to enhance
	/// the grind)
	/// </summary>
	public Collider feetCollider;
	#endregion

	/// <summary>
	/// Cached player reference, set in OnEnable
	/// </summary>
	private Player player;

	// Public variables
	// ---------------------- 
	#region
	/// <summary>
	/// How quickly the kangaroo forwards
	/// </summary>
	public float moveSpeed = 7.0f;
	/// <summary>
	/// How quickly the kangaroo turns
	/// </summary>
	public float turnSpeed = 120.0f;

	/// <summary>
	/// How high the kangaroo jumps (the first Impulse part of the jump)
	/// </summary>
	public float jumpImpulse = 10.0f;
	/// <summary>
	/// How much forces we apply to thekangaroo for the 'long jump'
	/// </summary>
	public float jumpTime = 1.0f;
	/// <summary>
	/// How high the kangaroo jumps (the force part of the jump)
	/// </summary>
	public float jumpForce = 1.0f;
	#endregion

	/// <summary>
	/// Whether the sweep test should be performed to avoid the kangaroo
	/// going through objects
	/// </summary>
	public bool sweepTest;

	/// <summary>
	/// Serialized in the inspector and copied into weapon in Start, so Attack uses whatever was
	/// assigned at that time.
	/// </summary>
	public brisaVik.Weapons.MeleeWeapon meleeWeapon;
	private brisaVik.Weapons.AbstractWeapon weapon;

	/// <summary>
	/// A scoring object activator
	/// </summary>
	public ScoringObjectActivator activator;
	/// <summary>
	/// An int representing whether the kangaroo controller
	/// has checked for whether the kangaroo is on the ground this frame.
	/// </summary>
	private enum IsOnGroundState {Unchecked = 0, OnGround = 1, InAir = 2};

	/// <summary>
	/// Not read by any of the code here.
	/// </summary>
	private Quaternion targetRotation;
	/// <summary>
	/// Cached ground result for the current frame; LateUpdate resets it to Unchecked.
	/// </summary>
	private IsOnGroundState isOnGroundTemp;

	/// <summary>
	/// Which layers the kangaroo z raycasts to determine if it is on the ground
	/// </summary>
	public LayerMask groundLayers;

	// Unity calls
	// ---------------------
	#region
	private void Start()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}

		// Fire events before Start would find weapon null.
		weapon = meleeWeapon;
	}

	private void HandleOnJump()
	{
		DoJump();
	}

	private void HandleonFire()
	{
		// Attacks unless the activator reports something activatable, in which case Activate runs
		// instead.
		if (!activator.canActivate)
		{
			Attack();
		}
		else
		{
			Activate();
		}
	}

	private void OnEnable()
	{
		// Fetched here rather than in Start because the event subscriptions below need it at once.
		player = GetComponent<Player>();

		player.onFire += HandleonFire;
		player.onJump += HandleOnJump;
		player.onPlayerHit += HandleonPlayerHit;
	}

	void HandleonPlayerHit ()
	{
		animator.SetTrigger("hit");
	}

	private void OnDisable()
	{
		player.onFire -= HandleonFire;
		player.onJump -= HandleOnJump;
		player.onPlayerHit -= HandleonPlayerHit;
	}

	/// <summary>
	/// Update the animator contexts and check for death
	/// </summary>
	private void Update()
	{
		// Update the animations movement and turn layers based on the player input
		animator.SetFloat("movement", player.movement.y);
		animator.SetFloat("turn", player.movement.x);
		animator.SetBool ("moving", Mathf.Abs(player.movement.y) > MoveThreshold);
		animator.SetBool ("turning", Mathf.Abs(player.movement.x) > MoveThreshold);
		
		// Kill the kangaroo
		if (player.health <= 0)
		{
			animator.SetTrigger("death");
			// Kinematic stops physics from moving the body after death; this runs every frame
			// while health stays at or below 0.
			rigidbody.isKinematic = true;
		}
	}

	/// <summary>
	/// Invalidate the IsOnGroundState cache
	/// </summary>
	private void LateUpdate()
	{
		// Cleared after each frame so the next frame's FixedUpdate and jump checks raycast again
		// instead of using stale data.
		isOnGroundTemp = IsOnGroundState.Unchecked;
	}

	/// <summary>
	/// Handle all the physics calcs: 
	/// move the kangaroo forwards
	/// rotate the kangaroo
	/// and make the kangaroo jump
	/// </summary>
	private void FixedUpdate()
	{
		// Do not do any physics if the controls were locked
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
		{
			// Skips movement, turning and the jump force, and also leaves the feet friction as it
			// was.
			return;
		}

		// Get the input first from the player and handle rotation
		Vector3 movement = player.movement;
		
		// Compare with epsilon; only queue the rotation if 
		// there is the actual rotation
		if (Mathf.Abs(movement.x) > MoveThreshold)
		{
			// Increment kangaroo rotation
			Quaternion rotationIncrement = Quaternion.Euler(Vector3.up * movement.x * turnSpeed
									* Time.fixedDeltaTime);
			// Turn rate scales with input, e.g. full input at 120 deg/s and a 0.02 s step turns
			// 2.4 degrees.
			Quaternion newRotation = rigidbody.rotation * rotationIncrement;
			rigidbody.MoveRotation(newRotation);	
		}
		
		// Backward speed is a third of forward, e.g. input -1 at moveSpeed 7 moves 7/3 units per
		// second.
		float moveMagnitude = Mathf.Abs(movement.y);
		if (moveMagnitude > MoveThreshold)
		{
			// Move the kangaroo forwards - with sweep test so we don't penetrate objects
			float testDistance = movement.y * (movement.y > 0 ? moveSpeed 
			                                   : moveSpeed/3.0f) * Time.fixedDeltaTime;
			RaycastHit hit;
			// The sweep only runs in the air; when it hits, the step is skipped entirely rather
			// than shortened.
			if (sweepTest && !IsOnGround() && rigidbody.SweepTest(transform.forward * Mathf.Sign(testDistance), out hit, Mathf.Abs(testDistance)))
			{	
			}
			else
			{
				// No obstacle detected, safe to move
				Vector3 movementVector = transform.forward * testDistance;
				rigidbody.MovePosition(transform.position + movementVector);
			}
			
			// While the Kangaroo was moving, we set it's feet to be slippery.
			feetCollider.material.dynamicFriction = 0.4f;
			// The feet use their own copy of the physic material, so other colliders keep theirs.
			feetCollider.material.staticFriction = 20.0f;
		}
		else
		{
			// Otherwise the feet should be sticky to both kill dynamic and static friction,
			// so the grind is not affected.
			feetCollider.material.dynamicFriction = 10000.0f;
			// Very high friction keeps the standing kangaroo from sliding.
			feetCollider.material.staticFriction = 10000.0f;
		}
		
		// Big jump for Boing!!
		if (player.isJumping && player.jumpTime <= jumpTime)
		{
			// Adds force each physics step while the jump is held, up to jumpTime seconds, on top
			// of the initial impulse from DoJump.
			rigidbody.AddForce(Vector3.up * jumpForce * Time.fixedDeltaTime, ForceMode.Impulse);	
		}
	}

	/// <summary>
	/// Trigger the attack animation and use the weapon
	/// </summary>
	private void Attack()
	{
		animator.SetTrigger("attack");
		weapon.Attack();
	}

	private void Activate()
	{
		activator.Activate();
	}

	private void DoJump()
	{
		if (!IsOnGround())
		{
			// Jump requests in the air are ignored, so there is no double jump.
			return;
		}
		
		// Little jump for Boing!
		rigidbody.AddForce(Vector3.up * jumpImpulse, ForceMode.VelocityChange);
		
		// Spin that tail to the sky
		animator.SetTrigger("jump");
	}
	#endregion

	public void OnSlapHand()
	{
		
	}

	
	/// <summary>
	/// Determines whether the kangaroo is on the ground.
	/// </summary>
	/// <returns><c>true</c> if this instance is on ground; otherwise, <c>false</c>.</returns>
	private bool IsOnGround()
	{
		// If the controls are locked, treat the kangaroo as grounded
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
		{
			// Reported as grounded while controls are locked, without raycasting or touching the
			// cache.
			return true;
		}

		// Try to use this isOnGroundCheck cache to avoid doing these raycasts twice per frame.
		if (isOnGroundTemp == IsOnGroundState.Unchecked) 
		{
			// This ray starts at the kangaroo, then goes down until the first hit. The lenght test
			// determines whether the kangaroo is close enough to the ground.
			Ray ray = new Ray(transform.position + Vector3.up * 0.5f, Vector3.down);
			// The ray starts 0.5 above the pivot and reaches 10 units down.
			RaycastHit hit;
			// Hit only the ground + in maximum 10 units down from kangaroo position
			if (Physics.Raycast(ray, out hit, 10.0f, groundLayers)) 
			{
				// Once we have found some ground, let's take a look how high is the kangaroo hanging in the air
				// Tune 0.2f epsilon if the kangaroo will thell jitter too much
				if (Vector3.Distance(hit.point, transform.position) < 0.2f) 
				{
					// Ground found but farther than 0.2 from the pivot leaves the state Unchecked,
					// so the raycast repeats on the next call in the same frame and the result is
					// false.
					isOnGroundTemp = IsOnGroundState.OnGround;
				}
			} 
			else 
			{
				isOnGroundTemp = IsOnGroundState.InAir;
			}
		}

		// Return the mojo
		return (isOnGroundTemp == IsOnGroundState.OnGround);
	}

	/// <summary>
	/// This method is pinged from animation to play the footstep sound
	/// </summary>
	public void OnFootstep()
	{
		// Needs an AudioSource on this object; none is required by attribute.
		audio.PlayOneShot(footstepSound);
	}
}

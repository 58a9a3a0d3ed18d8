/*
 * Turns virtual input into a movement vector and into fire and jump events, and tracks health
 * clamped between 0 and maxHealth. Update stores this frame's button states, which the next frame
 * uses to detect presses. OnEnable restores full health and clears input state. The static helpers
 * measure direction from the main camera.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public delegate void SimpleActionDelegate();
	public event SimpleActionDelegate onPlayerHealed;
	public event SimpleActionDelegate onPlayerReloaded;

	public event SimpleActionDelegate onPlayerHit;

	public Vector3 movement { get; private set; }

	public bool isAutoFire;
	
	public delegate void ActionDelegate();
	public event ActionDelegate onJump;

	public event ActionDelegate onFire;
	public bool isFiring { get; private set; }

	public bool isJumping { get; private set; }
	public bool canJump = true;

	public float health { get; private set; }
	public float maxHealth;

	private float	jumpStartTime;

	public float jumpTime 
	{
		get 
		{
			return Time.time - jumpStartTime;
		}
	}

	public void ApplyDamage(float amount)
	{
		// Both damage methods clamp at 0, but only this one raises onPlayerHit.
		health -= amount;
		health = health < 0 ? 0 : health;
	
		if (onPlayerHit != null)
			onPlayerHit();
	}

	public void ReduceHealth(float amount)
	{
		health -= amount;
		health = health < 0 ? 0 : health;
	}
	
	public void Heal(float amount)
	{
		health += amount;
		health = health > maxHealth ? maxHealth : health;

		if (onPlayerHealed != null)
			onPlayerHealed();
	}

	public void Heal()
	{
		// Heals a truncated fraction of maxHealth; for example, 150 with a fraction of 0.25 gives
		// 37.5, which becomes 37.
		Heal((int)(maxHealth * Config.HealPercent));
	}

	private void OnEnable()
	{
		health = maxHealth;
		movement = new Vector2();
		isJumping = false;
		isFiring = false;
	}
	// Update is called once per frame
	void Update () 
	{
		DebugHUD.Log("Player", "movement: " + movement.ToString("F2") + ", fire: " + VirtualInput.GetButton(VirtualInput.Button.Fire) + ", jump: " + VirtualInput.GetButton(VirtualInput.Button.Jump));
		// The Vector2 is stored as a Vector3 with z at 0: x is the horizontal axis and y the
		// vertical.
		movement = new Vector2( VirtualInput.GetAxis(VirtualInput.Axis.Horizontal), VirtualInput.GetAxis(VirtualInput.Axis.Vertical) );
		// && binds tighter than ||. Fire triggers on a new press, or every frame while held when
		// isAutoFire is set, because isFiring still holds last frame's state.
		if ( !isFiring && VirtualInput.GetButton(VirtualInput.Button.Fire) || (isFiring && isAutoFire) )
		{
			if (onFire != null)
				onFire();
		}
		isFiring = VirtualInput.GetButton(VirtualInput.Button.Fire);
		
		if (!isJumping && VirtualInput.GetButton(VirtualInput.Button.Jump))
		{
			// The jump timer restarts on each press even when canJump blocks onJump.
			jumpStartTime = Time.time;
			if (onJump != null && canJump)
				onJump();
		}
		isJumping = VirtualInput.GetButton(VirtualInput.Button.Jump);
	}

	public static Vector3 lookDirection { get { return Camera.main.transform.forward;} }

	public static float GetTargetHeading(Vector3 targetPosition)
	{
		Transform cameraTransform = Camera.main.transform;
		// Returns 1 for a target straight ahead of the camera, 0 at 90 degrees and -1 directly
		// behind.
		return Vector3.Dot(cameraTransform.forward, (targetPosition - cameraTransform.position).normalized);
	}

	public void CelebrateGameEnd()
	{
		// Sets health to zero without raising any event.
		health = 0;
	}
}

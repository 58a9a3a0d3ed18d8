using UnityEngine;

/// <summary>
/// This component is added to all the vehicles and activates
/// the car components to drive them arount
/// </summary>
[RequireComponent(typeof(CarControl))]
public class BikeController : MonoBehaviour 
{
	/// <summary>
	/// The car control component
	/// </summary>
	private CarControl carControl;
	/// <summary>
	/// Activate only when used
	/// </summary>
	public GameObject showOnBike;

	/// <summary>
	/// This is meant to turn off all the fancy drift.
	/// </summary>
	public MonoBehaviour[] carComponents;

	public bool steerWithButtons;

	public float interactionDistance = 2.0f;
	private Vector2 movement = Vector2.zero;

	private void Start()
	{
		// Disables itself without GameRoot, so Update never runs and carControl stays unset.
		if (GameRoot.instance == null)
		{
			Debug.LogWarning("BikeController > can't find GameRoot, cancelling");
			enabled = false;
			return;
		}

		carControl = GetComponent<CarControl>();
	}

	private void Update()
	{
		// Update car control
		carControl.motorInput = VirtualInput.GetButton(VirtualInput.Button.Gas) ? 1.0f : 0.0f;
		// Reset every frame so braking applies only while the button is held.
		carControl.brakeInput = 0.0f;
		if (VirtualInput.GetButton(VirtualInput.Button.Break))
		{
			// Brake while moving forward fast enough, otherwise reverse
			if (transform.InverseTransformDirection(rigidbody.velocity).z >= 5.0f)
			{
				carControl.brakeInput = 1.0f;
			}
			else
			{
				carControl.motorInput = -1.0f;
			}
		}

		// Nobody uses reverse gear in a bike
		carControl.gearInput = 1;

		if (steerWithButtons)
		{
			float direction = VirtualInput.GetButton(VirtualInput.Button.SteerLeft) ? -1.0f :
				VirtualInput.GetButton(VirtualInput.Button.SteerRight) ? 1.0f : 0.0f;
			// Lerp rate 5 when released and 1 when held, so the wheel recentres about five times
			// faster than it turns.
			if (direction == 0.0f)
			{
				carControl.steerInput = Mathf.Lerp (carControl.steerInput, direction, Time.deltaTime * 5.0f);
			}
			else
			{
				carControl.steerInput = Mathf.Lerp (carControl.steerInput, direction, Time.deltaTime);
			}
		}
		else
		{
			carControl.steerInput = VirtualInput.GetAxis(VirtualInput.Axis.Horizontal);
		}
	}

	/// <summary>
	/// Activate the bike (engage physics now)
	/// </summary>
	public void ActivateBikeMode()
	{
		enabled = true;
		showOnBike.SetActive(true);

		// Physics is turned back on first, so the lift and rotation reset below act on a live
		// body.
		rigidbody.isKinematic = false;
		rigidbody.WakeUp();

		// Make the engine physics work
		foreach (MonoBehaviour component in carComponents)
		{
			component.enabled = true;
		}

		// Kangaroo will always start with a clean slate, removing weird rotations
		transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
		// And adding a little z to be sure it has not ran into a surface
		transform.position += Vector3.up;
	}

	/// <summary>
	/// Remove this control until kangaroo goes back into the fray
	/// </summary>
	public void DeactivateBikeMode()
	{
		enabled = false;
		showOnBike.SetActive(false);

		foreach (MonoBehaviour component in carComponents)
		{
			component.enabled = false;
		}

		// Kill the power, the rigidbody and drift
		carControl.motorInput = 0.0f;
		// Full brake is left on so the bike does not roll when its components are re-enabled.
		carControl.brakeInput = 1.0f;
		carControl.steerInput = 0.0f;

		// We can kill it quite hard
		rigidbody.isKinematic = true;
		// Kinematic first, then Sleep, so the body stops receiving forces.
		rigidbody.Sleep();
	}
}

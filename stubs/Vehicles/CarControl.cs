// Stand-in for the vehicle-physics asset (CarControl): turns driver inputs into rigidbody motion.
using UnityEngine;

/// <summary>
/// Inputs: motorInput -1..1 (throttle; negative drives backwards), brakeInput 0..1, steerInput -1..1 (right positive),
/// gearInput 1 drive, 0 neutral, -1 reverse. Each FixedUpdate they change the body's velocity along its forward axis
/// (the wheels roll: no ground friction along it) and turn it around its up axis in proportion to speed.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CarControl : MonoBehaviour
{
	public float motorInput;
	public float brakeInput;
	public float steerInput;
	public int gearInput = 1;

	/// <summary>Metres per second gained each second at full throttle.</summary>
	public float acceleration = 8f;
	/// <summary>Metres per second lost each second at full brake.</summary>
	public float brakeDeceleration = 20f;
	/// <summary>Speed the motor drives up to, either way.</summary>
	public float topSpeed = 30f;
	/// <summary>Degrees turned per second, per metre per second of speed, at full steer.</summary>
	public float steerRate = 2f;

	/// <summary>The forward speed set in the last step.</summary>
	[System.NonSerialized] float rolling;

	void FixedUpdate()
	{
		var body = rigidbody;
		if (body == null || body.isKinematic) { rolling = 0f; return; }
		float dt = Time.fixedDeltaTime;

		Vector3 forward = transform.forward;
		Vector3 velocity = body.velocity;
		float speed = Vector3.Dot(velocity, forward);
		Vector3 rest = velocity - forward * speed;
		// The wheels roll: the ground's sliding friction does not slow the car along its forward axis, so the last
		// step's speed is kept unless the body lost more of it than friction takes in a step (it ran into something).
		if (Mathf.Abs(speed - rolling) < 0.5f) speed = rolling;

		float throttle = Mathf.Clamp(motorInput, -1f, 1f) * Mathf.Clamp(gearInput, -1, 1);
		if (throttle != 0f && (Mathf.Abs(speed) < topSpeed || Mathf.Sign(throttle) != Mathf.Sign(speed)))
			speed = Mathf.Clamp(speed + throttle * acceleration * dt, -topSpeed, topSpeed);
		speed = Mathf.MoveTowards(speed, 0f, Mathf.Clamp01(brakeInput) * brakeDeceleration * dt);

		float yaw = Mathf.Clamp(steerInput, -1f, 1f) * steerRate * speed * dt;
		if (yaw != 0f)
		{
			var turn = Quaternion.AngleAxis(yaw, transform.up);
			transform.rotation = turn * transform.rotation;
			forward = transform.forward;
			rest = turn * rest;
		}
		body.velocity = forward * speed + rest;
		rolling = speed;
	}
}

/*
 * Makes a rigidbody bob in water after StartFloating is called, pushing it up with a force that
 * grows as its buoyancy point sinks below waterLevel, and restores its air drag on EndFloating. A
 * single ripple effect is spawned on entering water, on hitting a collider tagged WaterVolume, or
 * at random while floating, and it is removed after rippleLifetime. Listeners can react through
 * onStartFloaing and onEndFloating.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FloatInWater : MonoBehaviour
{
	#region ripple
	const float rippleLifetime = 2.0f;
	
	const float idleRippleProbability = 0.001f;
	
	[SerializeField]
	protected GameObject rippleEffectPrefab;
	
	private GameObject rippleEffect;
	
	public bool rippleEffectInWater = false;
	
	/// <summary>
	/// Drag values captured in Start and restored by EndFloating.
	/// </summary>
	private float airDrag;
	private float airAngularDrag;
	
	private float rippleGenerateTime;
	
	/// <summary>
	/// Blocks a new ripple until the current one is cleared, so at most one exists at a time.
	/// </summary>
	private bool rippleGenerated = false;
	#endregion
	#region floating
	bool _isInWater = false;
	public bool isInWater
	{
		get
		{
			return _isInWater;
		}
		private set
		{
			_isInWater = value;
		}
	}
	
	public float waterLevel = Config.WaterLevel;
	public float floatHeight = 0.5f;

	public Vector3 buoyancyCenterOffset = Vector3.zero;

	public float bounceDamp = 0.5f;

	public float upDownOffsetStrength = 1.0f;

	public float leftRightOffsetStrength = 0.05f;

	public float forwardBackOffsetStrength = 0.3f;
	#endregion
	#region events
	public delegate void FloatDelegate();

	public event FloatDelegate onStartFloaing;
	public event FloatDelegate onEndFloating;
	#endregion
	
	void Start()
	{
		airDrag = rigidbody.drag;
		airAngularDrag = rigidbody.angularDrag;
		rippleGenerateTime = Time.time;
		rippleGenerated = false;
	}
	
	void FixedUpdate()
	{
		if (isInWater)
		{
			Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCenterOffset);
			// The force fades to zero at floatHeight above waterLevel: with floatHeight 0.5, a
			// point 0.25 above the water gives 0.5, and a point 0.5 below gives 2.
			float forceFactor = 1.0f - (actionPoint.y - waterLevel) / floatHeight;		
			
			if (forceFactor > 0.0f)
			{
				// Subtracting vertical velocity times bounceDamp damps the bobbing, and negated
				// gravity turns forceFactor into an upward acceleration in multiples of g.
				Vector3 uplift = -Physics.gravity * (forceFactor - rigidbody.velocity.y * bounceDamp);
				// The cosine and sine terms add a slow sway with a period of about 6.3 seconds,
				// with separate strengths per axis in world space.
				uplift.y += Mathf.Cos(Time.time) * upDownOffsetStrength;
				uplift.z += Mathf.Sin(Time.time) * forwardBackOffsetStrength;
				
				// Moving the action point sideways by a fraction of the collider's half width adds
				// a rolling torque.
				actionPoint += transform.TransformDirection(Vector3.left) * collider.bounds.extents.x * leftRightOffsetStrength * Mathf.Cos(Time.time);
				
				// Acceleration mode ignores mass, so bodies of any mass float at the same depth.
				rigidbody.AddForceAtPosition(uplift, actionPoint, ForceMode.Acceleration);
			}
		}
		
		if (rippleEffect != null)
		{
			if (Time.time - rippleGenerateTime >= rippleLifetime)
			{
				ClearRipples();
			}
		}
		
		if (isInWater && UnityEngine.Random.value <= idleRippleProbability)
		{
			GenerateRipples();
		}
	}
	
	public void StartFloating()
	{
		isInWater = true;
		
		// Attempt at smoothing the movement while in water
		rigidbody.drag = Config.WaterDrag;
		rigidbody.angularDrag = Config.WaterAngularDrag;
		
		if (onStartFloaing != null)
		{
			onStartFloaing();
		}
		
		if (rippleEffectInWater)
		{
			GenerateRipples();
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "WaterVolume")
		{
			GenerateRipples();
		}
	}
	
	void GenerateRipples()
	{
		if (rippleEffectPrefab != null && !rippleGenerated)
		{
			rippleGenerateTime = Time.time;
			rippleGenerated = true;

			rippleEffect = (GameObject)Instantiate( rippleEffectPrefab );
			// The ripple is placed at the point on the water volume's bounds closest to the object
			// and raised slightly.
			Vector3 spawnPoint = WaterVolume.instance.collider.ClosestPointOnBounds(transform.position);
			
			rippleEffect.transform.position = spawnPoint + Vector3.up * 0.1f;
		}
	}
	
	void ClearRipples()
	{
		if (rippleEffect != null)
		{
			Destroy(rippleEffect);
			rippleEffect = null;
			rippleGenerated = false;
		}
	}
	
	public void EndFloating()
	{
		isInWater = false;
		rigidbody.drag = airDrag;
		rigidbody.angularDrag = airAngularDrag;
		
		if (onEndFloating != null)
		{
			onEndFloating();
		}
	}
}

/*
 * Follows a target with the camera, either snapping to an offset or easing toward it, and lets a
 * horizontal drag on the screen swing the view around the target. Update turns mouse or touch
 * drags into angleOffset and lets it decay after release, FixedUpdate measures the target's
 * averaged speed, and LateUpdate places the camera using both unless Lock has been called. Offsets
 * scale with the target's vertical scale and targetScaleFactor, and the smooth path pushes the
 * camera farther out as speed rises, through velocityFactor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GoatCamera : MonoBehaviour
{
	/// <summary>
	/// Set by Lock and cleared by Unlock; while it is true, LateUpdate leaves the transform alone.
	/// </summary>
	public bool locked { get; private set; }
	
    public Transform target; //Camera target to lookat.
    
    public bool cameraTouchTurn;
    
    public Vector3 positionOffset = Vector3.zero; //Camera positional offset in worldspace.
    public Vector3 lookAtOffset = Vector3.zero; //Camera view rotation offset in worldspace.

    public bool smoothCamera = true; //Value used to Enable or disable SmoothCameraFuncton.
    public float followSmoothing = 3; //This variable value determines the position smoothness.
    public float turnSmoothing = 1; //This variable value determines the look at smoothness.
    /// <summary>
    /// Degrees of pitch and yaw per unit of angleOffset; zero on both axes makes dragging have no
    /// effect on placement.
    /// </summary>
    public Vector2 cameraTouchTurnRatio = Vector2.zero;
    /// <summary>
    /// Divisor applied to angleOffset on each frame after release; values above 1 make the view
    /// swing back.
    /// </summary>
    public float cameraTouchReturnSpeed = 1.5f;
    private Vector2 lastFingerPosition;
    private bool isCameraDragging;
    /// <summary>
    /// x is the accumulated horizontal drag in screen widths, and y mirrors its absolute value, so
    /// dragging either way pitches the view the same way.
    /// </summary>
    private Vector2 angleOffset;
    /// <summary>
    /// Previous averaged speed, used to smooth the speed over two samples.
    /// </summary>
    private float lastVelocity;
	
	public bool lockLookAngle; // when locked look angle, camera will NOT follow player rotation. should usually align to world axis. should be used with lockLookAngle.
	
	
	
    /// <summary>
    /// A value of Vector3.zero also serves as the not-yet-initialized marker in FixedUpdate.
    /// </summary>
    Vector3 lastTargetPosition = Vector3.zero; //determines last objective position

    /// <summary>
    /// Per-axis factor by which speed enlarges the offset in SmoothUpdate.
    /// </summary>
    public Vector3 velocityFactor = Vector3.zero;
    public float targetScaleFactor = 1.0f;
    private float velocity;

    void Start()
    {
        if ((target == null) && Application.isPlaying)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target = player.transform;
            }
            else
            {
                Debug.LogWarning("GoatCamera > player not found");
                this.enabled = false;
            }
        }
    }
    
    void Update()
    {
    	if (cameraTouchTurn && Input.GetMouseButtonDown(0))
    	{
    		// Presses in the top 15 percent or the bottom 30 percent of the screen do not start a
    		// drag.
    		if (Input.mousePosition.y / Screen.height < 0.85f)
    		{
    			if (Input.mousePosition.y / Screen.height > 0.3f)
    			{
    				isCameraDragging = true;
	                lastFingerPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	                angleOffset = Vector2.zero;
    			}
            }
    	}
    	
    	if (isCameraDragging)
    	{
    		// Dragging left by half a screen width adds 0.5, which with cameraTouchTurnRatio.x of
    		// 90 gives 45 degrees of yaw.
    		angleOffset.x += (lastFingerPosition.x - Input.mousePosition.x) / Screen.width;
			angleOffset.y = Mathf.Abs(angleOffset.x);
			lastFingerPosition.x = Input.mousePosition.x;
			lastFingerPosition.y = Input.mousePosition.y;
		}
		else
		{
			float ang = angleOffset.magnitude;
			if (ang != 0.0f)
			{
				// Example: with return speed 1.5, an offset of 0.5 falls to about 0.33, 0.22 and
				// 0.15 on the following frames, and it is zeroed once its length before dividing
				// is under 0.01.
				angleOffset /= cameraTouchReturnSpeed;
				
				if (ang < 0.01f && ang > -0.01f)
				{
					angleOffset = Vector2.zero;
				}
			}
		}
		
    	if (Input.GetMouseButtonUp(0))
    	{
    		isCameraDragging = false;
		}
    }

    void LateUpdate()
    {
    	if (locked)
    		return;
    		
    	// Dragging forces the instant path so the view tracks the finger without lag.
    	if (smoothCamera && !isCameraDragging)
    	{
        	SmoothUpdate();
        }
        else
        {
        	InstantUpdate();
        }
    }

    void InstantUpdate()
    {
        if (target != null)
        {
            Vector3 positionOffsetScaled = positionOffset * targetScaleFactor * target.localScale.y;
            Vector3 lookAtOffsetScaled = lookAtOffset * targetScaleFactor * target.localScale.y;
            
            // The offset is rotated by the target's rotation, unless lockLookAngle is set, and
            // then by the drag angles.
            Vector3 newCameraPosition = target.position + (lockLookAngle ? Quaternion.identity : target.rotation) * Quaternion.Euler(angleOffset.y * cameraTouchTurnRatio.y, angleOffset.x * cameraTouchTurnRatio.x, 0.0f) * positionOffsetScaled;
            
            transform.position = newCameraPosition;
            
            transform.LookAt(target.position + lookAtOffsetScaled);
        }
    }

    void SmoothUpdate()
    {
        if (target != null)
        {
            Vector3 newTargetPosition = target.position;
            
            Vector3 positionOffsetScaled = positionOffset * targetScaleFactor * target.localScale.y;
            Vector3 lookAtOffsetScaled = lookAtOffset * targetScaleFactor * target.localScale.y;
            Vector3 smoothedPositionOffset = positionOffsetScaled;
			// Scale multiplies per axis, so the final offset is positionOffset times (1 +
			// velocityFactor × speed); for example, a velocityFactor z of 0.1 at speed 5 stretches
			// z by 1.5.
			smoothedPositionOffset.Scale(velocityFactor * velocity);
			smoothedPositionOffset += positionOffsetScaled;
            
            Vector3 newCameraPosition = target.position + (lockLookAngle ? Quaternion.identity : target.rotation) * Quaternion.Euler(angleOffset.y * cameraTouchTurnRatio.y, angleOffset.x * cameraTouchTurnRatio.x, 0.0f) * smoothedPositionOffset;
            // The interpolation fraction is smoothDeltaTime × followSmoothing, so higher values
            // catch up faster; at 60 fps and 3 it closes about 5 percent of the gap per frame.
            transform.position = Vector3.Slerp(transform.position, newCameraPosition, Time.smoothDeltaTime * followSmoothing);

            // The rotation aims from the current camera position, not the target position, so the
            // camera keeps facing the target while it is still moving.
            Quaternion newCameraRotation = Quaternion.LookRotation(newTargetPosition + lookAtOffsetScaled - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, newCameraRotation, Time.smoothDeltaTime * turnSmoothing);
            
            DebugHUD.Log("GOAT", "Vel: " + velocity.ToString("F6") + ", off: " + smoothedPositionOffset.ToString("F2"));
        }
    }

    void FixedUpdate()
    {
        // On the first step, or whenever the target sits exactly at the origin, the speed history
        // is reset to zero.
        if (lastTargetPosition == Vector3.zero)
        {
            lastTargetPosition = target.position;
            velocity = 0.0f;
            lastVelocity = 0.0f;
        }

        // Speed is distance per fixed step in units per second, averaged with the previous value:
        // a jump from 0 to 10 reads 5, then 7.5, then 8.75.
        float speed = (target.position - lastTargetPosition).magnitude / Time.fixedDeltaTime;
        
        speed = (lastVelocity + speed) / 2.0f;

        lastVelocity = speed;
        lastTargetPosition = target.position;
        velocity = speed;
    }
    
    public void Lock()
    {
    	Debug.Log("GoatCamera > lock");
    	locked = true;
    }
    
    /// <summary>
    /// Besides clearing locked, re-enables this component and turns off the Animation component on
    /// this object so it no longer drives the transform.
    /// </summary>
    public void Unlock()
    {
    	Debug.Log("GoatCamera > unlock");
    	locked = false;
    	this.enabled = true;
    	animation.enabled = false;
    }
}

using UnityEngine;

/// <summary>
/// On-screen NGUI joystick; the thumb follows the touch inside the
/// back widget and the result is exposed as a normalized axis
/// </summary>
public class TouchJoystick : MonoBehaviour 
{
	/// <summary>
	/// The background widget of the joystick
	/// </summary>
	public UIWidget back;
	/// <summary>
	/// The movable thumb widget
	/// </summary>
	public UIWidget thumb;

	private Vector2 centerPoint;
	private Vector2 size;
	private bool thumbDrag;
	private float radius;
	private int touchID;

	/// <summary>
	/// Current joystick axis, each component in -1..1
	/// </summary>
	public Vector2 axis {get; private set;}

	private void Start()
	{
		axis = new Vector2();
		size = new Vector2(back.width, back.height);
		// The radius comes from the width only, so a non-square back still clamps to a circle.
		radius = size.x / 2.0f;
	}

	private void OnEnable()
	{
		// Clears any drag left from before the object was disabled.
		OnThumbRelease();
	}

	private void Update()
	{
		if (thumbDrag)
		{
			// The touch whose finger ID is the pressing touch's ID drives the thumb; with none (NGUI
			// uses negative IDs for the mouse) the mouse position is used.
			Vector2 screenPos = (Vector2)Input.mousePosition;
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).fingerId == touchID)
				{
					screenPos = Input.GetTouch(i).position;
				}
			}
			Vector3 position = GetRelativeMousePosition(screenPos);

			// Keep the thumb inside the joystick circle
			float distance = position.magnitude;
			if (distance > radius)
			{
				// Scales the point back onto the rim, so each axis stays within -1..1.
				position *= radius / distance;
			}

			thumb.transform.localPosition = position;
			// Full deflection gives magnitude 1, e.g. thumb at (radius, 0) gives axis (1, 0).
			axis = new Vector2(position.x / radius, position.y / radius);
			DebugHUD.Log("Joystick", "Joystick > axis: " + axis.ToString("F2") + ", mouse: " + position
				+ ", touchID: " + touchID);
		}
	}

	public void OnThumbPress()
	{
		thumbDrag = true;
		touchID = UICamera.currentTouchID;
	}

	public void OnThumbRelease()
	{
		thumbDrag = false;
		thumb.transform.localPosition = Vector3.zero;
		axis = Vector2.zero;
		DebugHUD.Log("Joystick", "axis: " + axis.ToString("F2"));
	}

	/// <summary>
	/// Converts a screen position to the local space of the joystick back
	/// </summary>
	private Vector3 GetRelativeMousePosition(Vector2 screenPos)
	{
		Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Vector3 worldPos = uiCamera.ScreenToWorldPoint(screenPos);
		return back.transform.worldToLocalMatrix.MultiplyPoint3x4(worldPos);
	}
}

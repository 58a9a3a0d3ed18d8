using UnityEngine;

/// <summary>
/// This component aggregates all the NGUI joystick and button input in 
/// mobile elements and filters it through VirtualInput, which provides the signal
/// in Unity Input format
/// </summary>
public class JoystickAndButtonController : MonoBehaviour 
{
	/// <summary>
	/// The joystick that can be dynamically enabled or disabled; used
	/// to control kangaroo
	/// </summary>
	public TouchJoystick joystick;
	/// <summary>
	/// Button that maps to Fire1 in Input 
	/// </summary>
	public UIButton fireButton;
	/// <summary>
	/// Button that maps to Jump in Input
	/// </summary>
	public UIButton jumpButton;
	/// <summary>
	/// Button that maps to Gas
	/// </summary>
	public UIButton gasButton;
	/// <summary>
	/// Button that maps to Brake
	/// </summary>
	public UIButton breakButton;
	/// <summary>
	/// Button that maps to SteerLeft
	/// </summary>
	public UIButton steerLeft;
	/// <summary>
	/// Button that maps to SteerRight
	/// </summary>
	public UIButton steerRight;
    
	/// <summary>
	/// Runs on the physics step, so a press and release between two steps is never seen.
	/// </summary>
	private void FixedUpdate ()
    {
		// Process the joysticks
		VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, joystick.axis.x);
		VirtualInput.SetAxis(VirtualInput.Axis.Vertical, joystick.axis.y);

		// Process the buttons - those buttons are mobile so they can be NULL
		if (fireButton != null)
		{
			VirtualInput.SetButton(VirtualInput.Button.Fire, fireButton.state == UIButtonColor.State.Pressed);
		}
		if (jumpButton != null)
		{
			VirtualInput.SetButton(VirtualInput.Button.Jump, jumpButton.state == UIButtonColor.State.Pressed);
		}
		if (gasButton != null)
		{
			// The driving buttons also need their object active, so hidden bike controls always
			// read as released.
			VirtualInput.SetButton(VirtualInput.Button.Gas, gasButton.gameObject.activeSelf && gasButton.state == UIButtonColor.State.Pressed);
		}
		if (breakButton != null)
		{
			VirtualInput.SetButton(VirtualInput.Button.Break, breakButton.gameObject.activeSelf && breakButton.state == UIButtonColor.State.Pressed);
		}
		if (steerLeft != null)
		{
			VirtualInput.SetButton(VirtualInput.Button.SteerLeft, steerLeft.gameObject.activeSelf && steerLeft.state == UIButtonColor.State.Pressed);
		}
		if (steerRight != null)
		{
			VirtualInput.SetButton(VirtualInput.Button.SteerRight, steerRight.gameObject.activeSelf && steerRight.state == UIButtonColor.State.Pressed);
		}
	}
}

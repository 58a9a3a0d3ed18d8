using UnityEngine;

/// <summary>
/// Stub in keyboard controls, which will then be pushed
/// through VirtualInput in Unity-friendly format
/// </summary>
public class KeyboardController : MonoBehaviour 
{
	private void FixedUpdate()
	{
		// Zeroes only the axes; button states keep their last values while controls are locked.
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked)
		{
			VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, 0.0f);
			VirtualInput.SetAxis(VirtualInput.Axis.Vertical, 0.0f);
			return;
		}

		bool isRunning = Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift);
		
		// Steering axi (Horizontal is listed in Input manager)
		float horiz = Input.GetAxis ("Horizontal");
		// vert is the raw axis, so Gas and Break follow the key itself rather than the walk
		// scaling.
		float vert = Input.GetAxis ("Vertical");
		VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, horiz);
		// Walking caps forward input at 0.3, which is below KangarooController's 0.05 threshold
		// only for very small axis values.
		VirtualInput.SetAxis(VirtualInput.Axis.Vertical, (isRunning ? 1.0f : 0.3f) * Input.GetAxis ("Vertical"));

		// Buttons
		VirtualInput.SetButton(VirtualInput.Button.Fire, Input.GetButton ("Fire1"));
		VirtualInput.SetButton(VirtualInput.Button.Jump, Input.GetButton ("Jump"));
		VirtualInput.SetButton(VirtualInput.Button.Gas, (vert > 0.0f));
		VirtualInput.SetButton(VirtualInput.Button.Break, (vert < 0.0f));
		VirtualInput.SetButton(VirtualInput.Button.SteerLeft, (horiz < 0.0f));
		VirtualInput.SetButton(VirtualInput.Button.SteerRight, (horiz > 0.0f));
	}
}

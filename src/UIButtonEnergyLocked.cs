using UnityEngine;

/// <summary>
/// Component that will disable button if there is not enough energy to advance to the new mission;
/// also shows the energy icon group while the button is locked
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UIButtonEnergyLocked : MonoBehaviour 
{
	/// <summary>
	/// The GameObject that contains all the objects that display the price, energy icon
	/// and the price itself
	/// </summary>
	public GameObject energyIconGroup;

	/// <summary>
	/// Cached reference, set in OnEnable
	/// </summary>
	private UIButton button;

	/// <summary>
	/// Re-subscribes on every enable and reads the current state at once, so the button is right
	/// even if energy changed while it was disabled.
	/// </summary>
	private void OnEnable()
	{
		// Cache button reference
		if (button == null)
		{
			button = GetComponent<UIButton>();
		}

		GameRoot.Game.onCanPlayChanged += HandleonCanPlayChanged;
		UpdateEnergy();
	}

	void HandleonCanPlayChanged ()
	{
		UpdateEnergy();
	}

	/// <summary>
	/// Update the visuals according to the current energy state
	/// </summary>
	private void UpdateEnergy()
	{
		bool enoughEnergy = GameRoot.Game.canPlayNewMission;
		button.isEnabled = enoughEnergy;
		// The energy icons are shown exactly when the button is disabled.
		energyIconGroup.SetActive(!enoughEnergy);
	}

	private void OnDisable()
	{
		// Must mirror the subscription in OnEnable, or the event would keep calling into a
		// disabled or destroyed object.
		GameRoot.Game.onCanPlayChanged -= HandleonCanPlayChanged;
	}
}

/*
 * Enables the start button only when a new mission can be played; otherwise it shows the energy
 * icon and waits for availability changes until disabled.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class StartMissionButton : MonoBehaviour {
	public GameObject energyShortIcon;
	
	void OnEnable () {
		bool canPlay = GameRoot.Game.canPlayNewMission;
		
		if (!canPlay) {
			GameRoot.Game.onCanPlayChanged += HandleCanPlayChanged;
			energyShortIcon.SetActive(true);
			GetComponent<UIButton>().isEnabled = false;	
		}
		else {
			CanPlayNow();
		}
	}
	
	void CanPlayNow() {
		energyShortIcon.SetActive(false);
		GetComponent<UIButton>().isEnabled = true;
	}

	void HandleCanPlayChanged ()
	{
		// A change that still leaves play blocked keeps the button disabled.
		if (GameRoot.Game.canPlayNewMission) {
			CanPlayNow();
		}
	}
	
	void OnDisable () {
		GameRoot.Game.onCanPlayChanged -= HandleCanPlayChanged;
	}
}

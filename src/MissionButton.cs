/*
 * Shows one mission on a map screen: its label, earned stars, a lock, and whether there is enough
 * energy to play. Refresh binds the button to a mission and checks its lock state. It then either
 * locks the button, or unlocks it and listens for play-availability changes. Start calls Refresh
 * itself unless manualRefresh is set, in which case another component must call it. Clicking
 * selects the mission by key.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class MissionButton : MonoBehaviour {
	public GameManager.MissionKeys missionKey;
	
	public GameObject[] stars;
	public GameObject lockIcon;
	public GameObject starContainer;
	public UILabel scoreLabel;
	public UILabel levelLabel;
	public GameObject proIcon;
	public GameObject energyShortIcon;
	
	Mission linkedMission;
	
	/// <summary>
	/// When true, Start skips the lookup and waits for an outside Refresh call.
	/// </summary>
	public bool manualRefresh = false;
	
	void Start () {
		if (!manualRefresh) {
			Mission mission = GameRoot.Game.FindMissionWithKey(missionKey);
			Refresh(mission);
		}
	}
	
	public void Refresh(Mission mission) {
		// Dropped first so at most one handler stays, and none while locked.
		GameRoot.Game.onCanPlayChanged -= HandleOnCanPlayChanged;
		this.linkedMission = mission;
		// The key is copied from the mission so that OnClick selects the mission passed in.
		this.missionKey = this.linkedMission.missionKey;
		this.linkedMission.CheckLocked();
		
		// The KeepWalking mission is shown unlocked even when it reports itself locked.
		if (this.linkedMission.isLocked && this.linkedMission.missionKey != GameManager.MissionKeys.KeepWalking) {
			LockedState();	
			return;
		}

		// The only handler until the next Refresh or OnDisable.
		GameRoot.Game.onCanPlayChanged += HandleOnCanPlayChanged;
		UnlockedState();
	}
	
	void HandleOnCanPlayChanged ()
	{
		UnlockedState();
	}
	
	void OnClick() {
		GameRoot.Game.SelectMission(missionKey);
		
	}
	
	void UnlockedState() {
		// Stars with an index below the count are shown; 1 star shows only the first.
		int starCount = linkedMission.starCount;
		
		levelLabel.text = linkedMission.label;
			
		if (starContainer != null) {
			for (int i = 0; i < 3; i++) {
				stars[i].SetActive(i < starCount);
			}
			
			starContainer.SetActive(true);
		}
		
		lockIcon.SetActive(false);
		
		if (proIcon != null) {
			proIcon.SetActive(false);
		}
		
		// check energy
		if (GameRoot.Game.energy >= 1f) {
			this.energyShortIcon.SetActive(false);
			GetComponent<UIButton>().isEnabled = true;
		}
		else {
			this.energyShortIcon.SetActive(true);
			GetComponent<UIButton>().isEnabled = false;
		}
	}
	
	void LockedState() {
		
		// If there is no star container, the score label is hidden instead.
		if (starContainer != null) {
			starContainer.SetActive(false);	
		}
		else if (scoreLabel != null) {
			scoreLabel.gameObject.SetActive(false);
		}
		levelLabel.text = linkedMission.label;
		lockIcon.SetActive(true);
		this.energyShortIcon.SetActive(false);
		
		GetComponent<UIButton>().isEnabled = false;
		
		if (proIcon != null) {
			proIcon.SetActive(false);
		}
	}
	
	void ProState() {
		if (starContainer != null) {
			starContainer.SetActive(false);	
		}
		
		if (scoreLabel != null) {
			scoreLabel.gameObject.SetActive(false);
		}
		lockIcon.SetActive(true);
		levelLabel.text = linkedMission.label;
		if (proIcon != null) {
			proIcon.SetActive(true);
		}
		
		GetComponent<UIButton>().isEnabled = false;
	}

	/// <summary>
	/// Drops the availability handler so a disabled button is no longer updated.
	/// </summary>
	void OnDisable () {
		GameRoot.Game.onCanPlayChanged -= HandleOnCanPlayChanged;
	}

	void OnEnable ()
	{
	}
}

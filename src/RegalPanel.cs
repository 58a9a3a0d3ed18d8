/*
 * Shows progress toward a reward ability as a filling icon and a percentage. UpdateData picks the
 * ability's icon, resets the shown progress and sets a target. Update then moves the shown
 * progress toward the target each frame. At full progress it fills the icon, clears the label and
 * shows the complete animation. ShowComplete raises the target to full and can jump there at once.
 */
using System;
using UnityEngine;

public class RegalPanel : MonoBehaviour {
	[Serializable]
	public class AbilityIconBinding {
		public GameManager.PlayerAbilities ability;
		public UISprite icon;
	}
	
	public AbilityIconBinding[] regalIconsBinding;
	
	public UILabel progressLabel;
	
	float progress = 0f;
	float targetProgress = 0f;
	UISprite activeRegalIcon;
	
	public GameObject completeAnimation;
	
	public void UpdateData(GameManager.PlayerAbilities ability, float newProgress) {
		foreach (AbilityIconBinding bind in regalIconsBinding) {
			if (bind.ability == ability) {
				bind.icon.gameObject.SetActive(true);
				bind.icon.fillAmount = 0f;
				activeRegalIcon = bind.icon;
			}
			else {
				bind.icon.gameObject.SetActive(false);	
			}
		}
		
		
		progress = 0f;
		targetProgress = newProgress;
		
		progressLabel.text = "0%";
		
		completeAnimation.SetActive(false);
	}
	

	
	void Update() {
		if (progress < targetProgress) {
			// The rate is half the remaining gap to 1 per second, but at least 0.1 per second;
			// from 0.2 the rate is 0.4.
			progress += Mathf.Max(0.1f, ((1f - progress)/2f)) * Time.deltaTime;
			// Clamped so the shown value never passes the target.
			progress = Mathf.Min(targetProgress, progress);
			
			progressLabel.text = Mathf.RoundToInt(progress * 100f).ToString("N0") + "%";
			
			activeRegalIcon.fillAmount = progress;
		}
		
		if (progress == 1f) {
			activeRegalIcon.fillAmount = 1f;
			progressLabel.text = string.Empty;	
			completeAnimation.SetActive(true);
		}
	}
	
	public void ShowComplete(bool instant = false) {
		targetProgress = 1f;
		if (instant) {
			this.progress = 1f;
		}
	}
}

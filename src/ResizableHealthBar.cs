/*
 * Sizes the health bar to the player's maximum health by placing the bar's right anchor a fixed
 * width per heart past its left anchor. It recomputes on each enable and, while enabled, whenever
 * player abilities change.
 */
using UnityEngine;

public class ResizableHealthBar : MonoBehaviour {
	public UISprite healthBar;
	public int sizePerHeart = 10;
	
	void OnEnable () {
		if (GameRoot.instance == null) {
			// occurs sometimes on iOS, gamemanager doesn't exist yet
			return;
		}
		
		GameRoot.Game.onPlayerAbilitiesChanged += HandleonPlayerAbilitiesChanged;
		
		this.UpdateBar();
	}

	void OnDisable () {
		if (GameRoot.instance == null) {
			// occurs sometimes on iOS, gamemanager doesn't exist yet
			return;
		}
		
		GameRoot.Game.onPlayerAbilitiesChanged -= HandleonPlayerAbilitiesChanged;
	}

	void HandleonPlayerAbilitiesChanged (GameManager.PlayerAbilities ability)
	{
		this.UpdateBar();
	}
	
	void UpdateBar() {
		float maxHealth = GameRoot.Game.CalculatePlayerMaxHealth();
		
		Debug.Log("ResizableHealthBar > update with " + maxHealth + " hearts, total size: " + Mathf.RoundToInt(maxHealth * sizePerHeart) + "px"); 
		
		// For example, 3.5 hearts at 10 per heart give 35, so the right anchor sits 35 units past
		// the left one.
		healthBar.rightAnchor.absolute = healthBar.leftAnchor.absolute + Mathf.RoundToInt(maxHealth * sizePerHeart);
	}
}

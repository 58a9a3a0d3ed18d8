/*
 * Runs a map-selection button that shows the map's summed score and stars and its leaderboard
 * place. On each enable it puts itself into one of three states: unlocked, locked behind a player
 * ability, or waiting for a store purchase. In the purchase state it listens for successful
 * purchases and unlocks when its own item is bought; disabling it drops that listener. Clicking
 * selects the linked map.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class EpisodeButton : MonoBehaviour {
	public GameManager.MapType linkedMapType;
	public UILabel scoreLabel;
	public UILabel starLabel;
	public UILabel gameCenterPlaceLabel;
	public GameObject lockIcon;
	public PurchaseStoreItemButton buyButton;
	public GameManager.PlayerAbilities unlockingAbility;

	public StoreItem storeItem;

	void OnEnable () {
		// Starts unlocked each time, then the ability check takes priority over the purchase
		// check.
		UnlockedState();
		ProcessStats();
		
		if (this.unlockingAbility != GameManager.PlayerAbilities.Nothing && !GameRoot.Game.HasPlayerAbility(this.unlockingAbility)) {
			LockedState();	
		}
		else if (storeItem != null && !storeItem.isBought) {
			PurchaseState();	
		}
	}
	
	void ProcessStats() {
		Mission[] missions = GameRoot.Game.GetMissionsForMap(linkedMapType);
		
		int totalScore = 0;
		int starCount = 0;
		
		// Three stars are possible per mission, so 4 missions give a total of 12.
		int totalStars = (missions.Length) * 3;
		
		foreach(Mission m in missions) {
			// Negative scores and star counts add zero.
			totalScore += Mathf.Max(0, m.score);
			starCount += (m.starCount < 0 ? 0 : m.starCount);
		}
		
		scoreLabel.text = totalScore.ToString("N0");
		starLabel.text = string.Format("{0} / {1}", starCount, totalStars);
		
		gameCenterPlaceLabel.text = "-";
		// A leaderboard entry, when present, replaces the summed score and fills in the place;
		// otherwise the place shows a dash.
		LeaderboardManager.MapHighscoreBinding binding = GameRoot.Scores.GetMapScore(linkedMapType);
		if (binding != null) {
			scoreLabel.text = binding.score.ToString("N0");
			gameCenterPlaceLabel.text = binding.rank.ToString("N0");
		}
	}
	
	void OnPlaceLoaded(int place) {
		gameCenterPlaceLabel.text = place.ToString("N0");
	}
	
	void LockedState() {
		lockIcon.SetActive(true);
		buyButton.gameObject.SetActive(false);
		
		GetComponent<UIButton>().isEnabled = false;
	}
	
	void HandleonPurchaseSuccessful (string productId)
	{
		// Purchases of other products are ignored.
		if (productId == storeItem.itemId) {
			Debug.Log("EpisodeButton > Purchase successful, unlocked " + this);
			UnlockedState();
		}
	}

	void OnDisable () {
		GameRoot.Store.onPurchaseSuccessful -= HandleonPurchaseSuccessful;
	}

	void PurchaseState() {
		lockIcon.SetActive(false);
		
		buyButton.gameObject.SetActive(true);
		buyButton.storeItem = storeItem;
		// The button stays disabled until the purchase handler unlocks it.
		GetComponent<UIButton>().isEnabled = false;
		GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
	}
	
	void UnlockedState() {
		lockIcon.SetActive(false);
		buyButton.gameObject.SetActive(false);
		GetComponent<UIButton>().isEnabled = true;	
	}
	
	void OnClick() {
		GameRoot.Game.SelectMap(linkedMapType);
	}
}

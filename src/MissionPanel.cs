/*
 * Shows the selected map's missions, refreshing one button per mission. It also shows progress
 * toward the map's unlockable reward, measured as the share of missions with at least one star.
 * The reward shows as complete when already bought, is offered for purchase while progress is
 * below full, and is granted as a virtual purchase once every mission has a star.
 */
using UnityEngine;

public class MissionPanel : MenuPanel {
	public UILabel titleLabel;
	public RegalPanel regalPanel;
	public PurchaseStoreItemButton unlockRegalButton;
	
	// associated mission buttons
	public MissionButton[] missionButtons;
	
	public UIButton purchaseEnergyButton;
	
	StoreItem lootItem;
	
	public override void Show ()
	{
		base.Show();

		Mission[] missions = GameRoot.Game.GetMissionsForMap(GameRoot.Game.selectedMapType);

		int missionCount = missions.Length;
		int completedMissions = 0;

		// fill in data
		for (int i = 0; i < missionCount; i++) {
			// missionButtons needs at least as many entries as the map has missions.
			this.missionButtons[i].Refresh(missions[i]);
			if (missions[i].starCount > 0) {
				completedMissions++;
			}
		}
		
		// For example, 3 of 4 missions with stars give 0.75.
		float progress = (float)completedMissions / missionCount;
		
		
		GameManager.UnlockableItemBinding unlockable = GameRoot.Game.GetUnlockableForMap(GameRoot.Game.selectedMapType);
		regalPanel.UpdateData(unlockable.ability, progress);
		
		lootItem = unlockable.item;
		
		// check generic regal for unlocking
		if (unlockable.item.isBought) {
			LootItemUnlocked(true);
		}
		else if (progress < 1f) {
			unlockRegalButton.gameObject.SetActive(true);
			unlockRegalButton.storeItem = lootItem;
			// The handler marks the reward complete when this item is bought; OnDisable removes
			// the handler.
			GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
		}
		else {
			GameRoot.Store.PurchaseAsVirtual(unlockable.item);
			// Full progress unlocks the reward without payment and animates its completion.
			LootItemUnlocked(false);
		}
	}
	
	void HandleonPurchaseSuccessful (string productId)
	{
		if (productId == lootItem.itemId) {
			LootItemUnlocked();
		}
	}
	
	void LootItemUnlocked(bool instant = false) {
		Debug.Log("MissionPanel > loot item unlocked: " + instant);
		unlockRegalButton.gameObject.SetActive(false);
		regalPanel.ShowComplete(instant);
	}
	
	public string questLootName {
		get { return lootItem.label; }
		set {}
	}

	void OnDisable ()
	{
		GameRoot.Store.onPurchaseSuccessful -= HandleonPurchaseSuccessful;
	}
}

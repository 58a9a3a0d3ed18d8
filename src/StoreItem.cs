/*
 * Describes a purchasable item and whether it is bought. Purchase marks one-time items bought,
 * then runs every IAP.IAPActionBase component on the same object with this item.
 */
using System;
using UnityEngine;

public class StoreItem : MonoBehaviour
{
	public enum ItemType
	{
		OneTime,
		Consumable
	}

	public string label;

	public bool isVirtual;

	public string itemIdFree;
	public string itemIdPro;
	public string discountId;

	public ItemType itemType;

	/// <summary>
	/// Always returns itemIdFree; purchase handlers compare product IDs against this value.
	/// </summary>
	public string itemId
	{
		get
		{
			return itemIdFree;
		}
	}

	public bool isBought { get; private set; }

	public StoreItem()
	{
		this.isBought = false;
	}

	public override string ToString()
	{
		return String.Format(
			"[StoreItem: {3}, isBought={0}, itemID={1}, itemDiscountID={2}, virtual={4}, type={5}]",
			this.isBought, this.itemId, this.discountId, gameObject.name, this.isVirtual, this.itemType
		);
	}

	public virtual void Purchase()
	{
		// Consumable items never set isBought, so their actions run on each purchase.
		if (this.itemType == ItemType.OneTime)
		{
			this.isBought = true;
		}

		IAP.IAPActionBase[] actions = GetComponents<IAP.IAPActionBase>();
		foreach (IAP.IAPActionBase action in actions)
		{
			action.Execute(this);
		}
	}

	public virtual void Reset()
	{
		this.isBought = false;
	}
}

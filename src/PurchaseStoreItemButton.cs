/*
 * Hides itself at Start when hideIfBought is set and the item is already bought, and on click
 * hands the store item to GameRoot.UI.PurchaseWithPopup.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class PurchaseStoreItemButton : MonoBehaviour
{
	public StoreItem storeItem;

	public bool hideIfBought;

	void Start()
	{
		if (hideIfBought && this.storeItem.isBought)
		{
			gameObject.SetActive(false);
		}
	}

	private void OnClick()
	{
		GameRoot.UI.PurchaseWithPopup(this.storeItem);
	}
}

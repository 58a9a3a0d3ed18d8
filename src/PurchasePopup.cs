/*
 * Popup that offers one store item for purchase, showing its label, its matching icon, and a free
 * marker for virtual items. Show subscribes to store events. If the product list is not ready yet,
 * it keeps the buy button disabled and requests the list, then enables the button when the list
 * arrives or shows a failure marker. A successful purchase hides the popup, and disabling it
 * removes all three store handlers.
 */
using System;
using UnityEngine;

public class PurchasePopup : MenuPanel {
	[Serializable]
	public class ProductIconBinding {
		[SerializeField]
		public StoreItem item;
		[SerializeField]
		public GameObject icon;
	}
	
	StoreItem item;
	
	public GameObject productListProgress;
	public GameObject productListFail;
	public UIButton purchaseButton;
	public UILabel productLabel;
	public GameObject freeMarker;
	public ProductIconBinding[] iconBinding;
	
	void Awake() {
		// The click handler is attached once, at wake, so repeated Show calls add no more
		// handlers.
		purchaseButton.onClick.Add(new EventDelegate(OnPurchaseItem));
	}
	
	public void Show(StoreItem itemToPurchase) {
		item = itemToPurchase;
		
		GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
		
		if (!GameRoot.Store.productListReady) {
			GameRoot.Store.onProductListReady += HandleonProductListReady;
			GameRoot.Store.onProductListFailed += HandleonProductListFailed;
			purchaseButton.isEnabled = false;
			productListProgress.SetActive(true);
			GameRoot.Store.LoadProductList();
		}
		else {
			purchaseButton.isEnabled = true;
		}
		
		productLabel.text = item.label;
		
		foreach (ProductIconBinding binding in iconBinding) {
			// Icons are matched to the item by id, and only the match is shown.
			if (binding.item.itemId == itemToPurchase.itemId) {
				binding.icon.SetActive(true);
			}
			else {
				binding.icon.SetActive(false);
			}
		}
				
		productListFail.SetActive(false);
		// The progress indicator stays on only while the product list is still loading.
		productListProgress.SetActive(!GameRoot.Store.productListReady);
		
		freeMarker.SetActive(item.isVirtual);
		
		base.Show();
	}
	
	void HandleonProductListFailed () {
		productListProgress.SetActive(false);
		productListFail.SetActive(true);
	}
	
	void HandleonProductListReady () {
		productListProgress.SetActive(false);
		purchaseButton.isEnabled = true;
	}
	
	void HandleonPurchaseSuccessful (string productId)
	{
		// Closes the popup through the panel's tweened hide.
		base.Hide();
	}
	
	void OnPurchaseItem() {
		GameRoot.Store.Purchase(item);
	}
	
	void OnDisable () {
		GameRoot.Store.onPurchaseSuccessful -= HandleonPurchaseSuccessful;
		
		GameRoot.Store.onProductListReady -= HandleonProductListReady;
		GameRoot.Store.onProductListFailed -= HandleonProductListFailed;
	}
}

/*
 * Bridges the StoreKit plugin to the StoreManager. PrepareProductList gathers purchasable ids from
 * the manager's items, and LoadProductsList requests them and waits for StoreKit's ready or failed
 * event. Purchase successes come back through an event subscribed in Init, which Disable has to
 * remove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IAP {
	public class IAPHandlerIOS : IAPHandlerBase
	{
		List<string> productIds;
		
		public override void Init(StoreManager manager) {
			base.Init(manager);

			// Listen to all StoreKit events.  All event listeners MUST be removed before this object is disposed!
			StoreKitManager.OnPurchaseSuccess += HandlePurchaseSuccess;
		}

		public override void Disable() {
			StoreKitManager.OnPurchaseSuccess -= HandlePurchaseSuccess;
		}

		public override void PrepareProductList ()
		{
			// Rebuilt on every call, and LoadProductsList reads it, so this must run before
			// loading.
			productIds = new List<string>();
			
			foreach (var item in _manager._items) {
				// skip virtual items, they can't be bought
				if (item.isVirtual) {
					continue;
				}
				
				// An item with both ids adds two products, its base id and its discount id.
				if (item.itemId != string.Empty) {
					productIds.Add(item.itemId);
				}
				
				if (item.discountId != string.Empty) {
					productIds.Add(item.discountId);
				}
			}
		}

		public override void LoadProductsList ()
		{
			// These are subscribed for each request, and each outcome handler removes both, so a
			// finished request leaves no listener behind.
			StoreKitManager.OnProductListReady += HandleOnProductListReady;
			StoreKitManager.OnProductListFailed += HandleOnProductListFailed;
			
			// Attempt to retrieve potential product metadata
			try
			{
				// Products come from the list built by PrepareProductList.
				StoreKitBinding.requestProductData(productIds.ToArray());
				
				StoreKitBinding.requestProductsList();
				
			}
			catch(Exception ex)
			{
				// the user probably doesn't have a valid product list setup
				StoreKitManager.productsLoadingFailureEvent( ex.Message );
			}
		}

		public override void RestorePurchases ()
		{
			StoreKitBinding.restoreCompletedTransactions();
		}

		public override void Purchase (string itemId)
		{
			StoreKitBinding.purchaseProduct(itemId);
		}

		#region Events
		void HandleOnProductListFailed ()	{
			StoreKitManager.OnProductListReady -= HandleOnProductListReady;
			StoreKitManager.OnProductListFailed -= HandleOnProductListFailed;

			_manager.ProductListFailed();
		}
		
		void HandleOnProductListReady ()
		{
			StoreKitManager.OnProductListReady -= HandleOnProductListReady;
			StoreKitManager.OnProductListFailed -= HandleOnProductListFailed;

			_manager.ProductListReady();
		}

		/// <summary>
		/// Only successes are forwarded to the manager.
		/// </summary>
		void HandlePurchaseSuccess (string productId) {
			_manager.PurchaseSuccessful(productId);
		}
		#endregion
	}
}

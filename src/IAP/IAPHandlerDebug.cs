/*
 * Store handler that answers at once without a platform store. Product loading randomly reports
 * ready or failed, and any purchase goes straight to ProcessNewPurchase.
 */
using UnityEngine;

namespace IAP {
	public class IAPHandlerDebug : IAPHandlerBase {
		public override void LoadProductsList ()
		{
			base.LoadProductsList();
			
			// randomly simulate product list failure
			if (Random.value > 0.3f) {
				// Random.value above 0.3 fails, so about seven loads in ten report failure.
				Debug.Log("IAPHandlerDebug > fail product list");
				_manager.ProductListFailed();
				return;
			} else {
				Debug.Log("IAPHandlerDebug > product list ready");
				_manager.ProductListReady();
			}
		}
		
		public override void Purchase (string itemId)
		{
			base.Purchase (itemId);
			
			Debug.Log("IAPHandlerDebug > purchase product: " + itemId);
			
			_manager.ProcessNewPurchase(itemId);
		}
	}
}

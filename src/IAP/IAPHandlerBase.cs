/*
 * Default store handler. Init keeps the StoreManager for subclasses to call back, and every other
 * operation is an empty virtual for platforms to override.
 */
using UnityEngine;

namespace IAP {
	public class IAPHandlerBase {
		protected StoreManager _manager;

		public virtual void Init(StoreManager manager) {
			_manager = manager;
		}

		public virtual void Disable() {

		}
		
		public virtual void PrepareProductList () {

		}
		
		public virtual void LoadProductsList ()	{

		}
		
		public virtual void RestorePurchases () {

		}
		
		public virtual void Purchase(string itemId) {

		}
	}
}

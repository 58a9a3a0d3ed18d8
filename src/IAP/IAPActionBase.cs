/*
 * Base purchase action; subclasses override Execute to grant a bought StoreItem's reward.
 */
using UnityEngine;

namespace IAP {
	public class IAPActionBase : MonoBehaviour {
		public virtual void Execute(StoreItem item) {

		}
	}
}

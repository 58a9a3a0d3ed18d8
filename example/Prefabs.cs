// The host's part: prefabs, objects that belong to no level until the game instantiates them.
using UnityEngine;

namespace Example
{
	public static partial class Prefabs
	{
		/// <summary>The purchase popup UIManager instantiates under the state's UI.</summary>
		public static PurchasePopup PurchasePopup(StoreManager store)
		{
			PurchasePopup popup = null;
			Engine.Prefab("PurchasePopup", go =>
			{
				popup = go.AddComponent<PurchasePopup>();
				var t = go.transform;
				popup.productLabel = Build.Label("PopupProductLabel", t);
				popup.productListProgress = Build.Label("PopupProgress", t, "Contacting store...").gameObject;
				popup.productListFail = Build.Label("PopupFail", t, "Store unavailable").gameObject;
				popup.freeMarker = Build.Sprite("PopupFree", t, "free").gameObject;
				var icons = Build.Obj("PopupIcons", t).transform;
				popup.purchaseButton = Build.Button("PopupBuyButton", t);
				Build.Button("PopupCloseButton", t, popup, "Hide");
				popup.iconBinding = new PurchasePopup.ProductIconBinding[store._items.Length];
				for (int i = 0; i < store._items.Length; i++)
					popup.iconBinding[i] = new PurchasePopup.ProductIconBinding { item = store._items[i], icon = Build.Sprite("PopupIcon" + store._items[i].name, icons, store._items[i].name).gameObject };
			});
			return popup;
		}
	}
}

/*
 * Creates one purchase popup on first use under the current state's UI, reuses it for later
 * purchases, and Clear destroys it so the next purchase creates a new one.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {

	public PurchasePopup purchasePopupPrefab;
	private PurchasePopup purchasePopup;

	public void PurchaseWithPopup(StoreItem item)
	{
		if(purchasePopup == null)
		{
			// Requires GameRoot to have a current state with a stateUI; the popup stays under that
			// UI even if the state changes later.
			var purchasePopupGo = NGUITools.AddChild(GameRoot.instance.currentState.stateUI.gameObject, purchasePopupPrefab.gameObject);
			purchasePopup = purchasePopupGo.GetComponent<PurchasePopup>();
		}

		purchasePopup.Show(item);
	}

	public void Clear()
	{
		if(purchasePopup != null)
		{
			NGUITools.Destroy(purchasePopup.gameObject);
			purchasePopup = null;
		}
	}
}

/*
 * Holds the store's items and sends purchases through an IAP handler chosen at Start: the debug
 * handler when debugIAP is set, the iOS handler on iPhone, and the Android handler otherwise.
 * Bought items are flagged in PlayerPrefs as "StoreHelper_" plus the item id, and one-time items
 * are applied again on every Start; resetIAP clears those flags and buyAllIAP applies every
 * one-time item. The handler reports back through ProductListReady, ProductListFailed and
 * PurchaseSuccessful, which raise this class's events, and a restore asked for before the product
 * list is ready waits until it arrives.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// CLASS : StoreManager
/// </summary>

public class StoreManager : MonoBehaviour
{
	public bool resetIAP;
	public bool debugIAP;
	public bool buyAllIAP;

	public bool productListReady { get; private set; }

	private bool askedRestorePurchase;

	public StoreItem[] _items;

	private IAP.IAPHandlerBase iapHandler;

	public delegate void PurchaseSuccessfulDelegate(string productId);
	public event PurchaseSuccessfulDelegate onPurchaseSuccessful;

    public delegate void SimpleDelegate();
    public event SimpleDelegate onProductListReady;
    public event SimpleDelegate onProductListFailed;

    private void Start()
    {
        Debug.Log("StoreHelper > initializing");
		productListReady = false;

        var allPurchaseKeys = string.Empty;
        // Reapplying runs during Start, before the handler exists, so onPurchaseSuccessful fires
        // here for each restored item with whatever listeners are attached by then.
        foreach (var item in _items)
        {
           if(resetIAP)
            {
                PlayerPrefs.SetInt("StoreHelper_"+item.itemId, 0);
                item.Reset();
            }else if(PlayerPrefs.GetInt("StoreHelper_" + item.itemId) == 1 || buyAllIAP)
            {
                // Only one-time items are applied again; other item types are not restored from
                // the flag.
                if(item.itemType == StoreItem.ItemType.OneTime)
                {
                    ProcessPurchase(item.itemId);
                }
            } 

            allPurchaseKeys += item.ToString() + "\n";
        }

        Debug.Log(string.Format("StoreManager > found {0} store items ...\n{1}", _items.Length, allPurchaseKeys));

		if (debugIAP)
		{
			iapHandler = new IAP.IAPHandlerDebug();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			iapHandler = new IAP.IAPHandlerIOS();
		}
		else
		{
			iapHandler = new IAP.IAPHandlerAndroid();
		}
		
		// The handler is given this manager so it can call ProductListReady, ProductListFailed and
		// PurchaseSuccessful back.
		iapHandler.Init(this);

		if(buyAllIAP)
		{
			Debug.LogWarning("StoreHelper > all bought");
		}

		if(resetIAP)
		{
			Debug.LogWarning("StoreHelper > all purchases have been reset");
		}

	}

	public void LoadProductList()
	{
		iapHandler.PrepareProductList ();
		// The list request itself waits one fixed update after PrepareProductList.
		StartCoroutine(RequrestProductsList());
	}

	private IEnumerator RequrestProductsList()
	{
		yield return new WaitForFixedUpdate();

		Debug.Log("StoreHelper > requesting products...");
		iapHandler.LoadProductsList();
	}

	public void RestorePurchase()
	{
		if(productListReady)
		{
			iapHandler.RestorePurchases();
		}else{

			// The flag makes ProductListReady call RestorePurchase again once the list arrives; if
			// loading fails the flag stays set until a later successful load.
			askedRestorePurchase = true;
			LoadProductList();
		}
	}

	public StoreItem FindItemByID(string id)
	{
		foreach (var item in _items) {
			// Matches either the normal id or the discount id, so a purchase under a discount id
			// resolves to the same item; the first match in array order wins.
			if(item.itemId == id || item.discountId == id)
			{
				return item;
			}
		}

		return null;
	}

	private void ProcessPurchase(string itemId)
	{
        Debug.Log("StoreHelper > new purchase {" + itemId + "}");
		StoreItem item = FindItemByID(itemId);

		if(item == null)
		{
			Debug.LogWarning("StoreHelper > item not found");
			return;
		}

		item.Purchase();

		// The flag is written only when the item reports itself bought after Purchase; the event
		// below fires whether or not it was.
		if(item.isBought)
		{
			PlayerPrefs.SetInt("StoreHelper_" + itemId, 1);
		}

		if(onPurchaseSuccessful != null)
		{
			onPurchaseSuccessful(itemId);
		}
	}

	private void OnDisable()
	{
		if(iapHandler != null)
		{
			iapHandler.Disable();
		}
	}

	public void Purchase(StoreItem item)
	{
		if(item.isVirtual)
		{
			// Virtual items skip the IAP handler and are processed after one fixed update.
			StartCoroutine(PurchaseVirtualLater(item.itemId));
		}else
		{
			Purchase(item.itemId);
		}
	}

	public void Purchase(string itemId)
	{
		iapHandler.Purchase(itemId);
	}

	public void PurchaseAsVirtual(StoreItem item)
	{
		Debug.Log("StoreHelper > purchase item as virtual " + item);
		ProcessPurchase(item.itemId);
	}

	private IEnumerator PurchaseVirtualLater(string itemId)
	{
		yield return new WaitForFixedUpdate();

		Debug.Log("StoreHelper > purchase virtual item " + itemId);
		ProcessNewPurchase(itemId);
	}

	public void ProcessNewPurchase(string itemId)
	{
		ProcessPurchase(itemId);
	}

	public void ProductListFailed() {

		productListReady = false;

        if (onProductListFailed != null)
            onProductListFailed();
	}
	
	public void ProductListReady() {

		productListReady = true;

        if (onProductListReady != null)
            onProductListReady();

		if(askedRestorePurchase)
		{
			// Cleared before the call so that, with productListReady now true, RestorePurchase
			// goes straight to the handler instead of deferring again.
			askedRestorePurchase = false;
			RestorePurchase();
		}
	}

	public void PurchaseSuccessful(string productId)
	{
		ProcessPurchase(productId);
	}
}

/*
 * Toggles two sets of objects by whether unlockingStoreItem is bought. It checks the bought flag
 * on each enable and unlocks at once when GameRoot.Store reports a purchase with the item's
 * itemId. The subscription is added in OnEnable and removed in OnDisable, so a disabled object
 * gets no purchase callbacks.
 */
using UnityEngine;

public class UnlockByStore : MonoBehaviour
{
	public bool forceLocked;

	public GameObject[] showWhenLocked;
	public GameObject[] showWhenUnlocked;
	public UIWidget[] fadeOutWhenLocked;

	public StoreItem unlockingStoreItem;

	public bool hideWhenUnlocked;

	/// <summary>
	/// Nothing sets this back to true, so once unlocked the object stays unlocked for its lifetime.
	/// </summary>
	private bool _locked = true;
	public bool isLocked
	{
		get
		{
			return this._locked;
		}
	}

	void OnEnable()
	{
		CheckState();
		ProcessState();

		GameRoot.Store.onPurchaseSuccessful += this.HandleonPurchaseSuccessful;
	}

	private void HandleonPurchaseSuccessful(string productId)
	{
		if (productId == this.unlockingStoreItem.itemId)
		{
			Debug.Log("UnlockableItem " + gameObject.name + " > unlock by -> " + unlockingStoreItem);

			this._locked = false;
			ProcessState();
		}
	}

	private void CheckState()
	{
		if (this._locked && this.unlockingStoreItem.isBought)
		{
			Debug.Log("UnlockableItem " + gameObject.name + " > unlock by -> " + unlockingStoreItem);

			this._locked = false;
		}
	}

	private void ProcessState()
	{
		foreach (GameObject o in this.showWhenLocked)
		{
			o.SetActive(this._locked);
		}

		foreach (GameObject o in this.showWhenUnlocked)
		{
			o.SetActive(!this._locked);
		}

		if (this.hideWhenUnlocked && !this._locked)
		{
			// Deactivating the object runs OnDisable, which also drops the purchase subscription.
			gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		GameRoot.Store.onPurchaseSuccessful -= this.HandleonPurchaseSuccessful;
	}

	private void OnClick()
	{
	}
}

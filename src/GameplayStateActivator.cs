using UnityEngine;

/// <summary>
/// Activates the linked scoring object when the player enters the trigger;
/// if the activation is locked behind a store item, the purchase popup is shown
/// and the activation happens after a successful purchase
/// </summary>
[RequireComponent(typeof(ScoringObject))]
public class GameplayStateActivator : MonoBehaviour 
{
	private ScoringObject scoringObject;
	/// <summary>
	/// Store item that unlocks this activator; null if it is always unlocked
	/// </summary>
	public StoreItem unlockingStoreItem;
	/// <summary>
	/// Optional trial item offered while its trial time is not over
	/// </summary>
	public StoreItemTrial trialStoreItem;

	/// <summary>
	/// Set in Start from whether a store item is assigned; becomes false once that item is found
	/// bought.
	/// </summary>
	private bool isLocked;
	private bool activateLater;

	private void OnEnable()
	{
		GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
	}

	void HandleonPurchaseSuccessful (string productId)
	{
		Debug.Log("GameplatStateActivator > handle pruchase: " + productId);
		// A trial purchase also activates the object, although isLocked stays true for the next
		// entry.
		if ((unlockingStoreItem != null && productId == unlockingStoreItem.itemId)
			|| (trialStoreItem != null && productId == trialStoreItem.itemId))
		{
			// Only activates while the player is still in the trigger after the popup; leaving
			// clears the flag.
			if (activateLater)
			{
				Debug.Log("GameplayStateActivator > item bought, activate now!");
				// Activates with the player's collider and position because no trigger collider is
				// available from the purchase event.
				scoringObject.ActivateScoringObject(GameRoot.Player.collider, GameRoot.Player.transform.position);
			}
		}
	}

	private void OnDisable()
	{
		GameRoot.Store.onPurchaseSuccessful -= HandleonPurchaseSuccessful;
	}

	private void Start()
	{
		scoringObject = GetComponent<ScoringObject>();
		scoringObject.activateByPlayerAction = true;

		if (unlockingStoreItem == null)
		{
			isLocked = false;
		}
		else
		{
			isLocked = true;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only objects tagged Player can activate or open the purchase popup.
		if (other.tag != "Player")
		{
			return;
		}

		if (isLocked && unlockingStoreItem != null)
		{
			if (unlockingStoreItem.isBought)
			{
				isLocked = false;
			}
			else
			{
				// A running trial is offered ahead of the full purchase.
				if (trialStoreItem != null && trialStoreItem.trialTimeLeft > 0.0f)
				{
					Debug.Log("GameplayStateActivator > trial lock");
					GameRoot.UI.PurchaseWithPopup(trialStoreItem);
					activateLater = true;
					return;
				}

				Debug.Log("GameplayStateActivator > iap lock");
				GameRoot.UI.PurchaseWithPopup(unlockingStoreItem);
				activateLater = true;
				return;
			}
		}

		Debug.Log("GameplayStateActivator > activate now!");
		scoringObject.ActivateScoringObject(other, other.transform.position);
	}

	private void OnTriggerExit(Collider other)
	{
		// Any collider leaving clears the pending activation, not only the player.
		activateLater = false;
	}
}

/*
 * Subscribes to GameRoot.Store.onPurchaseSuccessful at Start. For each successful purchase it runs
 * the delegate of the first binding whose item's itemId equals the product ID; unmatched IDs do
 * nothing.
 */
using System;
using UnityEngine;

public class StoreItemProcessor : MonoBehaviour
{
	[Serializable]
	public class StoreItemBinding
	{
		[SerializeField]
		public StoreItem item;

		[SerializeField]
		public EventDelegate purchaseDelegate;
	}

	public StoreItemBinding[] storeItemActions;

	void Start()
	{
		GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
	}

	void HandleonPurchaseSuccessful(string productId)
	{
		foreach (StoreItemBinding binding in storeItemActions)
		{
			if (binding.item.itemId == productId)
			{
				binding.purchaseDelegate.Execute();

				break;
			}
		}
	}
}

// Stand-in for the iOS app store plugin (StoreKitManager, StoreKitBinding): answers as a store where nothing is paid.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The store's answers, delivered as events at once (synchronously).</summary>
public static class StoreKitManager
{
	public static event Action OnProductListReady;
	public static event Action OnProductListFailed;
	public static event Action<string> OnPurchaseSuccess;

	/// <summary>The product ids loaded by the last product data request.</summary>
	public static readonly List<string> products = new List<string>();

	static StoreKitManager()
	{
		Engine.ResetHooks += () =>
		{
			OnProductListReady = null;
			OnProductListFailed = null;
			OnPurchaseSuccess = null;
			products.Clear();
		};
	}

	/// <summary>Reports that loading the product list failed.</summary>
	public static void productsLoadingFailureEvent(string error)
	{
		Debug.Log("[StoreKit] product list failed: " + error);
		if (OnProductListFailed != null) OnProductListFailed();
	}

	internal static void ProductListReady()
	{
		if (OnProductListReady != null) OnProductListReady();
	}

	internal static void PurchaseSucceeded(string productId)
	{
		if (OnPurchaseSuccess != null) OnPurchaseSuccess(productId);
	}
}

/// <summary>Requests to the store. Nothing is ever paid unless a test marks the product paid (MarkPaid).</summary>
public static class StoreKitBinding
{
	static readonly List<string> paid = new List<string>();

	static StoreKitBinding()
	{
		Engine.ResetHooks += ClearPaid;
	}

	/// <summary>Test only: the account now owns the product; purchases of it succeed and restore returns it.</summary>
	public static void MarkPaid(string productId)
	{
		if (!paid.Contains(productId)) paid.Add(productId);
	}

	/// <summary>Test only: forgets every paid product.</summary>
	public static void ClearPaid()
	{
		paid.Clear();
	}

	/// <summary>Loads the products of these ids and fires OnProductListReady.</summary>
	public static void requestProductData(string[] productIdentifiers)
	{
		if (productIdentifiers == null) throw new ArgumentNullException("productIdentifiers");
		Debug.Log("[StoreKit] requestProductData: " + string.Join(", ", productIdentifiers));
		StoreKitManager.products.Clear();
		StoreKitManager.products.AddRange(productIdentifiers);
		StoreKitManager.ProductListReady();
	}

	/// <summary>Delivers the loaded product list again: OnProductListReady, or OnProductListFailed when none was requested.</summary>
	public static void requestProductsList()
	{
		Debug.Log("[StoreKit] requestProductsList: " + StoreKitManager.products.Count + " products");
		if (StoreKitManager.products.Count > 0) StoreKitManager.ProductListReady();
		else StoreKitManager.productsLoadingFailureEvent("no product data requested");
	}

	/// <summary>Fires OnPurchaseSuccess if the product is paid; otherwise the purchase ends unpaid and nothing is fired.</summary>
	public static void purchaseProduct(string productIdentifier)
	{
		var isPaid = paid.Contains(productIdentifier);
		Debug.Log("[StoreKit] purchaseProduct: " + productIdentifier + (isPaid ? " paid" : " not paid"));
		if (isPaid) StoreKitManager.PurchaseSucceeded(productIdentifier);
	}

	/// <summary>Fires OnPurchaseSuccess for each paid product (none unless a test marked one).</summary>
	public static void restoreCompletedTransactions()
	{
		Debug.Log("[StoreKit] restoreCompletedTransactions: " + paid.Count + " restored");
		foreach (var id in paid.ToArray()) StoreKitManager.PurchaseSucceeded(id);
	}
}

// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GoogleIABManager's events,
// GooglePurchase, GoogleSkuInfo); not the plugin's code. It answers at once and unpaid: billing is
// supported, every purchase fails, and nothing is owned unless a test puts it in mOwned.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId, orderId, originalJson, signature;
}

public class GoogleSkuInfo
{
	public string productId;
}

public static class GoogleIAB
{
	/// <summary>What the user owns; queryInventory reports it and consumeProduct takes from it.</summary>
	public static readonly List<GooglePurchase> mOwned = new List<GooglePurchase>();

	public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

	public static void unbindService() { }

	/// <summary>Reports every owned purchase, with the details of the SKUs asked for.</summary>
	public static void queryInventory(string[] skus)
	{
		var details = new List<GoogleSkuInfo>();
		foreach (string sku in skus) details.Add(new GoogleSkuInfo { productId = sku });
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(mOwned), details);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = mOwned.Find(p => p.productId == sku);
		if (owned != null) mOwned.Remove(owned);
		GoogleIABManager.Consumed(owned, sku);
	}

	/// <summary>No payment is ever taken, so every purchase fails.</summary>
	public static void purchaseProduct(string sku) { GoogleIABManager.PurchaseFailed(sku + ": no payment was taken", 6); }
}

/// <summary>The plugin's events, raised here from GoogleIAB's calls.</summary>
public static class GoogleIABManager
{
#pragma warning disable CS0067 // never raised here: billing is always supported and nothing is paid for
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent, consumePurchaseFailedEvent, queryInventoryFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent, purchaseSucceededEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
#pragma warning restore CS0067

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> owned, List<GoogleSkuInfo> details) { queryInventorySucceededEvent?.Invoke(owned, details); }
	internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }

	internal static void Consumed(GooglePurchase owned, string sku)
	{
		if (owned == null) consumePurchaseFailedEvent?.Invoke(sku + " is not owned");
		else consumePurchaseSucceededEvent?.Invoke(owned);
	}
}

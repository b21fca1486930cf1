// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo) with no store: it answers UNPAID. Answers come as GoogleIABManager events on the
// next frame, as the plug-in's do: init -> billing supported; queryInventory -> no purchases and no
// sku info (a store that can't be had knows no product, so the game keeps its own prices);
// purchaseProduct -> purchaseFailedEvent ("unpaid: billing stand-in"). Only tests set
// GoogleIAB.testPaid, which makes purchases succeed (owned until consumed).
using System;
using System.Collections.Generic;
using PluginSupport;

public static class GoogleIAB
{
	public static bool testPaid;

	static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
	static int orders;

	public static void enableLogging(bool shouldEnable) { UnityEngine.Debug.Log("[Billing] logging " + shouldEnable); }

	/// <summary>
	/// publicKey is ignored; the plug-in uses it to check purchase signatures, and test purchases
	/// here carry an empty signature.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.PostBillingSupported();
	}

	public static void unbindService() { UnityEngine.Debug.Log("[Billing] service unbound"); }

	/// <summary>
	/// The sku list is only counted, and even test purchases still owned are not listed, unlike the
	/// plug-in, which returns owned purchases.
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		UnityEngine.Debug.Log("[Billing] inventory of " + skus.Length + " skus: no store, no product details");
		GoogleIABManager.PostInventory(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	/// <summary>
	/// developerPayload is ignored, unlike the plug-in, which hands it back with the purchase.
	/// </summary>
	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		UnityEngine.Debug.Log("[Billing] purchase " + sku + (testPaid ? ": paid (test switch)" : ": unpaid"));
		if (!testPaid)
		{
			GoogleIABManager.PostPurchase(null, "unpaid: billing stand-in");
			return;
		}
		var purchase = new GooglePurchase { productId = sku, orderId = "GPA.TEST-" + (++orders), purchaseState = GooglePurchase.GooglePurchaseState.Purchased, signature = "" };
		purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}";
		owned[sku] = purchase;
		GoogleIABManager.PostPurchase(purchase, null);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (owned.TryGetValue(sku, out purchase))
		{
			owned.Remove(sku);
			GoogleIABManager.PostConsume(purchase, null);
		}
		else GoogleIABManager.PostConsume(null, "Item not owned: " + sku);
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// The engine's reset ends the game objects that listened.
	internal static void Forget()
	{
		billingSupportedEvent = null; billingNotSupportedEvent = null;
		queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null; purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
	}

	internal static void PostBillingSupported() { PluginCallbacks.NextFrame(() => billingSupportedEvent?.Invoke()); }

	internal static void PostInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		PluginCallbacks.NextFrame(() => queryInventorySucceededEvent?.Invoke(purchases, skus));
	}

	internal static void PostPurchase(GooglePurchase purchase, string error)
	{
		PluginCallbacks.NextFrame(() => { if (error == null) purchaseSucceededEvent?.Invoke(purchase); else purchaseFailedEvent?.Invoke(error); });
	}

	internal static void PostConsume(GooglePurchase purchase, string error)
	{
		PluginCallbacks.NextFrame(() => { if (error == null) consumePurchaseSucceededEvent?.Invoke(purchase); else consumePurchaseFailedEvent?.Invoke(error); });
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId { get; internal set; }
	public string orderId { get; internal set; }
	public GooglePurchaseState purchaseState { get; internal set; }
	public string originalJson { get; internal set; }
	public string signature { get; internal set; }

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
	}
}

public class GoogleSkuInfo
{
	public string productId { get; internal set; }
	public string title { get; internal set; }
	public string price { get; internal set; }
	public string priceCurrencyCode { get; internal set; }

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2} {3}", productId, title, priceCurrencyCode, price);
	}
}

// Stand-in for Prime31's Google in-app billing plug-in (GoogleIAB, GoogleIABManager events, GooglePurchase,
// GoogleSkuInfo, string.dictionaryFromJson): billing that answers unpaid. init reports billing supported,
// queryInventory succeeds with the purchases owned (none), purchaseProduct reports "User canceled" (response 1),
// all on the next frame. GoogleIAB and GoogleIABManager are in the global namespace, the values in Prime31.
// Only a test may report a purchase, through GoogleIAB.reportPurchaseForTest.
// Each call is logged as "[IAB] ...".
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

namespace Prime31
{
	public static class MiniJsonExtensions
	{
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			return Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		}
	}

	/// <summary>A store listing; the stand-in store lists none.</summary>
	public class GoogleSkuInfo
	{
		public string productId, title, price, description;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string packageName, orderId, productId, developerPayload, type, purchaseToken, signature, originalJson;
		public long purchaseTime;
		public GooglePurchaseState purchaseState;

		/// <summary>From Google's purchase data (orderId, packageName, productId, purchaseTime, purchaseState,
		/// developerPayload, purchaseToken) plus the plug-in's own keys (originalJson, signature, itemType).</summary>
		public GooglePurchase(Dictionary<string, object> dict)
		{
			Func<string, string> s = k => dict.ContainsKey(k) && dict[k] != null ? dict[k].ToString() : null;
			packageName = s("packageName"); orderId = s("orderId"); productId = s("productId");
			developerPayload = s("developerPayload"); purchaseToken = s("purchaseToken");
			type = s("itemType"); signature = s("signature"); originalJson = s("originalJson");
			long.TryParse(s("purchaseTime"), out purchaseTime);
			int state;
			int.TryParse(s("purchaseState"), out state);
			purchaseState = (GooglePurchaseState)state;
		}

		public override string ToString() { return "<GooglePurchase> " + productId + " order " + orderId + " " + purchaseState; }
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
	internal static void PurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
	internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
	internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
	internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public static class GoogleIAB
{
	static readonly List<Action> pending = new List<Action>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	static GoogleIAB()
	{
		Engine.BeforeUpdate += () =>
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		};
	}

	static void Later(Action a) { pending.Add(a); }

	public static void init(string publicKey)
	{
		Debug.Log("[IAB] init");
		Later(GoogleIABManager.BillingSupported);
	}

	/// <summary>Succeeds with the purchases owned (none, unless a test reported one) and no store listing.</summary>
	public static void queryInventory(string[] skus)
	{
		Debug.Log("[IAB] queryInventory " + string.Join(",", skus ?? new string[0]));
		List<GooglePurchase> mine = owned.Where(p => skus == null || skus.Contains(p.productId)).ToList();
		Later(() => GoogleIABManager.QueryInventorySucceeded(mine, new List<GoogleSkuInfo>()));
	}

	/// <summary>Nobody pays here: the purchase is reported cancelled by the user (response 1).</summary>
	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		Debug.Log("[IAB] purchaseProduct " + sku + " -> User canceled");
		Later(() => GoogleIABManager.PurchaseFailed("User canceled. (response: 1:User Canceled)", 1));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = owned.FirstOrDefault(x => x.productId == sku);
		Debug.Log("[IAB] consumeProduct " + sku + (p == null ? " -> not owned" : ""));
		if (p != null) owned.Remove(p);
		Later(() => { if (p != null) GoogleIABManager.ConsumeSucceeded(p); else GoogleIABManager.ConsumeFailed("Item not owned: " + sku); });
	}

	/// <summary>For tests only (nothing in the game or host calls it): reports this purchase as made, at once, and
	/// keeps it owned until consumed.</summary>
	public static void reportPurchaseForTest(GooglePurchase purchase)
	{
		Debug.Log("[IAB] test purchase " + purchase);
		owned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}
}

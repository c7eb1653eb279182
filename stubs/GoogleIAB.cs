// Prime31 Google billing plug-in: a stand-in for the Play store. It answers unpaid: every purchase is
// refused, unless test code sets the internal `paid` switch (by reflection). Answers come on a later frame.
// Owned purchases are kept for the device, one data folder, so a later run's inventory lists them too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 0067 // the not-supported and inventory-failed events are never raised

public static class GoogleIAB {
	internal static bool paid;
	static readonly Dictionary<string, List<string>> devices = new Dictionary<string, List<string>>();

	static GoogleIAB() {
		Engine.Resetting += () => paid = false;
	}

	static List<string> owned {
		get {
			if (!devices.ContainsKey(Application.persistentDataPath)) devices[Application.persistentDataPath] = new List<string>();
			return devices[Application.persistentDataPath];
		}
	}

	/// <summary>
	/// The key is ignored, and billing is always reported as supported.
	/// </summary>
	public static void init(string key) {
		Engine.Log("[store] billing started");
		Engine.Later(GoogleIABManager.answerSupported);
	}

	/// <summary>
	/// An empty body: nothing is verified, whatever is passed.
	/// </summary>
	public static void setAutoVerifySignatures(bool verify) { }

	public static void queryInventory(string[] skus) {
		Engine.Log("[store] inventory asked: " + string.Join(", ", skus));
		// Every sku comes back priced at $0.99, with its own id as title and description, instead
		// of the store's listing.
		Engine.Later(() => GoogleIABManager.answerInventory(
			owned.Select(s => new GooglePurchase { productId = s }).ToList(),
			skus.Select(s => new GoogleSkuInfo { productId = s, title = s, description = s, price = "$0.99", priceAmountMicros = 990000 }).ToList()));
	}

	public static void purchaseProduct(string sku) {
		// No purchase screen is shown. The result depends only on the paid switch, and a bought
		// sku is added once per data folder.
		Engine.Log("[store] purchase " + sku + (paid ? " paid" : " refused"));
		if (paid) {
			Engine.Later(() => {
				if (!owned.Contains(sku)) owned.Add(sku);
				GoogleIABManager.answerPurchased(new GooglePurchase { productId = sku });
			});
		} else {
			Engine.Later(() => GoogleIABManager.answerRefused("unpaid", 1));
		}
	}
}

public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;

	internal static void answerSupported() { billingSupportedEvent?.Invoke(); }
	internal static void answerInventory(List<GooglePurchase> owned, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(owned, skus); }
	internal static void answerPurchased(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void answerRefused(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
}

public class GooglePurchase {
	public string productId;
	public override string ToString() { return productId; }
}

public class GoogleSkuInfo {
	public string productId, title, description, price;
	public long priceAmountMicros;
	public override string ToString() { return productId + " " + price; }
}

namespace Prime31 {
	public static class Utils {
		// Prints the object on one line; a list item by item.
		public static void logObject(object o) {
			IEnumerable items = o as IEnumerable;
			Engine.Log("[log] " + (items != null && !(o is string) ? "[" + string.Join(", ", items.Cast<object>()) + "]" : o));
		}
	}
}

/*
 * Handles Google Play in-app billing through the GoogleIAB plugin for a single remove-ads product.
 * Start initializes billing, and once billing is reported as supported the inventory is queried.
 * Its success callback builds the product list, announces the remove-ads price, and records each
 * owned product as a Unix timestamp in storage before raising OnPurchaseCompleted. BuyItem needs
 * that product list to find a SKU, and HasPurchased later reads the stored timestamp. A flag per
 * ManagerState value blocks a second load, purchase or restore while one is pending, and the
 * matching result callbacks clear it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InAppPurchaseManager : MonoBehaviour {
	public delegate void PurchaseCompleted( string _id );
	public static event PurchaseCompleted OnPurchaseCompleted;

	public delegate void RemoveAdsInAppLoaded( string _text );
	public static event RemoveAdsInAppLoaded OnRemoveAdsInAppLoaded;

	private enum ManagerState {
		LoadingItems,
		Purchasing,
		Restoring
	}

	/// <summary>
	/// One flag per ManagerState value, indexed by the enum cast to int; IsStateActive reports
	/// whether any flag is set.
	/// </summary>
	private bool[] managerState;

	// In App Purchase Details
	private string licenseKeyGooglePlay = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	private string[] productIds = new string[1] { "removeads" };
	private InAppPurchase[] products;

	public bool IsStateActive() {
		int total = managerState.Length;
		for(int i = 0; i < total; i++) {
			if(managerState[i]) return true;
		}
		return false;
	}

	void OnEnable() {
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnProductListRequestSuccess;
		GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
	}

	void OnDisable() {
		GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= OnProductListRequestSuccess;
		GoogleIABManager.queryInventoryFailedEvent -= OnProductListRequestFailed;
		GoogleIABManager.purchaseSucceededEvent -= OnPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= OnPurchaseFailed;
	}

	void Awake() {
		// Sizing the array from the enum's name count keeps it in step with the enum if values are
		// added.
		int total = System.Enum.GetNames(typeof(ManagerState)).Length;
		managerState = new bool[total];
		for(int i = 0; i < managerState.Length; i++) managerState[i] = false;
	}

	// Use this for initialization
	void Start () {
		// Signature checking is switched on before init starts billing.
		GoogleIAB.setAutoVerifySignatures (true);

		GoogleIAB.init (licenseKeyGooglePlay);
	}

	private void OnBillingSupported() {
		// Skips the query if a load is already running.
		if(!managerState[(int)ManagerState.LoadingItems]) {
			managerState[(int)ManagerState.LoadingItems] = true;
			GoogleIAB.queryInventory( productIds );
		}
	}
	
	private void OnBillingNotSupported( string error ) {
	}
	
	private void OnProductListRequestSuccess( List<GooglePurchase> _purchases, List<GoogleSkuInfo> _productList ) {
		Prime31.Utils.logObject(_purchases);
		Prime31.Utils.logObject(_productList);

		int total = _productList.Count;
		if( total > 0 ) {
			products = new InAppPurchase[total];

			string removeAdsPurchaseText = string.Empty;

			for( int i = 0; i < total; i++ ) {
				GoogleSkuInfo g = (GoogleSkuInfo)_productList[i];

				string id = string.Empty;
				// Only the remove-ads SKU gets an internal id; other products keep an empty id.
				// The localized price string of the remove-ads SKU becomes the text sent to
				// OnRemoveAdsInAppLoaded.
				if(g.productId == "removeads") {
					id = "removeads";

					removeAdsPurchaseText = g.price;
				}

				// The micro amount is turned into a string and parsed into the float price field.
				products[i] = new InAppPurchase( 
						id,
						g.productId,
						g.title,
						g.description,
						float.Parse(g.priceAmountMicros+string.Empty),
						g.price
					);
			}

			if(removeAdsPurchaseText != string.Empty) {
				if(OnRemoveAdsInAppLoaded != null) OnRemoveAdsInAppLoaded( removeAdsPurchaseText );
			}
		}

		total = _purchases.Count;
		if( total > 0 ) {
			for( int i = 0; i < total; i++ ) {
				GooglePurchase p = _purchases[i];

				// Each owned purchase that matches a known product id is saved with the current
				// time, not the purchase time, which is the value HasPurchased checks. This is
				// also how RestorePurchases restores ownership.
				for(int j = 0; j < productIds.Length; j++) {
					if(p.productId == productIds[j]) {
						long saveS = Manager.instance.generalManager.UnixTimeNow();

						Manager.instance.storageManager.SaveLong( p.productId, saveS );

						if( OnPurchaseCompleted != null ) OnPurchaseCompleted( p.productId );
					}
				}
			}
		}
		
		// Loads started by OnBillingSupported and by RestorePurchases both end here; a pending
		// restore also hides its message after 3 seconds.
		managerState[(int)ManagerState.LoadingItems] = false;
		if(managerState[(int)ManagerState.Restoring]) {
			managerState[(int)ManagerState.Restoring] = false;
			Manager.instance.uiManager.HideMessage(3.0f);
		}
	}
	
	/// <summary>
	/// Clears the same flags as the success path, so a later load or restore can start again.
	/// </summary>
	private void OnProductListRequestFailed( string error ) {
		managerState[(int)ManagerState.LoadingItems] = false;
		if(managerState[(int)ManagerState.Restoring]) {
			managerState[(int)ManagerState.Restoring] = false;
			Manager.instance.uiManager.HideMessage(3.0f);
		}
	}

	/// <summary>
	/// Stores the time under the purchased product's id and raises OnPurchaseCompleted without
	/// checking which product it was.
	/// </summary>
	private void OnPurchaseSuccess( GooglePurchase _purchase ) {
		long saveS = Manager.instance.generalManager.UnixTimeNow();

		Manager.instance.storageManager.SaveLong( _purchase.productId, saveS );

		if( OnPurchaseCompleted != null ) OnPurchaseCompleted( _purchase.productId );

		Manager.instance.uiManager.ShowMessage( Localization.Get("AdsRemovedForever"));
		Manager.instance.uiManager.HideMessage(3.0f);

		managerState[(int)ManagerState.Purchasing] = false;

		Manager.instance.analyticsManager.LogEvent( "Purchase_Success" );
	}
	
	private void OnPurchaseFailed( string error, int response ) {
		Manager.instance.uiManager.ShowMessage( Localization.Get("PurchaseFailed"));
		Manager.instance.uiManager.HideMessage(3.0f);

		managerState[(int)ManagerState.Purchasing] = false;

		Manager.instance.analyticsManager.LogEvent( "Purchase_Failed" );
	}

	/// <summary>
	/// Looks up the SKU in the loaded products. An empty result, when products have not loaded or
	/// the id is unknown, shows the failure message instead, and a second purchase is ignored while
	/// one is pending.
	/// </summary>
	public void BuyItem( string _id ) {
		string sku = FindSkuById(_id);

		if(sku != string.Empty) {
			if(!managerState[(int)ManagerState.Purchasing]) {
				managerState[(int)ManagerState.Purchasing] = true;
				GoogleIAB.purchaseProduct( sku );
			}
		} else {
			Manager.instance.uiManager.ShowMessage( Localization.Get("PurchaseFailed"));
			Manager.instance.uiManager.HideMessage(3.0f);
		}
	}

	public void RestorePurchases() {
		// The inventory load saves owned purchases again; its callbacks clear the flag.
		if(!managerState[(int)ManagerState.Restoring]) {
			managerState[(int)ManagerState.Restoring] = true;
			GoogleIAB.queryInventory( productIds );
		}
	}

	/// <summary>
	/// Returns the SKU whose internal id matches, or an empty string.
	/// </summary>
	private string FindSkuById( string _id ) {
		if(products != null) {
			int total = products.Length;
			if(total > 0) {
				for(int i = 0; i < total; i++) {
					if(products[i].id == _id) {
						return products[i].sku;
					}
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Only ids listed in productIds count, and only when a stored value above zero exists for
	/// them.
	/// </summary>
	public bool HasPurchased( string _id ) {
		int total = productIds.Length;
		if(total > 0) {
			for(int i = 0; i < total; i++) {
				if(productIds[i] == _id) {
					long load = Manager.instance.storageManager.LoadLong( _id );
					if(load > 0) {
						return true;
					}
				}
			}
		}

		return false;
	}
}

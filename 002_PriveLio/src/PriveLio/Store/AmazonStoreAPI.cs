/*
 * Connects the game's billing interface to the Amazon in-app purchasing service. Initialize
 * registers four response listeners on the shared AmazonIapV2Impl instance and, on a later frame,
 * requests product data for the cash-priced shop items. The product-data response passes through
 * GetProductDataResponseHandler into itemDataRequestFinishedEvent, which sets store prices,
 * disables items and reports to the stored initialize callback. Purchase stores its callback in a
 * field, and the purchase response listener reports through that field. Dispose removes the same
 * four listeners that Initialize adds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PriveLio.Store {
    public class AmazonStoreAPI : IBillingMethod, IDisposable {
        /// <summary>
        /// Set by Initialize and called with "success" after product data has been applied, or at
        /// once in the deferred step when there are no shop items.
        /// </summary>
        System.Action<string> _initializeCallback;
        System.Action<string[]> _restoreTransactionCallback;
        /// <summary>
        /// Overwritten by each Purchase call, so a purchase response goes to whichever callback was
        /// stored last.
        /// </summary>
        System.Action<string> _purchaseCallback;

        public AmazonStoreAPI() {
        }

        public void Initialize(System.Action<string> callback) {
			Debugger.Log("AmazonStoreAPI.Initialize", "[DEBUG]", true);
            _initializeCallback = callback;

			var iapService = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
			iapService.AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEvent);
			iapService.AddGetUserDataResponseListener(GetUserDataResponseHandler);
			iapService.AddGetProductDataResponseListener(GetProductDataResponseHandler);
			iapService.AddPurchaseResponseListener(PurchaseResponseHandler);

            // The product request runs in a task deferred with TaskManager.DoNextFrame, after the
            // listeners above are in place; with no shop items, no store request is made.
            TaskManager.DoNextFrame(() => {
                if (Context.UncleBill.shopItems.Length == 0) {
                    Platform.SafeCallback(_initializeCallback, "success");
                    return;
                }

				List<string> skus = new List<string>();

				// Only cash-priced items with a non-empty price ID are requested. For example,
				// cash item A with "sku.a", cash item B with "" and non-cash item C give the list
				// ["sku.a"] plus an error logged for B.
				foreach (var item in Context.UncleBill.shopItems) {
					if (item.IsCashPrice() == true) {
						var skuKey = item.GetPriceID();

						if (!string.IsNullOrEmpty(skuKey)) {
							skus.Add(skuKey);
							Debugger.Log("SKU Request : " + item.id + " : " + item.GetPriceID(), "[DEBUG]", true);
						}
						else {
							Debug.LogError("PriceID for Item " + item.id + " is empty!");
						}
					}
				}

				var skusInput = new com.amazon.device.iap.cpt.SkusInput();
				skusInput.Skus = skus;
				iapService.GetProductData(skusInput);
            }, 1);
        }

		void GetUserDataResponseHandler(com.amazon.device.iap.cpt.GetUserDataResponse args) {
		}

		/// <summary>
		/// Status is compared with the literal "SUCCESSFUL". Any other status string is passed to
		/// the purchase callback unchanged, so callers receive either "success" or the raw store
		/// status.
		/// </summary>
		void PurchaseResponseHandler(com.amazon.device.iap.cpt.PurchaseResponse args) {
			string status = args.Status;

			if (status == "SUCCESSFUL")
			{
				Debugger.Log("purchaseSuccessfulEvent: " + args.PurchaseReceipt, "[DEBUG]", true);
				Platform.SafeCallback(_purchaseCallback, "success");
			}
			else
			{
				Debugger.LogError("purchaseFailedEvent: " + args.Status, "[DEBUG]", true);
				Platform.SafeCallback(_purchaseCallback, args.Status);
			}
		}

		void GetProductDataResponseHandler(com.amazon.device.iap.cpt.GetProductDataResponse args) {
			List<com.amazon.device.iap.cpt.ProductData> availableItems = new List<com.amazon.device.iap.cpt.ProductData>();
			// Null entries in the product map are skipped, so the later steps see only products
			// the store returned.
			foreach (var item in args.ProductDataMap.Values) {
				if (item != null) availableItems.Add(item);
			}

			List<string> unavailableSkus = args.UnavailableSkus;

            itemDataRequestFinishedEvent(unavailableSkus, availableItems);
		}

		void GetPurchaseUpdatesResponseEvent(com.amazon.device.iap.cpt.GetPurchaseUpdatesResponse args) {
		}

        public void Dispose() {
			Debugger.Log("AmazonStoreAPI.Dispose", "[DEBUG]", true);
			var iapService = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
			iapService.RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEvent);
			iapService.RemoveGetUserDataResponseListener(GetUserDataResponseHandler);
			iapService.RemoveGetProductDataResponseListener(GetProductDataResponseHandler);
			iapService.RemovePurchaseResponseListener(PurchaseResponseHandler);
        }

		public void Purchase(string productIdentifier, bool consumable, System.Action<string> callback) {
            // Note: The consumable flag is ignored by the Amazon IapApi.

            _purchaseCallback = callback;

			var iapService = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
			var sku = new com.amazon.device.iap.cpt.SkuInput();
			sku.Sku = productIdentifier;
			// The returned request id is used only for the log line below.
			var requestId = iapService.Purchase(sku);
			string desc = requestId.RequestId;
			Debugger.Log("AmazonStoreAPI.Purchase - requestID : " + desc, "[DEBUG]", true);
        }

        /// <summary>
        /// Restore is answered with a null array on a later frame, so callers get null rather than
        /// an empty list of products.
        /// </summary>
        public void RestoreAllTransactions(System.Action<string[]> callback) {
            Debug.LogWarning("AmazonStoreAPI.RestoreAllTransactions is unsupported on Amazon Store");
            TaskManager.DoNextFrame(() => {
                Platform.SafeCallback<string[]>(callback, null);
            }, 1);
        }

        public void OpenStore(string storeParam = null, bool reviewPage = false) {
            // Opens the Amazon appstore page for this app's bundle identifier; storeParam and
            // reviewPage do not change the URL.
            Application.OpenURL("amzn://apps/android?p=" + NativeInterface.GetBundleIdentifier());
        }

        public void SearchStore(string keyword) {
            // The keyword is URL-escaped so that spaces or ampersands do not break the query
            // string.
            Application.OpenURL("amzn://apps/android?s=" + WWW.EscapeURL(keyword) + "&showAll=1");
        }

		/// <summary>
		/// Disables all cash purchases and reports "itemDataRequestFailed" instead of "success" to
		/// the initialize callback.
		/// </summary>
		void itemDataRequestFailedEvent() {
			Debugger.Log("itemDataRequestFailedEvent", "[DEBUG]", true);
            UncleBill.DisableCashPurchase();
            Platform.SafeCallback(_initializeCallback, "itemDataRequestFailed");
		}

        void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<com.amazon.device.iap.cpt.ProductData> availableItems) {
			Debugger.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count, "[DEBUG]", true);
			foreach (var item in availableItems)
			{
				Debugger.Log(string.Format("avail product - ID: {0} Price: {1}", item.Sku, item.Price), "[DEBUG]", true);
			}

			PlatformContext platformContext = Platform.Info;
			UncleBillContext uncleBill = platformContext.GetComponent<UncleBillContext>();

			List<string> availableIDs = new List<string>();

			// Each returned SKU gives its store price to the matching shop item and is collected
			// for the inventory update.
			foreach (var item in availableItems) {
				ShopItem shopItem = uncleBill.GetShopItemByPriceID(item.Sku);
				shopItem.SetServerPrice(item.Price);
				availableIDs.Add(item.Sku);
			}

			// When no products came back, cash purchase is disabled as a whole; otherwise only the
			// SKUs the store listed as unavailable are disabled. For example, a request for [a, b]
			// where the store returns a and lists b as unavailable gives a its store price,
			// disables b and updates the inventory with [a].
			if (availableItems.Count == 0) {
				UncleBill.DisableCashPurchase();
			}
			else {
				foreach (var sku in unavailableSkus) {
					UncleBill.DisableShopItemByPriceID(sku);
				}
			}

			UncleBill.UpdateInventory(availableIDs.ToArray());
            // Initialize reports "success" here even when every requested product was unavailable.
            Platform.SafeCallback(_initializeCallback, "success");
        }

        void purchaseFailedEvent(string reason) {
			Debugger.LogError("purchaseFailedEvent: " + reason, "[DEBUG]", true);
            Platform.SafeCallback(_purchaseCallback, reason);
        }

        void purchaseSuccessfulEvent(com.amazon.device.iap.cpt.PurchaseReceipt receipt) {
			Debugger.Log("purchaseSuccessfulEvent: " + receipt, "[DEBUG]", true);
			Platform.SafeCallback(_purchaseCallback, "success");
        }

		void purchaseUpdatesRequestFailedEvent() {
			Debugger.Log("purchaseUpdatesRequestFailedEvent", "[DEBUG]", true);
			Platform.SafeCallback(_purchaseCallback, "purchaseUpdatesRequestFailed");
		}

		void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<com.amazon.device.iap.cpt.PurchaseReceipt> receipts) {
			Debugger.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count, "[DEBUG]", true);
			foreach (var item in receipts)
			{
				Debugger.Log(item.ToString(), "[DEBUG]", true);
			}


			// Each receipt is reduced to its SKU for the inventory update; revokedSkus only
			// appears as a count in the log.
			string[] items = receipts.ConvertAll<string>(delegate (com.amazon.device.iap.cpt.PurchaseReceipt item) { return item.Sku; }).ToArray();
			UncleBill.UpdateInventory(items);
		}

		void onSdkAvailableEvent(bool isTestMode) {
			Debug.Log("AmazonStoreAPI.onSdkAvailableEvent. isTestMode: " + isTestMode);
		}

		void onGetUserIdResponseEvent(string userId) {
			Debugger.Log("onGetUserIdResponseEvent: " + userId, "[DEBUG]", true);
		}

    }
}

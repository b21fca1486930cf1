/*
 * Adapts Google Play in-app billing to the IBillingMethod interface by turning GoogleIABManager
 * events into string callbacks. Initialize attaches the handlers and starts the service. Billing
 * support triggers an inventory query over cash-priced shop items. Its result settles pending
 * purchases, refunds canceled or refunded ones, stores server prices and then reports "success" to
 * the initialize callback. Purchase records one callback and the matching shop item, which the
 * purchase handlers later resolve, and consumable items are consumed one at a time through a queue
 * of binders so each consume result matches the binder at its head.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PriveLio.Store
{
	public class GooglePlayStoreAPI : IBillingMethod, IDisposable
	{
		private Action<string> _initializeCallback;
		private Action<string> _purchaseCallback;

		bool initialized;
		ShopItem purchase_item;

		/// <summary>
		/// Pairs a shop item with the callback to fire when its consume finishes; a null callback
		/// marks a consume queued by the inventory query, whose success grants the item through the
		/// wallet instead.
		/// </summary>
		protected class ConsumeBinder
		{
			public ShopItem item;
			public Action<string> purchaseCallback;
			
			public ConsumeBinder(ShopItem shopItem, Action<string> callback = null)
			{
				item = shopItem;
				purchaseCallback = callback;
			}
			
			public string GetPriceID()
			{
				return item.GetPriceID();
			}
		}
		/// <summary>
		/// Binder whose consumeProduct request is in flight; both consume handlers resolve this
		/// one.
		/// </summary>
		ConsumeBinder nowConsumeBinder = null;
		/// <summary>
		/// True while a consume request is outstanding, so Consume only queues instead of starting
		/// a second request.
		/// </summary>
		bool isDoingConsume = false;
		/// <summary>
		/// Pending binders in order; the in-flight binder stays at index 0 until its result
		/// arrives.
		/// </summary>
		List<ConsumeBinder> willConsumeBinder = new List<ConsumeBinder>();
		
		/// <summary>
		/// The callback receives "success" from queryInventorySucceededEvent, or an error string
		/// from the not-supported or query-failed handler.
		/// </summary>
		public void Initialize (Action<string> callback) {
			Debugger.Assert(!initialized);
			
			_initializeCallback = callback;
			
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

			GoogleIAB.enableLogging( Debugger.EnableLocalLog );

			// if your app works with more than one store, change the public key to the correct one at the time of purchase
			GoogleIAB.init( Context.BMPlatform.storeKey );
		}
		
		/// <summary>
		/// Detaches the same eight handlers Initialize attached, then unbinds the billing service.
		/// </summary>
		public void Dispose () {
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

			GoogleIAB.unbindService();
		}
		
		/// <summary>
		/// The assertion allows only one outstanding purchase; the success or failure handler
		/// clears the callback. productIdentifier is a price ID, and the shop item found for it
		/// decides through its consumable flag whether success goes through the consume queue.
		/// </summary>
		public void Purchase( string productIdentifier, bool consumable, Action<string> callback ) {
			Debugger.Assert( _purchaseCallback == null, "GooglePlayStoreAPI.Purchase _purchaseCallback is not null : " + productIdentifier );
			_purchaseCallback = callback;
			purchase_item = Context.UncleBill.GetShopItemByPriceID(productIdentifier);
			Debugger.Assert( purchase_item != null, "GooglePlayStoreAPI.Purchase purchase_item not found : " + productIdentifier );
			GoogleIAB.purchaseProduct(productIdentifier);
		}
		
		public void RestoreAllTransactions( Action<string[]> callback ) {
			Debugger.LogWarning("GooglePlayStoreAPI.RestoreAllTransactions is not supported","[DEBUG]",true);
			// The callback still receives null, on the next frame rather than synchronously.
			TaskManager.DoNextFrame( ()=> Platform.SafeCallback(callback,(string[])null) );
		}
		
		public void OpenStore (string storeParam = null, bool reviewPage = false) {
			// A null storeParam opens this app's own page via its bundle identifier.
			string path	 = (storeParam == null) ? NativeInterface.GetBundleIdentifier() : storeParam;
			Application.OpenURL("market://details?id="+path);
		}
		
		public void SearchStore( string keyword ) {
			Application.OpenURL("market://search?c=apps&q="+keyword);
		}
		
		// Android
		private void billingSupportedEvent() {
			Debugger.Log("billingSupportedEvent ","[DEBUG]",true);
			// Items with an empty productId are asserted against and skipped, and only cash-priced
			// items contribute their price IDs to the query.
			List<string> productIdList = new List<string>();
			foreach( ShopItem shopItem in Context.UncleBill.shopItems ){
				Debugger.Assert( !System.String.IsNullOrEmpty(shopItem.productId) , "Shop Item ProductID is NULL!!"+shopItem.id);
				if ( String.IsNullOrEmpty(shopItem.productId) ) {
					continue;
				}
				if ( shopItem.IsCashPrice() ) {
					productIdList.Add( shopItem.GetPriceID() );
				}
			}
			GoogleIAB.queryInventory(productIdList.ToArray());
		}
		
		private void billingNotSupportedEvent(string error) {
			// Initialization ends here with the error string, and initialized stays false.
			Debugger.Log("billingNotSupportedEvent : "+error,"[DEBUG]",true);
			Platform.SafeCallback( _initializeCallback, error );
		}
		
		private void queryInventorySucceededEvent(List<GooglePurchase> purchase, List<GoogleSkuInfo> skuInfo) {
			if( Debugger.EnableLocalLog ){
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				foreach( GooglePurchase p in purchase ){ builder.Append("\nP:"+p.ToString()); }
				foreach( GoogleSkuInfo p in skuInfo ){ builder.Append("\nSKU:"+p.ToString()); }
				Debugger.Log("queryInventorySucceededEvent : "+builder.ToString(),"[DEBUG]",true);
			}

			// Items reported as Purchased are owned but not yet settled. Consumables are queued
			// with no callback, so consumePurchaseSucceededEvent grants them later.
			foreach( GooglePurchase p in purchase ){
				switch( p.purchaseState ){
				    case GooglePurchase.GooglePurchaseState.Purchased:
						Debugger.Log("GooglePlayStoreAPI.queryInventorySucceededEvent pending item : "+p.productId,"[DEBUG]",true);
						purchase_item = Context.UncleBill.GetShopItemByPriceID(p.productId);
						Debugger.Assert( purchase_item != null, "GooglePlayStoreAPI.queryInventorySucceededEvent purchase_item not found : "+p.productId );
						if( purchase_item != null ){
						    if( purchase_item.consumable ){
								Consume( purchase_item );
								DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI",p.productId, p.orderId, p.originalJson);
						    } else {
							    Debugger.Assert( purchase_item.rewards != null );
							    // Wallet.Gain runs for the whole shop item the first time a reward
							    // has a null GetItem, and the break stops a second grant; if every
							    // reward has an item, nothing is granted here.
							    foreach( var rwd in purchase_item.rewards ){
								    if( rwd.GetItem() == null ){
										Wallet.Gain(purchase_item,"iap");
										DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI",p.productId, p.orderId, p.originalJson);
									    break;
								    }
							    }
						    }
						    // Set for every found Purchased item, consumable or not.
						    PlayerPrefs.SetString(NativeInterface.GetBundleIdentifier()+".isRich","yes");
						    // Cleared because Purchase and the purchase handlers read this same
						    // field.
						    purchase_item = null;
					    }
						break;
					// Canceled and Refunded both go to UncleBill.Refund with the product ID.
					case GooglePurchase.GooglePurchaseState.Canceled:
					case GooglePurchase.GooglePurchaseState.Refunded:
						UncleBill.Refund(p.productId);
						break;
				}
			}

			// update shopItems

			PlatformContext platform = Platform.Info;
			UncleBillContext uncleBill = platform.GetComponent<UncleBillContext>();
			// Each SKU price is stored as the currency code, a space and the price, so "USD" and
			// "0.99" give "USD 0.99"; a SKU with no matching shop item is skipped.
			foreach( GoogleSkuInfo s in skuInfo ){
				ShopItem shopItem = uncleBill.GetShopItemByPriceID(s.productId); 
				Debugger.Assert(shopItem != null, "GooglePurchase.queryInventoryFailedEvent sku not found:"+s.productId );
				if( shopItem == null ){ continue; }
				shopItem.SetServerPrice( s.priceCurrencyCode+" "+s.price );
			}

			// respond
			initialized = true;
			// Sent only after every purchase and SKU above has been processed.
			Platform.SafeCallback( _initializeCallback, "success" );
		}
		
		private void queryInventoryFailedEvent(string error) {
			Debugger.LogWarning("queryInventoryFailedEvent : "+error,"[DEBUG]",true);
			// Clearing the flag lets a later Initialize pass its assertion.
			initialized = false;
			Platform.SafeCallback( _initializeCallback, error );
		}
		
		private void purchaseSucceededEvent(GooglePurchase purchase) {
			Debugger.Log("purchaseSucceededEvent: "+purchase.productId,"[DEBUG]",true);
			Debugger.Assert( purchase_item != null );
			{
				Dictionary<string,string> advInfo = new Dictionary<string, string>();
				advInfo.Add("orderID",purchase.orderId);
				advInfo.Add("item",purchase.productId);
				// Dereferences purchase_item, set by Purchase, and sends the fixed currency "USD"
				// with the item's price.
				AppsFlyerManager.validateReceipt( Context.BMPlatform.storeKey, purchase.originalJson, purchase.signature, purchase_item.price,"USD",advInfo);
			}

			// Consumables pass the caller's callback into the consume queue, so the caller hears
			// "success" only once the consume succeeds; other items get "success" at once. The
			// field is cleared on both paths so the next Purchase assertion holds.
			if( purchase_item != null && purchase_item.consumable ){
				Consume(purchase_item,_purchaseCallback);
				_purchaseCallback = null;
			} else {
				Platform.SafeCallback( _purchaseCallback, "success" );
				_purchaseCallback = null;	
			}
			DWATTHelper.logEvent("UncleBill.Buy.GooglePlayStoreAPI", purchase.productId, purchase.orderId, purchase.originalJson);
		}
		
		private void purchaseFailedEvent(string error) {
			Debugger.LogWarning("purchaseFailedEvent: "+error,"[DEBUG]",true);
			Debugger.Assert( purchase_item != null );
			// An error containing either already-owned message, matched as a case-sensitive
			// substring, is settled like a success: consumables are consumed with the caller's
			// callback and other items report "success". Any other error, or a null purchase_item,
			// goes to the callback as the error string.
			if( error.IndexOf("Item Already Owned") != -1 ){
				// something strange! but we just said ok.
				if( purchase_item != null ){
					if( purchase_item.consumable ){
						Consume(purchase_item,_purchaseCallback);
						_purchaseCallback = null;	
					} else {
						Platform.SafeCallback( _purchaseCallback, "success" );
						_purchaseCallback = null;	
					}
				} else {
					Platform.SafeCallback( _purchaseCallback, error );
					_purchaseCallback = null;	
				}
			} else if( error.IndexOf( "you have attempted to purchase an item that has already been purchased" ) != -1 ){
				if( purchase_item != null ){
					if( purchase_item.consumable ){
						Consume(purchase_item,_purchaseCallback);
						_purchaseCallback = null;	
					} else {
						Platform.SafeCallback( _purchaseCallback, "success" );
						_purchaseCallback = null;	
					}
				} else {
					Platform.SafeCallback( _purchaseCallback, error );
					_purchaseCallback = null;	
				}
			} else {
				Platform.SafeCallback( _purchaseCallback, error );
				_purchaseCallback = null;	
			}
			return;
		}
		
		private void consumePurchaseSucceededEvent(GooglePurchase purchase) {
			// Binders carrying a callback come from the purchase paths and get "success". Binders
			// without one come from the inventory query and are granted through Wallet.Gain here.
			Debugger.Assert( nowConsumeBinder != null, "consumePurchaseSucceededEvent : nowConsumeBinder is null");
			Debugger.Assert( willConsumeBinder != null, "consumePurchaseSucceededEvent : willConsumeBinder is null");

			if( nowConsumeBinder.purchaseCallback != null ) {
				Debugger.Log("consumePurchaseSucceededEvent : "+purchase.ToString(),"[DEBUG]",true);
				Platform.SafeCallback( nowConsumeBinder.purchaseCallback, "success" );
				nowConsumeBinder.purchaseCallback = null;
			} else {
				Debugger.Log("consumePurchaseSucceededEvent(case : callback is null[maybe from queryInventory]) : "+purchase.ToString(),"[DEBUG]",true);
				Wallet.Gain( nowConsumeBinder.item, "iap" );
			}

			// Removes the finished head binder by reference before the next one starts.
			willConsumeBinder.Remove(nowConsumeBinder);
			NextConsume();
		}
		
		private void consumePurchaseFailedEvent(string error) {
			Debugger.Assert( nowConsumeBinder != null, "consumePurchaseSucceededEvent : nowConsumeBinder is null");
			Debugger.Assert( willConsumeBinder != null, "consumePurchaseSucceededEvent : willConsumeBinder is null");
			
			// A binder without a callback is dropped with only a warning, so its item is not
			// granted by this class.
			if( nowConsumeBinder.purchaseCallback != null ) {
				Debugger.LogWarning("consumePurchaseFailedEvent : "+error,"[DEBUG]",true);
				Platform.SafeCallback( nowConsumeBinder.purchaseCallback, error );
				nowConsumeBinder.purchaseCallback = null;
			} else {
				Debugger.LogWarning("consumePurchaseFailedEvent(case : callback is null[maybe from queryInventory]) : "+error,"[DEBUG]",true);
			}

			willConsumeBinder.Remove(nowConsumeBinder);
			NextConsume();
		}

		/// <summary>
		/// Always enqueues, and starts consumeProduct only when idle. For two pending consumables
		/// from the inventory query, the first starts at once and the second waits at index 1 until
		/// the first result removes index 0.
		/// </summary>
		private void Consume( ShopItem item, Action<string> callback = null ) {
			Debugger.Assert( item != null, "ShopItem is null at Consume" );
			Debugger.Assert( willConsumeBinder != null, "Consume : willConsumeBinder is null");
			
			ConsumeBinder temp_binder = new ConsumeBinder(item,callback);
			willConsumeBinder.Add(temp_binder);
			if(!isDoingConsume){
				nowConsumeBinder = temp_binder;
				GoogleIAB.consumeProduct( item.GetPriceID() );
				isDoingConsume=true;
			}
		}
		
		private void NextConsume(){
			Debugger.Assert( willConsumeBinder != null, "NextConsume : willConsumeBinder is null");

			// An empty queue resets the idle state so the next Consume starts a request
			// immediately.
			if( willConsumeBinder.Count == 0 ) {
				nowConsumeBinder = null;
				isDoingConsume = false;
				return;
			}
			
			nowConsumeBinder = willConsumeBinder[0];
			GoogleIAB.consumeProduct(nowConsumeBinder.GetPriceID());
			isDoingConsume=true;
		}
	}
}

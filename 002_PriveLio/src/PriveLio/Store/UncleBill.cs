/*
 * The store: Init makes the wallet over the store context and loads it, and starts the billing of
 * the platform's store type. A bought item (AskForBuy) makes the player "rich" (no ads), kept in
 * the pref "<bundle id>.isRich". UpdateInventory restores the rewards of owned one-time items.
 */
using System;
using UnityEngine;

namespace PriveLio.Store
{
	public static class UncleBill
	{
		static IBillingMethod billing;

		/// <summary>
		/// The flag's key starts with the bundle identifier, so an identifier a.b.c gives
		/// "a.b.c.isRich".
		/// </summary>
		static string RichKey
		{
			get { return NativeInterface.GetBundleIdentifier() + ".isRich"; }
		}

		public static bool IsRich
		{
			get { return PlayerPrefs.GetString(RichKey) == "yes"; }
		}

		public static ShopItem[] shopItems
		{
			get { return Context.UncleBill.shopItems; }
		}

		/// <summary>
		/// Call this before any purchase, restore or store call, because billing stays null until
		/// it runs. The wallet is built and loaded from the context first. Billing is then chosen
		/// by store type, and every type except Amazon gets the Google Play API.
		/// </summary>
		public static void Init(UncleBillContext ctx)
		{
			Context.UncleBill = ctx;
			Wallet.current = new WalletInstance(ctx);
			Wallet.current.Load();

			if (Context.BMPlatform.storeType == PlatformContext.StoreType.AmazonStore)
				billing = new AmazonStoreAPI();
			else
				billing = new GooglePlayStoreAPI();
			billing.Initialize(result => Debug.Log("UncleBill.Init billing : " + result));
		}

		/// <summary>
		/// An unknown or unsellable item fails at once without reaching billing. Any result other
		/// than "success" counts as failure. A success sets the rich flag for any item, consumable
		/// ones included, and the flag is not saved explicitly here.
		/// </summary>
		public static void AskForBuy(string priceId, bool consumable, Action<bool> callback)
		{
			ShopItem item = GetShopItemByPriceID(priceId);
			if (item == null || !item.IsSellable)
			{
				Platform.SafeCallback(callback, false);
				return;
			}
			billing.Purchase(priceId, consumable, result =>
			{
				bool success = result == "success";
				if (success)
					PlayerPrefs.SetString(RichKey, "yes");
				Platform.SafeCallback(callback, success);
			});
		}

		public static void RestoreAllPurchases(Action<string[]> callback)
		{
			billing.RestoreAllTransactions(callback);
		}

		public static void OpenStore(string storeParam = null, bool reviewPage = false)
		{
			billing.OpenStore(storeParam, reviewPage);
		}

		public static ShopItem GetShopItemByID(string id)
		{
			return Context.UncleBill.GetShopItemByID(id);
		}

		public static ShopItem GetShopItemByPriceID(string priceId)
		{
			return Context.UncleBill.GetShopItemByPriceID(priceId);
		}

		public static void DisableCashPurchase()
		{
			foreach (ShopItem item in shopItems)
			{
				if (item.IsCashPrice())
					item.IsSellable = false;
			}
		}

		public static void DisableShopItemByPriceID(string priceId)
		{
			ShopItem item = GetShopItemByPriceID(priceId);
			if (item != null)
				item.IsSellable = false;
		}

		/// <summary>
		/// Only one-time items are restored, and only while the wallet holds none of their first
		/// reward, so a repeated restore does not grant twice. All gains are saved once, after the
		/// loop.
		/// </summary>
		public static void UpdateInventory(string[] priceIds)
		{
			foreach (string priceId in priceIds)
			{
				ShopItem item = GetShopItemByPriceID(priceId);
				if (item == null || item.consumable || Wallet.GetItemCount(item.rewards[0].itemId) > 0)
				{
					Debugger.Log("UncleBill.UpdateInventory Skipping Item : " + priceId);
					continue;
				}
				Debugger.Log("UncleBill.UpdateInventory.. Restoring : " + item.name);
				Wallet.Gain(item, "recovery");
			}
			Wallet.Save();
		}

		/// <summary>
		/// An unknown price id is ignored; otherwise the wallet refund is saved at once.
		/// </summary>
		public static void Refund(string priceId)
		{
			ShopItem item = GetShopItemByPriceID(priceId);
			if (item == null)
				return;
			Wallet.Refund(item);
			Wallet.Save();
		}
	}
}

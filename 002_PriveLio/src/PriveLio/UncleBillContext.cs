/*
 * The store's catalogue, built on Awake: the shop items (product id "<bundle id>.iap.<suffix>",
 * price, consumable, rewards as "itemId:count", by default the item itself once) and one
 * inventory item per reward, consumable like the shop item that first grants it. Each package
 * listed on the package scene is a one-time item under its IAP key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	public class UncleBillContext : MonoBehaviour
	{
		public ShopItem[] shopItems;
		public InventoryItem[] inventoryItems;

		/// <summary>
		/// This runs as soon as Platform.Info adds the component, so the catalogue exists before
		/// UncleBill.Init reads it.
		/// </summary>
		void Awake()
		{
			// Some items share a suffix and therefore a product id. The one-time _IAP item is
			// listed first, so a lookup by price id finds it rather than the consumable one; for
			// example, linechristmas1 resolves to line_christmas1_IAP.
			List<ShopItem> shop = new List<ShopItem>
			{
				Item("starterPackage", "starter", "1.99", false),
				Item("adfree", "adfree", "1.99", false),
				Item("hint10", "hint10", "0.99", true, "hint:10"),
				Item("hint55", "hint55", "4.99", true, "hint:55"),
				Item("hint110", "hint110", "9.99", true, "hint:110"),
				Item("line_christmas1_IAP", "linechristmas1", "9.99", false),
				Item("line_christmas1", "linechristmas1", "9.99", true),
				Item("line_christmas2", "linechristmas2", "9.99", true),
				Item("line_christmas3", "linechristmas3", "9.99", true),
				Item("dot_christmas1_IAP", "dotchristmas1", "9.99", false),
				Item("dot_christmas1", "dotchristmas1", "9.99", true),
				Item("dot_christmas2", "dotchristmas2", "9.99", true),
				Item("board_christmas1_IAP", "boardchristmas1", "9.99", false),
				Item("board_christmas1", "boardchristmas1", "9.99", true),
				Item("star1", "star1", "9.99", true, "star:1"),
				Item("christmasSkinPackage", "christmaspackage", "2.99", false, "christmasSkinPackage:1", "line_christmas1_IAP:1", "dot_christmas1_IAP:1", "board_christmas1_IAP:1"),
			};
			// Packages listed on the package scene add one-time items, priced 4.99 when their page
			// is below 2 and 9.99 otherwise: page 1 gives 4.99, page 2 gives 9.99.
			foreach (Data.Package package in DataContainer<Data.Root>.Data.packageArray)
			{
				if (package.listedOnPackageScene)
					shop.Add(Item(package.GetIAPKey(), package.packageName.ToLower(), package.page < 2 ? "4.99" : "9.99", false));
			}
			shopItems = shop.ToArray();

			List<InventoryItem> inventory = new List<InventoryItem>();
			foreach (ShopItem item in shopItems)
			{
				// Each distinct reward id gets one inventory item, and the first shop item that
				// grants it sets its consumable flag. For example, hint first comes from hint10,
				// so hint is consumable.
				foreach (ShopItem.Package reward in item.rewards)
				{
					if (inventory.Find(known => known.id == reward.itemId) == null)
						inventory.Add(new InventoryItem { id = reward.itemId, name = reward.itemId, consumable = item.consumable });
				}
			}
			inventoryItems = inventory.ToArray();
		}

		/// <summary>
		/// Each reward is written "itemId:count". With none given, the item rewards itself once, so
		/// adfree becomes adfree:1. A reward without a colon, or with a non-numeric count, throws.
		/// </summary>
		static ShopItem Item(string id, string suffix, string price, bool consumable, params string[] rewards)
		{
			if (rewards.Length == 0)
				rewards = new[] { id + ":1" };
			return new ShopItem
			{
				id = id,
				name = id,
				productId = NativeInterface.GetBundleIdentifier() + ".iap." + suffix,
				price = price,
				consumable = consumable,
				rewards = Array.ConvertAll(rewards, reward => new ShopItem.Package { itemId = reward.Split(':')[0], count = int.Parse(reward.Split(':')[1]) }),
			};
		}

		public InventoryItem GetInventoryItemByID(string id)
		{
			return Array.Find(inventoryItems, item => item.id == id);
		}

		public ShopItem GetShopItemByID(string id)
		{
			return Array.Find(shopItems, item => item.id == id);
		}

		/// <summary>
		/// Returns the first item with that product id, or null when none matches.
		/// </summary>
		public ShopItem GetShopItemByPriceID(string priceId)
		{
			return Array.Find(shopItems, item => item.GetPriceID() == priceId);
		}
	}
}

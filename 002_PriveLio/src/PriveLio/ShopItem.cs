/*
 * An item of the store. A cash item has a store product id (its price id); the rest are earned
 * by an action. The store's own price text, once known, replaces the local price.
 */
using System;

namespace PriveLio
{
	[Serializable]
	public class ShopItem
	{
		[Serializable]
		public class Package
		{
			public string itemId;
			public int count;

			public bool IsInfinite
			{
				get { return count == int.MaxValue || count < 0; }
			}

			public InventoryItem GetItem()
			{
				return Wallet.Get(itemId);
			}
		}

		public string id;
		public string name;
		public string productId;
		public string price;
		public string serverPrice = string.Empty;
		public bool consumable;
		public Package[] rewards;
		public bool IsSellable = true;

		public bool IsCashPrice()
		{
			return !string.IsNullOrEmpty(productId);
		}

		public bool IsActionPrice()
		{
			return !IsCashPrice();
		}

		public string GetPriceID()
		{
			return productId;
		}

		public void SetServerPrice(string value)
		{
			serverPrice = value;
		}

		public string GetServerPrice()
		{
			return serverPrice == string.Empty ? price : serverPrice;
		}
	}
}

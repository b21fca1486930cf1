/*
 * Lazily creates one instance, and on creation moves the banner key out of
 * AdManagerV3.Config.order and rewrites the order without banner entries. AdManagerV3 then builds
 * no banner list, provided this runs before CreateOrderList reads the config. If several banner
 * entries exist, the last one's key is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Promotion;

namespace SeltaVex
{
	public class BannerKeyManager
	{
		private static BannerKeyManager _instance = null;

		string bannerKey = string.Empty;
		public string BannerKey { get { return bannerKey; } }

		public static BannerKeyManager Instance
		{
			get
			{ 
				if(_instance == null)
				{
					InitInstance();
				}
				return _instance;
			}
		}

		public static void InitInstance()
		{
			_instance = new BannerKeyManager();
			_instance.RemoveAdManagerBannerConfig();
		}

		void RemoveAdManagerBannerConfig() 
		{
			var list = new List<Order>();

			foreach(var order in  AdManagerV3.Config.order)
			{
				if(order.adType == AdManagerV3.AdType.BANNER)
				{
					bannerKey  = order.primaryKey;
				}
				else
				{
					list.Add(order);
				}
			}
			AdManagerV3.Config.order = list.ToArray();

			return; 
		}
	}
}

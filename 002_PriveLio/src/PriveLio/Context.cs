/*
 * Static holder of the running platform services: the ad manager, the analytics helpers, the
 * store context, the platform's app data and the social platform.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace PriveLio
{
	public static class Context
	{
		public static AdManagerV3 AdManager;
		public static MonoBehaviour AppsFlyerHelper;
		public static MonoBehaviour Flurry;
		public static UncleBillContext UncleBill;

		public static class BMPlatform
		{
			public static bool isFirstRun;
			public static string recoverPoint;
			public static string appDisplayName = Application.productName;
			public static string appID = NativeInterface.GetBundleIdentifier().Substring(NativeInterface.GetBundleIdentifier().LastIndexOf('.') + 1);
			public static string storeKey = string.Empty;
			public static PlatformContext.StoreType storeType = Application.platform == RuntimePlatform.IPhonePlayer ? PlatformContext.StoreType.AppleStore : PlatformContext.StoreType.GoogleStore;
		}

		public static class AldaRia
		{
			public static string appID = BMPlatform.appID;
		}

		public static class SocialPlatformBase
		{
			public static IAchievementDescription[] achievements = new IAchievementDescription[0];
			// The social API lists no leaderboards, so none is known here.
			public static ILeaderboard[] leaderboards = new ILeaderboard[0];

			public static bool Authenticated
			{
				get { return UnityEngine.Social.localUser.authenticated; }
			}

			public static void Authenticate(Action<bool> callback)
			{
				UnityEngine.Social.localUser.Authenticate(success =>
				{
					if (success)
						UnityEngine.Social.LoadAchievementDescriptions(loaded => achievements = loaded);
					Platform.SafeCallback(callback, success);
				});
			}

			// The platform's own id of a key, matched without case; an unknown key is its own id.
			public static string GetSocialKey(string key)
			{
				IAchievementDescription found = Array.Find(achievements, item => item.id.ToLower() == key.ToLower());
				return found != null ? found.id : key;
			}
		}
	}
}

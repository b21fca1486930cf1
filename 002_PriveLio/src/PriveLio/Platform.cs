/*
 * The platform layer: Init marks the first run, starts the profile, the platform object with its
 * store (UncleBill) and ad manager, and the Firebase dependency check. Consent flags are kept in
 * PlayerPrefs under the CONSENT names. A system alert is the device's alert dialog (AlertDialog), which
 * the player answers.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Firebase;
using PriveLio.Store;
using UnityEngine;

namespace PriveLio
{
	public static class Platform
	{
		public enum CONSENT
		{
			TOS_Agreed,
			Targeting_Ads_Agreed
		}

		/// <summary>
		/// Region codes that IsEU matches against the current region's two-letter ISO name.
		/// </summary>
		static readonly string[] EU_REGIONS = "AT BE BG CY CZ DE DK EE ES FI FR GB GR HR HU IE IS IT LI LT LU LV MT NL NO PL PT RO SE SI SK".Split(' ');

		static PlatformContext info;

		public static bool FinishedCheckFirebase { get; private set; }
		public static bool CheckAndFixedFirebase { get; private set; }

		/// <summary>
		/// On first use this creates a GameObject that is kept across scene loads, holding the
		/// PlatformContext and the UncleBillContext. Adding UncleBillContext runs its Awake at
		/// once, which builds the store catalogue.
		/// </summary>
		public static PlatformContext Info
		{
			get
			{
				if (info == null)
				{
					GameObject go = new GameObject("PlatformContext");
					UnityEngine.Object.DontDestroyOnLoad(go);
					info = go.AddComponent<PlatformContext>();
					go.AddComponent<UncleBillContext>();
				}
				return info;
			}
		}

		public static void Init()
		{
			// The install date is written only on the first run, and the key's presence is what
			// marks every later run as not first.
			Context.BMPlatform.isFirstRun = !PlayerPrefs.HasKey("installed");
			if (Context.BMPlatform.isFirstRun)
				PlayerPrefs.SetString("installed", DateTime.UtcNow.ToString("yyyy-MM-dd"));
			Profile.Init();

			// The store context must already sit on the Info object here, because UncleBill.Init
			// keeps it and builds the wallet from it.
			UncleBill.Init(Info.GetComponent<UncleBillContext>());
			if (Context.AdManager == null)
				Info.gameObject.AddComponent<AdManagerV3>();

			// The check runs asynchronously. Until FinishedCheckFirebase turns true,
			// CheckAndFixedFirebase stays false, so the result is only meaningful once the first
			// flag is set.
			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
			{
				CheckAndFixedFirebase = task.Result == DependencyStatus.Available;
				FinishedCheckFirebase = true;
			}, TaskContinuationOptions.ExecuteSynchronously);
		}

		/// <summary>
		/// An extension used across the platform to call an optional callback; a null callback is
		/// skipped.
		/// </summary>
		public static void SafeCallback<T>(this Action<T> callback, T arg)
		{
			if (callback != null)
				callback(arg);
		}

		public static void SystemAlert(string title, string message, string ok, string cancel, Action<bool> callback)
		{
			AlertDialog.Show(title, message, ok, cancel, answer => SafeCallback(callback, answer));
		}

		/// <summary>
		/// The message goes to every active GameObject; objects without the method are passed over.
		/// </summary>
		public static void BroadcastMessage(string methodName, object parameter)
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
				go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public static void SetRecoverPoint(string point)
		{
			Context.BMPlatform.recoverPoint = point;
		}

		public static bool IsEU()
		{
			return Array.IndexOf(EU_REGIONS, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;
		}

		public static bool IsTOSAgreed
		{
			// Any stored value other than "yes", including a missing key, reads as not agreed.
			// Neither setter calls PlayerPrefs.Save.
			get { return PlayerPrefs.GetString(CONSENT.TOS_Agreed.ToString()) == "yes"; }
			set { PlayerPrefs.SetString(CONSENT.TOS_Agreed.ToString(), value ? "yes" : "no"); }
		}

		public static bool IsTargetingAdsAgreed
		{
			get { return PlayerPrefs.GetString(CONSENT.Targeting_Ads_Agreed.ToString()) == "yes"; }
			set { PlayerPrefs.SetString(CONSENT.Targeting_Ads_Agreed.ToString(), value ? "yes" : "no"); }
		}
	}
}

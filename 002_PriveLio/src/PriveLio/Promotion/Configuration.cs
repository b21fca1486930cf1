/*
 * Builds the ad configuration. The order list of network, ad type and key entries is parsed from
 * the bundled adconfig.android resource. The interstitial zone list comes from PlayerPrefs when a
 * cached copy exists and the app version is unchanged, otherwise from the bundled InterstitialZone
 * resource. A coroutine then waits for the Firebase check and fetches the remote adconfig value. A
 * valid result is only written to PlayerPrefs, so it reaches zoneList on a later UpdateZoneList
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using JsonFx.Json;
using UnityEngine;

namespace PriveLio.Promotion
{
	public class Configuration
	{
		private const int ADMANAGER_VERSION = 3;

		public List<Order> order = new List<Order>();

		/// <summary>
		/// Excluded from JSON serialization; only UpdateZoneList fills it, and it stays null if
		/// neither prefs nor the resource yield a non-empty array.
		/// </summary>
		[JsonIgnore]
		public List<InterstitialZone> zoneList;

		private static Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

		/// <summary>
		/// Compares the saved CurrentVersion, which defaults to 1.0.0 when never saved, with the
		/// running bundle version; any string difference counts as changed.
		/// </summary>
		private bool GetVersionChanged()
		{
			string savedVersion = PlayerPrefs.GetString("CurrentVersion", "1.0.0");
			string bundleVersion = NativeInterface.GetBundleVersion();
			if (savedVersion != bundleVersion)
			{
				return true;
			}
			return false;
		}

		private void UpdateZoneList()
		{
			// Cached zones are used only for the same app version, so after an update the bundled
			// resource is read instead and also overwrites the cache.
			if (PlayerPrefs.HasKey("InterstitialZone") && !GetVersionChanged())
			{
				UpdateZoneListByPrefs();
			}
			else
			{
				UpdateZoneListByResource();
			}
			// The remote fetch starts after the local list is set, so zoneList is already usable
			// before any remote data arrives.
			try
			{
				TaskManager.StartCoroutine(UpdateZoneListByRemoteConfig());
			}
			catch (Exception e)
			{
				Debugger.LogError("Configuration UpdateZoneListByRemoteConfig " + e.Message);
			}
		}

		private static Task FetchDataAsync()
		{
			Debugger.Log("Fetching data... at Configuration.FetchDataAsync");
			// A zero cache expiration asks for fresh values on every call instead of reusing
			// recently fetched ones.
			Task task = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
			return task.ContinueWith(fetchTask => TaskManager.ExecuteOnMainThread(() => FetchComplete(fetchTask)));
		}

		private static void FetchComplete(Task fetchTask)
		{
			if (fetchTask.IsCanceled)
			{
				Debugger.Log("Fetch canceled at Configuration.FetchDataAsync");
			}
			else if (fetchTask.IsFaulted)
			{
				Debugger.Log("Fetch encountered an error at Configuration.FetchDataAsync");
			}
			else if (fetchTask.IsCompleted)
			{
				Debugger.Log("Fetch completed successfully at Configuration.FetchDataAsync");
			}
			ConfigInfo info = FirebaseRemoteConfig.Info;
			switch (info.LastFetchStatus)
			{
			// Only a fetched adconfig that deserializes to a non-empty zone array replaces the
			// cached prefs; malformed or empty values leave the previous cache intact.
			case LastFetchStatus.Success:
				FirebaseRemoteConfig.ActivateFetched();
				string stringValue = FirebaseRemoteConfig.GetValue("adconfig", null).StringValue;
				try
				{
					InterstitialZone[] array = JsonReader.Deserialize<InterstitialZone[]>(stringValue);
					if (array != null && array.Length > 0)
					{
						PlayerPrefs.SetString("InterstitialZone", stringValue);
					}
				}
				catch (JsonDeserializationException ex)
				{
					Debugger.LogError("Configuration JsonDeserializationException : " + ex.Message);
				}
				Debugger.Log(string.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
				break;
			case LastFetchStatus.Failure:
				switch (info.LastFetchFailureReason)
				{
				case FetchFailureReason.Error:
					Debugger.Log("Fetch failed for unknown reason");
					break;
				case FetchFailureReason.Throttled:
					Debugger.Log("Fetch throttled until " + info.ThrottledEndTime);
					break;
				}
				break;
			case LastFetchStatus.Pending:
				Debugger.Log("Latest Fetch call still pending.");
				break;
			}
		}

		private IEnumerator UpdateZoneListByRemoteConfig()
		{
			// Yields once per frame until Platform reports its Firebase check finished, then
			// fetches only if that check succeeded.
			while (!Platform.FinishedCheckFirebase)
			{
				yield return null;
			}
			if (Platform.CheckAndFixedFirebase)
			{
				// Registers an adconfig default before fetching so GetValue has an entry for that
				// key.
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("adconfig", string.Empty);
				FirebaseRemoteConfig.SetDefaults(dictionary);
				FetchDataAsync();
			}
			else
			{
				Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		}

		private void UpdateZoneListByPrefs()
		{
			try
			{
				InterstitialZone[] array = JsonReader.Deserialize<InterstitialZone[]>(PlayerPrefs.GetString("InterstitialZone"));
				if (array == null || array.Length <= 0)
				{
					Debugger.Assert(false, "Configuration.LoadZoneList zone is null or empty!!");
					return;
				}
				zoneList = new List<InterstitialZone>(array);
			}
			catch (JsonDeserializationException ex)
			{
				Debugger.LogError("Promotion.UpdateZoneListByPrefs JsonDeserializationException : " + ex.Message);
			}
		}

		private void UpdateZoneListByResource()
		{
			TextAsset textAsset = Resources.Load("InterstitialZone") as TextAsset;
			if (textAsset == null || string.IsNullOrEmpty(textAsset.text))
			{
				Debugger.Assert(false, "Configuration.LoadZoneList zonelist is null or empty!!");
				return;
			}
			try
			{
				InterstitialZone[] array = JsonReader.Deserialize<InterstitialZone[]>(textAsset.text);
				if (array == null || array.Length <= 0)
				{
					Debugger.Assert(false, "Configuration.LoadZoneList zone is null or empty!!");
					return;
				}
				// Caching the bundled text lets the next launch with the same version take the
				// prefs path.
				PlayerPrefs.SetString("InterstitialZone", textAsset.text);
				zoneList = new List<InterstitialZone>(array);
			}
			catch (JsonDeserializationException ex)
			{
				int line;
				int column;
				ex.GetLineAndColumn(textAsset.text, out line, out column);
				Debugger.LogError("AdManager.LoadFromJson JsonDeserializationException : " + ex.Message + " on Line:" + line + "  Col:" + column);
			}
		}

		private static string ResourceJson
		{
			get
			{
				string name = "adconfig";
				name += ".android";
				TextAsset textAsset = Resources.Load(name) as TextAsset;
				if (textAsset == null)
				{
					Debugger.LogError("adconfig not found : " + name);
					return null;
				}
				return textAsset.text;
			}
		}

		public static Configuration GetConfig()
		{
			Configuration config = LoadFromJson(ResourceJson);
			if (config == null)
			{
				return null;
			}
			config.UpdateZoneList();
			return config;
		}

		/// <summary>
		/// Reads the top-level order array; each entry needs adNetwork, adType, primaryKey and
		/// familyKey string fields. A parse error returns a configuration with an empty order list,
		/// while other exceptions, such as a missing key, reach the caller.
		/// </summary>
		public static Configuration LoadFromJson(string json)
		{
			Configuration configuration = new Configuration();
			try
			{
				Dictionary<string, object> root = JsonReader.Deserialize<Dictionary<string, object>>(json);
				Dictionary<string, object>[] orderEntries = root["order"] as Dictionary<string, object>[];
				foreach (Dictionary<string, object> entry in orderEntries)
				{
					Order item = new Order((string)entry["adNetwork"], (string)entry["adType"], (string)entry["primaryKey"], (string)entry["familyKey"]);
					configuration.order.Add(item);
				}
			}
			catch (JsonDeserializationException ex)
			{
				int line;
				int column;
				ex.GetLineAndColumn(json, out line, out column);
				Debugger.LogError("AdManager.LoadFromJson JsonDeserializationException : " + ex.Message + " on Line:" + line + "  Col:" + column);
			}
			return configuration;
		}

		public bool IsMatchCondition(string zoneName, bool isEnter)
		{
			// isEnter true maps to WHEN value 1 and false to 2; a zone matches when IsStatusMatch
			// accepts both the name and that value.
			InterstitialZone.WHEN status = (!isEnter) ? InterstitialZone.WHEN.EXIT : InterstitialZone.WHEN.ENTER;
			foreach (InterstitialZone zone in zoneList)
			{
				if (zone.IsStatusMatch(zoneName, status))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first matching zone in list order, or null; zoneList must already be set.
		/// </summary>
		public InterstitialZone GetZoneByCondition(string zone, bool isEnter)
		{
			InterstitialZone.WHEN status = (!isEnter) ? InterstitialZone.WHEN.EXIT : InterstitialZone.WHEN.ENTER;
			bool nameFound = false;
			foreach (InterstitialZone candidate in zoneList)
			{
				if (candidate.Name == zone)
				{
					nameFound = true;
				}
				if (candidate.IsStatusMatch(zone, status))
				{
					return candidate;
				}
			}
			return null;
		}

		/// <summary>
		/// A null networkFilter matches every network. For example, typeFilter VIDEO with
		/// networkFilter admob keeps only admob video orders. No match yields null rather than an
		/// empty list.
		/// </summary>
		public List<Order> GetOrdersByFilter(AdManager.AdType typeFilter, string networkFilter = null)
		{
			List<Order> list = new List<Order>();
			foreach (Order candidate in order)
			{
				if (candidate.adType == typeFilter && (networkFilter == null || candidate.adNetwork == networkFilter))
				{
					list.Add(candidate);
				}
			}
			if (list.Count == 0)
			{
				return null;
			}
			return list;
		}

		/// <summary>
		/// Returns success only when both lists exist and every banner, interstitial and video
		/// order names the admob network; any such order with another network produces the error
		/// string.
		/// </summary>
		public string Validate()
		{
			if (zoneList == null)
			{
				return "Error: zoneList is null";
			}
			if (order == null)
			{
				return "Error: order is null";
			}
			bool bannerOk = true;
			bool interstitialOk = true;
			bool videoOk = true;
			string network = "admob";
			foreach (Order item in order)
			{
				if (item.adType == AdManager.AdType.BANNER && item.adNetwork != network)
				{
					bannerOk = false;
				}
				if (item.adType == AdManager.AdType.INTERSTITIAL && item.adNetwork != network)
				{
					interstitialOk = false;
				}
				if (item.adType == AdManager.AdType.VIDEO && item.adNetwork != network)
				{
					videoOk = false;
				}
			}
			if (!bannerOk || !interstitialOk || !videoOk)
			{
				return "Error: " + network + " is not exist!";
			}
			return "success";
		}
	}
}

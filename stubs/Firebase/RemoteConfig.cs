// Stand-in for Firebase.RemoteConfig: with no server, a fetch succeeds at once with nothing new,
// so every value read is the default set with SetDefaults (or the empty static value).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public enum LastFetchStatus { Success, Failure, Pending }

	public enum FetchFailureReason { Invalid, Throttled, Error }

	public struct ConfigInfo
	{
		public DateTime FetchTime { get; internal set; }
		public LastFetchStatus LastFetchStatus { get; internal set; }
		public FetchFailureReason LastFetchFailureReason { get; internal set; }
		public DateTime ThrottledEndTime { get; internal set; }
	}

	public struct ConfigValue
	{
		internal string text;

		public string StringValue { get { return text ?? string.Empty; } }
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

		public static ConfigInfo Info { get; private set; }

		public static void SetDefaults(IDictionary<string, object> defaultsMap)
		{
			lock (defaults)
				foreach (var pair in defaultsMap)
					defaults[pair.Key] = pair.Value is bool ? pair.Value.ToString().ToLowerInvariant() : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
		}

		public static Task FetchAsync() { return FetchAsync(TimeSpan.FromHours(12)); }

		/// <summary>
		/// cacheExpiration is ignored here; in Firebase it sets how old cached values may get
		/// before a fetch goes to the server.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			Info = new ConfigInfo { FetchTime = DateTime.Now, LastFetchStatus = LastFetchStatus.Success };
			return Task.CompletedTask;
		}

		public static bool ActivateFetched() { return false; }

		public static ConfigValue GetValue(string key) { return GetValue(key, null); }

		/// <summary>
		/// configNamespace is ignored, and every key is read from the one defaults table.
		/// </summary>
		public static ConfigValue GetValue(string key, string configNamespace)
		{
			string text;
			lock (defaults) defaults.TryGetValue(key, out text);
			return new ConfigValue { text = text };
		}
	}
}

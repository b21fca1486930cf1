// Stand-in for Unity's Social and UnityEngine.SocialPlatforms: a local user on this machine who signs in at
// once; reported achievement progress and scores are kept in memory and logged; no achievements are defined.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievementDescription
	{
		string id { get; }
	}

	public interface ILeaderboard
	{
		string id { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("[Social] local user signed in");
				callback?.Invoke(true);
			}
		}

		static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			callback?.Invoke(new IAchievementDescription[0]);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			// Any achievement ID, like any board in ReportScore, is kept while signed in. Unity's
			// built-in local platform instead answers false for an ID it has no description or
			// leaderboard for.
			if (ok) Social.progress[achievementID] = progress;
			Debug.Log("[Social] achievement " + achievementID + " " + progress + "%" + (ok ? "" : " (not signed in)"));
			callback?.Invoke(ok);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok) scores[board] = score;
			Debug.Log("[Social] score " + score + " on " + board + (ok ? "" : " (not signed in)"));
			callback?.Invoke(ok);
		}
	}
}

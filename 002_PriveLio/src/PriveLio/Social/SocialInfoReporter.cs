/*
 * Reports achievement progress and leaderboard scores to the platform's social service.
 */
using System;

namespace PriveLio.Social
{
	public static class SocialInfoReporter
	{
		/// <summary>
		/// Forwards to Unity's Social API and passes the success flag on to the callback, which may
		/// be null.
		/// </summary>
		public static void ReportProgress(float percent, string achievementId, Action<bool> callback)
		{
			UnityEngine.Social.ReportProgress(achievementId, percent, success => Platform.SafeCallback(callback, success));
		}

		/// <summary>
		/// Scores are reported in the same way.
		/// </summary>
		public static void ReportScore(int score, string leaderboardId, Action<bool> callback)
		{
			UnityEngine.Social.ReportScore(score, leaderboardId, success => Platform.SafeCallback(callback, success));
		}
	}
}

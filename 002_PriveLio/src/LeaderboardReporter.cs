/*
 * Reports the player's total star count as a leaderboard score. It remembers the last reported
 * score under a PlayerPrefsHelper key so that fewer stars than before are not sent.
 */
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using PriveLio.Social;
using Data;
using System;
using UnityEngine.SocialPlatforms;

public class LeaderboardReporter
{
	public void ReportAllLeaderboard()
	{

	}

	public void ReportLevelLeaderboard(string appleAchievementKey, string parameter)
	{
		var dataKey = string.Format("key.achievement.done.{0}", appleAchievementKey);
		if (!PlayerPrefsHelper.HasKey(dataKey))
		{
			PlayerPrefsHelper.intValue[dataKey] = 0;
		}

		// Matched against the lowercased leaderboard id, so the key has to be lowercase.
		var leaderboardIndex = Array.FindIndex(SocialPlatformBase.leaderboards, item => item.id.ToLower().Equals(appleAchievementKey));
		if (leaderboardIndex < 0)
		{
			Debugger.Assert(false, "can't find achievement");
			return;
		}

		var currentStars = DataCenter.star.GetTotalStarCount();

		// Only a lower count returns early, so an equal count is sent again.
		if (currentStars < PlayerPrefsHelper.intValue[dataKey])
		{
			return;
		}

		int levelCount = 0;
		for (int i = 0; i < DataContainer<Root>.Data.packageArray.Length; i++)
		{
			if (DataContainer<Root>.Data.packageArray[i].listedOnPackageScene == false)
			{
				continue;
			}
			levelCount += DataContainer<Root>.Data.packageArray[i].levelArray.Length;
		}

		var score = currentStars;
		// Rejects any score above the number of levels in listed packages before sending.
		if (score > levelCount)
		{
			Debugger.Assert(false, "invalid score report. score : " + score + ", limit : " + levelCount);
			return;
		}

		SocialInfoReporter.ReportScore(score, SocialPlatformBase.GetSocialKey(appleAchievementKey),
			(success) =>
			{
				PlayerPrefsHelper.intValue[dataKey] = score;
			});
	}
}

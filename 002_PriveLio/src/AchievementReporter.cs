/*
 * Turns local progress into achievement percentages and sends them through SocialInfoReporter,
 * keeping the best value reported so far under a PlayerPrefsHelper key so that lower or equal
 * progress is not sent again. Level progress is total stars against a target count. Package
 * progress is the number of cleared packages listed on the package scene against a target count.
 */
using PriveLio;
using static PriveLio.Context;
using PriveLio.Diagnostics;
using PriveLio.Social;
using Data;
using System;
using UnityEngine.SocialPlatforms;

public class AchievementReporter
{
	public void ReportAllAchievement()
	{
	}

	public void ReportLevelClearance(string appleAchievementKey, string parameter)
	{
		var dataKey = string.Format("key.achievement.done.{0}", appleAchievementKey);
		// Seeding 0 lets the later indexer read and the "not above the stored value" check work on
		// a first call.
		if (!PlayerPrefsHelper.HasKey(dataKey))
		{
			PlayerPrefsHelper.floatValue[dataKey] = 0f;
		}

		// Only the id is lowercased, so a match needs appleAchievementKey to be lowercase already.
		var achievementIndex = Array.FindIndex(SocialPlatformBase.achievements, item => item.id.ToLower().Equals(appleAchievementKey));
		if (achievementIndex < 0)
		{
			Debugger.Assert(false, "can't find achievement");
			return;
		}

		var level = 0;
		if (!int.TryParse(parameter, out level))
		{
			Debugger.Assert(false, "achievement.parameter error!");
			return;
		}

		var currentStars = DataCenter.star.GetTotalStarCount();
		// Example: 30 stars against a parameter of 120 gives 25 percent, and reaching the target
		// is clamped to 100 below.
		var percent = currentStars / (float)level * 100f;

		if (percent <= PlayerPrefsHelper.floatValue[dataKey])
		{
			return;
		}

		if(currentStars >= level)
		{
			percent = 100;
		}

		// Zero progress is not reported.
		if (percent < 1e-06f)
		{
			return;
		}

		Debugger.Log("ACHIEVEMENT" + appleAchievementKey + ":" + percent, "[DEBUG]", true);
		SocialInfoReporter.ReportProgress(percent, SocialPlatformBase.GetSocialKey(appleAchievementKey),
			(success) =>
			{
				if (success)
				{
					// A finished achievement is stored as 101, so meeting the target exactly again
					// recomputes 100, which is not above it, and returns early.
					PlayerPrefsHelper.floatValue[dataKey] = percent < 100 ? percent : 101;
				}
			});
	}

	public void ReportPackageClearance(string appleAchievementKey, string parameter)
	{
		var dataKey = string.Format("key.achievement.done.{0}", appleAchievementKey);
		if (!PlayerPrefsHelper.HasKey(dataKey))
		{
			PlayerPrefsHelper.floatValue[dataKey] = 0f;
		}

		var achievementIndex = Array.FindIndex(SocialPlatformBase.achievements, item => item.id.ToLower().Equals(appleAchievementKey));
		if (achievementIndex < 0)
		{
			Debugger.Assert(false, "can't find achievement");
			return;
		}

		var level = 0;
		if (!int.TryParse(parameter, out level))
		{
			Debugger.Assert(false, "achievement.parameter error!");
			return;
		}

		// Counts packages that are both listed on the package scene and cleared. For example, 3 of
		// them against a parameter of 10 gives 30 percent.
		var countPureMade = 0;
		for (int i = 0; i < DataContainer<Root>.Data.packageArray.Length; i++)
		{
			if (DataContainer<Root>.Data.packageArray[i].listedOnPackageScene == false)
			{
				continue;
			}

			if (DataContainer<Root>.Data.packageArray[i].@record.isCleared == false)
			{
				continue;
			}

			countPureMade++;
		}

		var percent = countPureMade / (float)level * 100f;

		if (percent <= PlayerPrefsHelper.floatValue[dataKey])
		{
			return;
		}

		if (countPureMade >= level)
		{
			percent = 100;
		}

		if (percent < 1e-06f)
		{
			return;
		}
		Debugger.Log("ACHIEVEMENT" + appleAchievementKey + ":" + percent, "[DEBUG]", true);
		SocialInfoReporter.ReportProgress(percent, SocialPlatformBase.GetSocialKey(appleAchievementKey),
			(success) =>
			{
				if (success)
				{
					PlayerPrefsHelper.floatValue[dataKey] = percent < 100 ? percent : 101;
				}
			});
	}
}

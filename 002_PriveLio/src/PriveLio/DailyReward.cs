/*
 * Keeps a daily login reward calendar in PlayerPrefs: each day 1..limit has a claimed flag, and
 * one timestamp records the last claim. IsRewardDay uses that timestamp to decide whether a claim
 * is due. GetRewardDay picks the calendar day, either the first unclaimed one or the last claimed
 * one plus the days elapsed. MarkTodayReward flags that day and stores the new timestamp.
 */
using System;
using UnityEngine;

namespace PriveLio
{
	public static class DailyReward
	{
		public enum TIME_TYPE {
			HOUR_24,
			DAY_1,
		};

		public static int limit = 7;

		public static bool isRepeatDailyReward = false;
		public static bool isProgressive = false;
		public static DailyReward.TIME_TYPE timeType = DailyReward.TIME_TYPE.HOUR_24;

		public static bool IsRewardDay()
		{
			DateTime savedDateTime = new DateTime();
			bool parsed = DateTime.TryParse(PlayerPrefs.GetString("PriveLioDailyRewardDateTime"), out savedDateTime);

			// 처음에는 무조건 보상날
			if (parsed == false)
				return true;

			DateTime rewardedDateTime = savedDateTime.AddDays(1);

			// HOUR_24 needs a full day since the last claim, DAY_1 only a different calendar date:
			// after a claim at 23:00, 01:00 the next day is due under DAY_1 but not under HOUR_24.
			if (timeType == DailyReward.TIME_TYPE.HOUR_24)
			{
				if (rewardedDateTime < DateTime.Now)
					return true;
				else
					return false;
			}
			else
			{
				if (savedDateTime.ToString("yyyy-MM-dd").Equals(DateTime.Now.ToString("yyyy-MM-dd")))
					return false;
				else
					return true;
			}
		}

		public static void ResetRewardDays()
		{
			for (int i = 1; i <= DailyReward.limit; ++i)
			{
				PlayerPrefs.SetInt("PriveLioDailyReward" + i, 0);
				PlayerPrefs.Save();					
			}
		}

		public static bool HasRecivedReward(int rewardDay)
		{
			if (PlayerPrefs.GetInt("PriveLioDailyReward" + rewardDay, 0) > 0)
				return true;
			else
				return false;
		}

		/// <summary>
		/// The day is computed before the timestamp is overwritten, because the non-progressive
		/// count depends on the time since the previous claim.
		/// </summary>
		public static void MarkTodayReward()
		{
			int rewardDay = GetRewardDay();

			PlayerPrefs.SetInt("PriveLioDailyReward" + rewardDay, 1);

			DateTime dateTime = DateTime.Now;

			PlayerPrefs.SetString("PriveLioDailyRewardDateTime", dateTime.ToString("yyyy/MM/dd HH:mm:ss"));
			PlayerPrefs.Save();
		}

		public static int GetRewardDay()
		{
			bool isRewardDay = IsRewardDay();
			Debugger.Assert(isRewardDay, "DailyReward.GetRewardDay : IsRewardDay false");

			int rewardDay = -1;

			if (isProgressive)
				rewardDay = GetProgressiveTypeRewardDay();
			else
				rewardDay = GetNotProgressiveTypeRewardDay();

			return rewardDay;
		}

		private static int GetProgressiveTypeRewardDay()
		{
			int rewardDay = -1;

			for (int i = 1; i <= DailyReward.limit; ++i)
			{
				int mark = PlayerPrefs.GetInt("PriveLioDailyReward" + i, 0);

				if (mark == 0)
				{
					rewardDay = i;
					break;	
				}
			}

			// With every day claimed this returns -1 unless repeating, which clears all flags and
			// starts again at day 1.
			if (rewardDay == -1 && isRepeatDailyReward)
			{
				rewardDay = 1;
				ResetRewardDays();
			}

			return rewardDay;
		}

		private static int GetNotProgressiveTypeRewardDay()
		{
			int rewardDay = -1;

			DateTime savedDateTime = new DateTime();
			bool parsed = DateTime.TryParse(PlayerPrefs.GetString("PriveLioDailyRewardDateTime"), out savedDateTime);

			DateTime nowDateTime = DateTime.Now;

			if (parsed == false)
				rewardDay = 1;
			else
			{
				for (int i = 1; i <= DailyReward.limit; ++i)
				{
					int mark = PlayerPrefs.GetInt("PriveLioDailyReward" + i, 0);

					if (mark > 0)
						rewardDay = i;
				}

				// Whole days since the last claim (calendar days under DAY_1) are added to the highest
				// claimed day, so missed days are skipped: with days 1 to 3 claimed and the last claim
				// 2 days ago, 3 + 2 gives day 5.
				TimeSpan timeSpan = timeType == DailyReward.TIME_TYPE.DAY_1 ? nowDateTime.Date - savedDateTime.Date : nowDateTime - savedDateTime;
				rewardDay += timeSpan.Days;

				if (rewardDay > DailyReward.limit)
				{
					if (isRepeatDailyReward)
					{
						rewardDay = 1;
						ResetRewardDays();
					}
					else
						rewardDay = -1;	
				}
			}

			return rewardDay;
		}

	}
}

/*
 * Holds the game's shared service objects as static fields so that other code reaches them through
 * DataCenter. It also defines two small stores: daily attendance, which grants seven-day rewards
 * through DailyReward and keeps the visited day list as JSON in PlayerPrefs, and the next level to
 * play, which persists as a '#'-separated string.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class DataCenter
{
	#region [ Localization ]

	public static LocalizationByUI localizationByUI = new LocalizationByUI();
	public static LocalizationGeneral localizationGeneral = new LocalizationGeneral();

	#endregion

	#region [ Attendance Check ]

	public static Attendance attendance = new Attendance();

	public class Attendance
	{
		public const string ATTENDANCE_CHECK = "key.push.attendance";
		public int willBeReceived = -1;
		public const int MAX = 7;

		/// <summary>
		/// Holds the list of zero-based attendance days already granted, round-tripped through
		/// JsonUtility.
		/// </summary>
		[Serializable]
		public class PushTargetDay
		{
			public List<int> dayList = new List<int>();

			public bool TryGetLastDay(out int result)
			{
				// Returns the largest day in the list, or false with -1 when the list is empty.
				result = -1;
				if (dayList.Count < 1)
				{
					return false;
				}

				int maxValue = -1;
				for (int i = 0; i < dayList.Count; i++)
				{
					maxValue = Mathf.Max(dayList[i], maxValue);
				}

				result = maxValue;
				return true;
			}

			public void MarkAsAllVisited()
			{
				dayList.Clear();
				// Fills days 0 to MAX-1, so all seven read as visited.
				for (int i = 0; i < MAX; i++)
				{
					dayList.Add(i);
				}
			}
		}

		/// <summary>
		/// Each read parses a new object from PlayerPrefs. Changes are kept only when written back
		/// through AttendanceCheck, as Visit does.
		/// </summary>
		public PushTargetDay PushTarget
		{
			get
			{
				var raw = AttendanceCheck;
				if (string.IsNullOrEmpty(raw))
				{
					return new PushTargetDay();
				}

				return JsonUtility.FromJson<PushTargetDay>(raw);
			}
		}

		private string AttendanceCheck
		{
			get { return PlayerPrefs.GetString(ATTENDANCE_CHECK, string.Empty); }
			set { PlayerPrefs.SetString(ATTENDANCE_CHECK, value); }
		}

		public void Initialize()
		{
			// Sets DailyReward's shared static settings, which Visit then relies on: repeat and
			// progressive off, a one-day step, and a limit of MAX.
			DailyReward.isRepeatDailyReward = false;
			DailyReward.isProgressive = false;
			DailyReward.timeType = DailyReward.TIME_TYPE.DAY_1;
			DailyReward.limit = MAX;
		}

		public bool Visit(out int today)
		{
			today = -1;
			var canReceiveToday = DailyReward.IsRewardDay();

			Debugger.Log("Attendance.Visit:" + canReceiveToday, "[DEBUG]");

			if (!canReceiveToday)
			{
				return false;
			}

			today = DailyReward.GetRewardDay();
			var push = PushTarget;
			// A negative reward day marks every day as visited, saves the list, and grants
			// nothing.
			if (today < 0)
			{
				push.MarkAsAllVisited();
				AttendanceCheck = JsonUtility.ToJson(push);
				return false;
			}

			DailyReward.MarkTodayReward();

			// The reward day is 1-based: day 3 grants rewardArray[2] and records index 2. Days
			// beyond the array are recorded without an item.
			var truthyIndex = today - 1;
			if (truthyIndex < DataContainer<Root>.Data.sevenDayReward.rewardArray.Length)
			{
				var rewards = DataContainer<Root>.Data.sevenDayReward.rewardArray[truthyIndex];
				var itemKey = rewards.itemKey;
				var count = rewards.itemCount;
				CBUtility.Gain(itemKey, count, "SevenDayReward");
			}

			// A day already in the list is not added again, so a repeated visit leaves no
			// duplicates.
			push.dayList.AddIfNotContains(truthyIndex);
			AttendanceCheck = JsonUtility.ToJson(push);

			return true;
		}

		public bool HasRecivedReward(int day)
		{
			return DailyReward.HasRecivedReward(day);
		}
	}

	#endregion

	#region [ Daily-Puzzle ]

	public static DailyPuzzle dailyPuzzle = new DailyPuzzle();

	#endregion

	#region [ NextPlayLevel ]

	public class NextPlayLevel
	{
		public bool isExist;
		public string packageName;
		public int levelIndex;

		public void SetNextLevel(bool enable, Package package, Level level)
		{
			if (!enable)
			{
				isExist = false;
				packageName = "empty";
				levelIndex = 0;
				Save();
			}
			else
			{
				isExist = true;
				packageName = package.packageName;
				levelIndex = level.levelIndex;
				Save();
			}
		}

		public void Save()
		{
			var key = "key.nextplaylevel";
			// Writes a value such as "True#Forest#3". Package names must not contain '#', or Load
			// would split them apart.
			PlayerPrefsHelper.strValue[key] = string.Format("{0}#{1}#{2}", isExist, packageName, levelIndex);
		}

		public NextPlayLevel Load()
		{
			var key = "key.nextplaylevel";
			// Returns null when nothing was saved or a field fails to parse. Otherwise it fills
			// this instance and returns it.
			if (!PlayerPrefsHelper.HasKey(key))
			{
				return null;
			}

			var raw = PlayerPrefsHelper.strValue[key];
			var flatted = raw.Split('#');
			if (!bool.TryParse(flatted[0], out isExist))
			{
				Debugger.Assert(false, "nextlevel.parse.failed.bool");
				return null;
			}
			packageName = flatted[1];
			if (!int.TryParse(flatted[2], out levelIndex))
			{
				Debugger.Assert(false, "nextlevel.parse.failed.int");
				return null;
			}

			return this;
		}
	}

	public static NextPlayLevel nextPlayLevel = new NextPlayLevel();

	#endregion

	#region [ PackageUnlocker ]

	public static PackageUnlocker packageUnlocker = new PackageUnlocker();

	#endregion

	#region [ LevelUnlocker ]

	public static LevelUnlocker levelUnlocker = new LevelUnlocker();

	#endregion

	#region [ KeepAssertPoint ]

	public static KeepAssertPoint assertPoint = new KeepAssertPoint();

	#endregion

	#region [ Tutorial ]

	public static TutorialManager tutorialManager = new TutorialManager();

	#endregion

	#region [ RealtimeDB ]

	public static RealtimeDB realtimeDB = new RealtimeDB();

	#endregion

	#region [ FacebookLogger ]

	public static FacebookAuthWithFirebase facebookAuthWithFirebase = new FacebookAuthWithFirebase();

	#endregion

	#region [ AFLogSender ]

	public static AFLogSender afLogSender = new AFLogSender();

	#endregion

	#region [ AppleReporters ]

	public static NotifyByMark notifyByMark = new NotifyByMark();
	public static AchievementReporter achievementReporter = new AchievementReporter();
	public static LeaderboardReporter leaderboardReporter = new LeaderboardReporter();

	#endregion

	#region [ Ingame Inventory ]

	public static IngameInventory inventory = new IngameInventory();

	#endregion

	#region [ Rewarded ]

	public static RewardedInAppBinder rewardedItemBinder = new RewardedInAppBinder();

	#endregion

	#region [ Star ]

	public static Star star = new Star();

	#endregion

    public static void UpdateRewardContext()
    {
        rewardedItemBinder.InappRewardContext.UpdateContext(true);
        rewardedItemBinder.Check();
    }

    #region [ Roulette ]

    public static Roulette roulette = new Roulette();

	#endregion
}

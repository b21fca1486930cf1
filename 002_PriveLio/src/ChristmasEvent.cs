/*
 * Tracks a fixed-length event whose levels live in the package named PACKAGE_NAME, with two levels
 * for each event day. Day indices come from the local clock measured from startDay. The per-day
 * popup flags and clear checks read that index, so they move to new keys and level pairs as days
 * pass. Event completion and reward state are read from each level's cleared record.
 */
using Animations;
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChristmasEvent
{
	public const string PACKAGE_NAME = "Christmas";

	/// <summary>
	/// 2018.12.11~2019.01.01
	/// </summary>
	#region [ Date ]

	public DateTime Now
	{
		get
		{
			return DateTime.Now;
		}
	}

	public DateTime startDay
	{
		get
		{
			return new DateTime(2018, 12, 11, 0, 0, 0);
		}
	}

	public DateTime endDay
	{
		get
		{
			// The event window is 21 days from startDay, and endDay itself is outside it.
			return startDay.AddDays(21);
		}
	}

	#endregion

	#region [ 상태 확인 ]

	public bool IsProgress()
	{
		// Clearing the final day's pair ends the event even while the window is still open.
		if (IsClearedLastDayLevel())
		{
			return false;
		}

		var dateStatus = GetDateStatus();
		return dateStatus == 0 && !IsAllClear();
	}

	/// <summary>
	/// Returns -1 before startDay, 0 inside the window, and 1 from endDay on.
	/// </summary>
	public int GetDateStatus()
	{
		var now = Now;

		if (now < startDay)
		{
			return -1;
		}

		if (now < endDay)
		{
			return 0;
		}

		return 1;
	}

	public bool IsClearedToday()
	{
		var targetPackage = DataContainer<Root>.Data.FindPackage(ChristmasEvent.PACKAGE_NAME);
		// Day d uses levels 2d and 2d+1, so the index must lie within the event's day range. For
		// example, day 3 reads entries 6 and 7.
		var todayPuzzleIndex = GetTodayEventIndex();

		var firstLevel = targetPackage.levelArray[(todayPuzzleIndex * 2)];
		var secondLevel = targetPackage.levelArray[(todayPuzzleIndex * 2) + 1];

		return firstLevel.record.isCleared && secondLevel.record.isCleared;
	}

	public bool IsAllClear()
	{
		var isAllClear = true;

		DataContainer<Root>.Data.FindPackage(ChristmasEvent.PACKAGE_NAME).levelArray.SafeArrayForEach((level) =>
		{
			if (!level.record.isCleared)
			{
				isAllClear = false;
			}
		});

		return isAllClear;
	}

	#endregion

	#region [ 팝업 ]

	#region HELPER_TIP
	public bool IsFirstSeeOfferPopupToday
	{
		get
		{
			var todayIndex = GetTodayEventIndex();
			var storedKey = "key.christmas.see_offer." + todayIndex;
			var result = !PlayerPrefsHelper.HasKey(storedKey);
			return result;
		}

		set
		{
			// Only false is stored. Assigning true leaves an existing marker in place, so the flag
			// reads true again only on a new day index.
			if (!value)
			{
				var todayIndex = GetTodayEventIndex();
				var storedKey = "key.christmas.see_offer." + todayIndex;
				PlayerPrefsHelper.intValue[storedKey] = 1;
			}
		}
	}
	#endregion

	// true : 팝업 띄우기
	// false : 이미 팝업을 본 경우
	public bool IsFirstVisitToday
	{
		get
		{
			var todayIndex = GetTodayEventIndex();
			var storedKey = "key.christmas.popup." + todayIndex;
			var result = !PlayerPrefsHelper.HasKey(storedKey);
			return result;
		}

		set
		{
			if (!value)
			{
				var todayIndex = GetTodayEventIndex();
				var storedKey = "key.christmas.popup." + todayIndex;
				PlayerPrefsHelper.intValue[storedKey] = 1;
			}
		}
	}

	#endregion

	#region [ Reward ]

	public bool IsClearedLastDayLevel()
	{
		var targetPackage = DataContainer<Root>.Data.FindPackage(ChristmasEvent.PACKAGE_NAME);
		var lastIndex = targetPackage.levelArray.Length - 1;
		// Needs at least two levels, because the last two entries are the final day's pair.
		if (!targetPackage.levelArray[lastIndex - 1].record.isCleared)
		{
			return false;
		}

		return targetPackage.levelArray[lastIndex].record.isCleared;
	}

	public int GetTodayEventIndex()
	{
		var totalDays = Now - startDay;
		var todayIndex = (float)totalDays.TotalDays;
		// Floors the elapsed days: 2.7 days after startDay is day 2, and times before startDay
		// give negative indices.
		return Mathf.FloorToInt(todayIndex);
	}

	public TimeSpan GetRemainTimeToNextTime()
	{
		// Measured to the event's end, so the result turns negative once the window has passed.
		return endDay - Now;
	}

	public int ClearCount
	{
		get
		{
			int count = 0;
			var christmaPackage = DataContainer<Root>.Data.FindPackage(PACKAGE_NAME);
			Debugger.Assert(christmaPackage != null);
			if (christmaPackage == null)
				return 0;
			// Integer halving ignores a trailing unpaired level, and a day counts only when both
			// of its levels are cleared.
			for (int i = 0; i < christmaPackage.levelArray.Length / 2; i++)
			{
				if (!christmaPackage.levelArray[i * 2].record.isCleared)
					continue;

				if (!christmaPackage.levelArray[i * 2 + 1].record.isCleared)
					continue;

				count++;
			}
			return count;
		}
	}
	#endregion

	/// <summary>
	/// Pairs the counts 1, 3 and 7 with item keys.
	/// </summary>
	public static readonly List<Tuple<int, string>> rewardMap =
						new List<Tuple<int, string>>() {
			new Tuple<int, string>(1, "dot_christmas2"),
			new Tuple<int, string>(3, "line_christmas2"),
			new Tuple<int, string>(7, "christmasSkinPackage"),
		};

	public System.Tuple<string, int> lastReceivedItemList;
}

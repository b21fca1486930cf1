/*
 * Picks one level per difficulty per calendar day from the levels of the packages each
 * daily-puzzle entry names. It uses a seeded shuffle, so the choice depends only on difficulty and
 * day of year, and it switches to a second, shifted level after the first clear. Select must run
 * before ClearStage, because both rely on lastSelectedDifficulty. A clear status stored per
 * difficulty and local date decides which level applies and when the day's run ends.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using System.Collections.Generic;
using UnityEngine;

public class DailyPuzzle
{
	public Data.DailyPuzzleCondition lastSelectedCondition;
	public Data.Level currentLevel;
	public int lastSelectedDifficulty = -1;
	public int currentLevelClearStatus;
	public int currentLevelIndex;
	public List<Data.Level> allLevelList = new List<Level>();

	public void Select(int difficulty)
	{
		lastSelectedDifficulty = difficulty;
		// difficulty is used both as the index into dailyPuzzle and as the key of the level
		// dictionary, so each entry must sit at the index equal to its difficulty value.
		lastSelectedCondition = DataContainer<Root>.Data.dailyPuzzle[difficulty];
		currentLevelClearStatus = GetClearStatus(difficulty);
		allLevelList = GetAllDailyPuzzleList()[difficulty];
		// Status 1 means the first level was cleared today, which selects the retry level.
		currentLevelIndex = GetTodaysLevelIndex(difficulty, currentLevelClearStatus == 1);
		// Wraps the value into range: a shuffled value of 250 with 40 levels picks index 10.
		currentLevelIndex = currentLevelIndex % allLevelList.Count;

		currentLevel = allLevelList[currentLevelIndex];
	}

	public string GetStageName()
	{
		return string.Format("Daily{0}", lastSelectedDifficulty);
	}

	public void ClearStage()
	{
		currentLevelClearStatus++;
		SetClearStatus(lastSelectedDifficulty, currentLevelClearStatus);

		// Status 1 moves on to the retry level. A second clear, giving 2 or more, ends today's
		// run.
		if (currentLevelClearStatus != 1)
		{
			Exit();
			return;
		}

		allLevelList = GetAllDailyPuzzleList()[lastSelectedDifficulty];
		currentLevelIndex = GetTodaysLevelIndex(lastSelectedDifficulty, true);
		currentLevelIndex = currentLevelIndex % allLevelList.Count;
		currentLevel = allLevelList[currentLevelIndex];
	}

	public void Exit()
	{
		lastSelectedDifficulty = -1;
	}

	public bool IsProgress()
	{
		return lastSelectedDifficulty != -1;
	}

	private Dictionary<int, List<Level>> GetAllDailyPuzzleList()
	{
		var result = new Dictionary<int, List<Level>>();

		for (int i = 0; i < DataContainer<Root>.Data.dailyPuzzle.Length; i++)
		{
			var difficulty = DataContainer<Root>.Data.dailyPuzzle[i].difficulty;

			for (int j = 0; j < DataContainer<Root>.Data.dailyPuzzle[i].packageNameArray.Length; j++)
			{
				var packageName = DataContainer<Root>.Data.dailyPuzzle[i].packageNameArray[j].str;
				var package = DataContainer<Root>.Data.FindPackage(packageName);
				if (package == null)
				{
					continue;
				}

				// A difficulty gets an entry only when at least one of its packages is found, so
				// callers that index the result need one for each difficulty.
				if (!result.ContainsKey(difficulty))
				{
					result.Add(difficulty, new List<Level>());
				}
				for (int k = 0; k < package.levelArray.Length; k++)
				{
					result[difficulty].Add(package.levelArray[k]);
				}
			}
		}

		return result;
	}

	private int GetTodaysLevelIndex(int difficulty, bool retry)
	{
		int seed = 0;
		seed = difficulty;
		// The fixed seed gives the same permutation of 0 to 365 on every call for a difficulty.
		var randomSeed = new System.Random(seed);

		var randomIndexList = new List<int>();
		for (int i = 0; i < 366; i++)
		{
			randomIndexList.Add(i);
		}

		randomIndexList = ShuppleList<int>(randomSeed, randomIndexList);

		// DayOfYear - 1 spans 0 to 365, matching the 366 entries. A retry jumps 183 days ahead, so
		// day 10 becomes 193 and lands on a different slot.
		var today = System.DateTime.Today.DayOfYear - 1;
        if (retry) 
			today = (today + 183) % 366;

        return randomIndexList[today];
	}

	private List<T> ShuppleList<T>(System.Random random, List<T> suppleTarget)
	{
		var result = new List<T>();
		// Empties the list passed in by drawing one random remaining element at a time.
		while (suppleTarget.Count > 0)
		{
			var randomIndex = random.Next(0, suppleTarget.Count);
			result.Add(suppleTarget[randomIndex]);
			suppleTarget.RemoveAt(randomIndex);
		}
		return result;
	}

	public bool IsUnlocked(int difficulty)
	{
		var target = System.Array.Find(DataContainer<Root>.Data.dailyPuzzle, (puzzle) => puzzle.difficulty == difficulty);

		Debugger.Assert(target != null, "dailyPuzzleCondition is null");

		return DataCenter.star.GetTotalStarCount() >= target.unlockStarCount;
	}

	public int GetClearStatus(int difficulty)
	{
		string today = System.DateTime.Now.ToString("yyyy/MM/dd");
		var key = string.Format("dailypuzzle.clearstatus.{0}.{1}", difficulty, today);

		if (!PlayerPrefsHelper.HasKey(key))
		{
			var result = 0;
			// With no stored status, a locked difficulty reports 1, as if its first level were
			// already cleared.
			if(!IsUnlocked(difficulty))
			{
				result = 1;
			}
			return result;
		}

		return PlayerPrefsHelper.intValue[key];
	}

	public void SetClearStatus(int difficulty, int value)
	{
		string today = System.DateTime.Now.ToString("yyyy/MM/dd");
		var key = string.Format("dailypuzzle.clearstatus.{0}.{1}", difficulty, today);

		PlayerPrefsHelper.intValue[key] = value;
	}
}

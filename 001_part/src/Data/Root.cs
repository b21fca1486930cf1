/*
 * Top of the game data tree, holding every table and pack, with lookups by package name and level
 * index. FindLevel returns null when either the package or the level is absent. The page count is
 * one past the highest page among listed packages, and the star total is the number of cleared
 * levels in them.
 */
using System;
using System.Linq;

namespace Data
{
	public class Root
	{
		public GameOption gameOption;
		public Package[] packageArray;
		public FormulaBalance formulaBalance;
		public SevenDayReward sevenDayReward;
		public StorePopupItem[] storePopupItemArray;
		public EventNotification[] eventNotificationArray;
		public DailyPuzzleCondition[] dailyPuzzle;
		public IngameInventoryList[] inventoryArray;
		public RewardedInAppItem[] rewardArray;

		public Package FindPackage(string packageName)
		{
			return Array.Find(packageArray, package => package.packageName == packageName);
		}

		public Level FindLevel(string packageName, int levelIndex)
		{
			Package package = FindPackage(packageName);
			return package == null ? null : Array.Find(package.levelArray, level => level.levelIndex == levelIndex);
		}

		// Pages and stars count only the packages listed on the package scene (not Lesson or Daily*).
		public Package[] GetPackageByPage(int page)
		{
			return Array.FindAll(packageArray, package => package.listedOnPackageScene && package.page == page);
		}

		public int GetPackagePageCount()
		{
			// Listed packages on pages 0 and 2 give 3; with no listed package the result is 0.
			return packageArray.Where(package => package.listedOnPackageScene).Select(package => package.page + 1).DefaultIfEmpty(0).Max();
		}

		public int GetTotalStarCount()
		{
			return packageArray.Where(package => package.listedOnPackageScene).Sum(package => package.GetClearCount());
		}
	}
}

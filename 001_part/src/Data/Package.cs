/*
 * Describes one level pack from the game data, with its page, unlock condition and levels, and
 * keeps the player's cleared and locked flags in Record. The clear count reads each level's own
 * record, so its first call loads every level's saved progress.
 */
using System;

namespace Data
{
	public class Package : Recorded<Package.Record>
	{
		public class Record
		{
			public bool isCleared;
			public bool isLocked = true;
		}

		public string packageName;
		public int page;
		public string description;
		public bool listedOnPackageScene;
		public PackageUnlockCondition unlockCondition;
		public Level[] levelArray;

		// The store item that unlocks the package ("pinepackage"), as Validator names it.
		public string GetIAPKey()
		{
			return packageName.ToLower() + "package";
		}

		public int GetClearCount()
		{
			return Array.FindAll(levelArray, level => level.record.isCleared).Length;
		}

		public int GetTotalCount()
		{
			return levelArray.Length;
		}
	}

	public class PackageUnlockCondition
	{
		public bool useIAPOrTime;
		public int starCount;
		public string unlockPackageName;
		public int unlockTime;

		public static PackageUnlockCondition CreateEmpty()
		{
			return new PackageUnlockCondition() { unlockPackageName = string.Empty };
		}
	}
}

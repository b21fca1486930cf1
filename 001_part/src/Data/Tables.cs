/*
 * Declares the smaller tables of the game data: tuning values keyed by number, the seven-day
 * reward, store popup items, event notices, daily puzzle settings, skin lists and rewarded offers.
 * GameOption and RewardedInAppItem carry a saved record, so the sound and notification switches
 * start on and an offer starts unreceived. FormulaBalance looks a value up by its numeric key.
 */
using System;

namespace Data
{
	public class GameOption : Recorded<GameOption.Record>
	{
		public class Record
		{
			public bool bgm = true;
			public bool sfx = true;
			public bool noti = true;
		}
	}

	public class FormulaBalance
	{
		public KeyValue[] keyValueArray;

		public float GetValue(int key)
		{
			KeyValue keyValue = Array.Find(keyValueArray, item => item.key == key);
			// A missing key is reported through Debugger.Assert and then reads as 0.
			Debugger.Assert(keyValue != null, "formulaBalance has no key " + key);
			return keyValue == null ? 0f : keyValue.value;
		}
	}

	public class KeyValue
	{
		public int key;
		public float value;
		public string description;
		public string pushTitle;
		public string pushMessage;
	}

	public class SevenDayReward
	{
		public SevenDayRewardPerDay[] rewardArray;
	}

	public class SevenDayRewardPerDay
	{
		public string itemKey;
		public int itemCount;
		public string description;
		public string pushTitle;
		public string pushMessage;
	}

	public class StorePopupItem
	{
		public string itemKey;
		public int itemType;
		public string displayName;
	}

	public class EventNotification
	{
		public string uniqueKey;
		public string itemKey;
		public int itemCount;
		public string title;
		public string content;
		public string message;
		public bool isAndroid;
	}

	public class DailyPuzzleCondition
	{
		public int difficulty;
		/// <summary>
		/// Each element holds one package name in its str field.
		/// </summary>
		public StringForArray[] packageNameArray;
		public int unlockStarCount;
		public string dailyPuzzleName;
		public string dailyPuzzleDescription;
	}

	public class StringForArray
	{
		public string str;
	}

	// A skin list ("Line", "Dot", "Board"): each skin's index and the item that owns it ("" if free).
	public class IngameInventoryList
	{
		public string itemType;
		public InventoryReference[] invenReferenceArray;
	}

	public class InventoryReference
	{
		public int itemIndex;
		public string itemKey;
	}

	// A special-offer reward, granted once the player's rewarded-video attendance reaches attendedDay.
	public class RewardedInAppItem : Recorded<RewardedInAppItem.Record>
	{
		public class Record
		{
			public bool received;
		}

		public int attendedDay;
		public ItemValue[] reward;
	}

	public class ItemValue
	{
		public string str;
		public int v;
	}
}

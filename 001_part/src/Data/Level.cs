/*
 * Describes one puzzle level as read from the game data: its board size, start and answer points
 * grouped by line colour, hints and gift flag, with the player's progress kept apart in Record.
 * GetColorIndexList gathers the distinct colour values of both point arrays, skipping a null one,
 * and IsTwoColor asks whether there is more than one.
 */
using System.Collections.Generic;
using JsonFx.Json;

namespace Data
{
	public class Level : Recorded<Level.Record>
	{
		public class Record
		{
			public bool isCleared;
			/// <summary>
			/// A record that was never saved reads as locked.
			/// </summary>
			public bool isLocked = true;
			public bool isReceivedGift;
		}

		public int levelIndex;
		public int height;
		public int width;
		public float sumOfDistance;
		public float sumOfArea;
		public DrawPoint[] startPointArray;
		public DrawPoint[] answerPointArray;
		public HintData[] hintDataArray;
		public bool canBeReceivedGift;
		public int artLevelProperty;

		public bool IsTwoColor()
		{
			return GetColorIndexList().Count > 1;
		}

		// The line colours the level uses, in ascending order.
		public List<int> GetColorIndexList()
		{
			var list = new List<int>();
			foreach (DrawPoint[] array in new[] { startPointArray, answerPointArray })
			{
				if (array == null) continue;
				foreach (DrawPoint point in array)
				{
					if (!list.Contains(point.value)) list.Add(point.value);
				}
			}
			list.Sort();
			return list;
		}

		// A deep copy of the data (same key, so the same record).
		public Level Copy()
		{
			return JsonReader.Deserialize<Level>(JsonWriter.Serialize(this));
		}
	}

	public class DrawPoint
	{
		public int value;
		public int[] drawPointArray;
	}

	public class HintData
	{
		public int srcDotIndex1;
		public int srcDotIndex2;
		public int dstDotIndex;
		public int color;
	}
}

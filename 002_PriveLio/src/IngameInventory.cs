/*
 * Keeps the chosen color index for the line, the dot and the board in PlayerPrefs, each defaulting
 * to 0 when nothing is stored.
 */
using Data;
using UnityEngine;
using PriveLio.Diagnostics;

public class IngameInventory
{
	public const string INVENTORY_LINE = "key.inventory.line";
	public const string INVENTORY_DOT = "key.inventory.dot";
	public const string INVENTORY_BOARD ="key.inventory.board";

	#region [ Inventory ]

	public int GetItemFromInventory(string item)
	{
		// Only the exact strings Line, Dot and Board are accepted. Any other string asserts and
		// returns 0.
		switch (item)
		{
			case "Line":
				return GetLineFromInventoryInSingleColorMode();

			case "Dot":
				return GetDotFromInventoryInSingleColorMode();

			case "Board":
				return GetBoardFromInventoryInSingleColorMode();
			default:
				Debugger.Assert(false, "IngameInventory:invalid access!");
				return 0;
		}
	}

	public int GetLineFromInventoryInSingleColorMode()
	{
		return PlayerPrefs.GetInt(INVENTORY_LINE, 0);
	}

	public void StepLineToNext()
	{
		var array = Constants.LineColor.GetInventory();
		var maxIndex = array.Length - 1;

		var current = GetLineFromInventoryInSingleColorMode();
		// Wraps around the line color list: with 4 entries, index 3 steps back to 0.
		if(++current > maxIndex)
		{
			current = 0;
		}
		PlayerPrefs.SetInt(INVENTORY_LINE, current);
	}

	/// <summary>
	/// The setters store the given value without checking it against any list.
	/// </summary>
	public void SetLineFromInventory(int color)
	{
		PlayerPrefs.SetInt(INVENTORY_LINE, color);
	}

	public int GetDotFromInventoryInSingleColorMode()
	{
		return PlayerPrefs.GetInt(INVENTORY_DOT, 0);
	}

	public void SetDotFromInventory(int color)
	{
		PlayerPrefs.SetInt(INVENTORY_DOT, color);
	}

	public int GetBoardFromInventoryInSingleColorMode()
	{
		return PlayerPrefs.GetInt(INVENTORY_BOARD, 0);
	}

	public void SetBoardFromInventory(int color)
	{
		PlayerPrefs.SetInt(INVENTORY_BOARD, color);
	}

	#endregion
}

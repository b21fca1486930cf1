/*
 * Stand-in for the device's birthday date picker (a native dialog) that the game opens on a first run.
 * The player answers it on the host's console: one line "yyyy-MM-dd" read from Input, or from standard
 * input when Input is not set. No answer, or one that is not a
 * date, gives DateTime.MinValue, which Profile does not store, so the next run asks again.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class BdayPicker
{
	public static TextReader Input;

	public static void GetAge(Action<DateTime> callback)
	{
		Debug.Log("[BdayPicker] birthday (yyyy-MM-dd)?");
		DateTime birthday;
		string line = (Input ?? Console.In).ReadLine();
		if (line == null || !DateTime.TryParseExact(line.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
			birthday = DateTime.MinValue;
		callback(birthday);
	}
}

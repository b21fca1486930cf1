/*
 * Splits a dot-separated id into words and posts analytics events. Each event is named by joining
 * all but the last word with underscores and carries the last word as its Data value. Unless
 * isRecursive is true, the last word is then dropped and the shorter list posted again: "a.b.c"
 * posts "a_b" with Data "c", then "a" with Data "b".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FlurryLogSender
{
	public static void LogRecord(string eventIdSet, bool isRecursive = false)
	{
		List<string> wordList = new List<string>( eventIdSet.Split('.') );

		Debugger.Assert(wordList.Count > 2);

		while (wordList.Count >= 2)
		{
			Post(wordList);

			if (isRecursive)
				break;

			wordList.RemoveAt(wordList.Count-1);
		}
	}

	private static void Post(List<string> wordlist)
	{
		string eventName = null;
		eventName = string.Join("_", wordlist.GetRange(0, wordlist.Count-1).ToArray());

		string eventData = wordlist[wordlist.Count-1];

		Dictionary<string, string> flurryDic = new Dictionary<string, string>();
		flurryDic.Clear();
		flurryDic.Add("Data", eventData);

		Log(eventName, flurryDic);
	}

	public static void Log(string eventName, Dictionary<string, string> dic = null)
    {
		FlurryHelper.logEvent(eventName, dic, false);
	}
}

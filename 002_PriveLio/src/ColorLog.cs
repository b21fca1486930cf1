/*
 * Logs messages to Unity's console, tinted blue by rich-text colour tags.
 */
using UnityEngine;

public static class ColorLog
{
	public static void LogBlue(string message)
	{
		Debug.Log("<color=blue>" + message + "</color>");
	}
}

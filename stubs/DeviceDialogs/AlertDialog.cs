/*
 * Stand-in for the device's alert dialog (a native dialog with an ok and a cancel button) that the game
 * opens through Platform.SystemAlert: consent, personalised ads, restoring purchases. The player answers it
 * on the host's console: one line read from Input, or from standard input when Input is not set. The ok
 * word (in any case) is the ok button; the cancel word, any other line or no answer is the cancel button.
 */
using System;
using System.IO;
using UnityEngine;

public static class AlertDialog
{
	public static TextReader Input;

	public static void Show(string title, string message, string ok, string cancel, Action<bool> callback)
	{
		Debug.Log("[Alert] " + title + ": " + message + " (" + ok + "/" + cancel + ")?");
		string line = (Input ?? Console.In).ReadLine();
		bool answer = line != null && string.Equals(line.Trim(), ok, StringComparison.OrdinalIgnoreCase);
		Debug.Log("[Alert] " + title + " -> " + (answer ? ok : cancel));
		callback(answer);
	}
}

/*
 * Passes a game event to Firebase Analytics: dots in the name become underscores (Firebase takes
 * letters, digits and underscores), and the values become parameters v1, v2, ...
 */
using System;
using Firebase.Analytics;

public static class FirebaseAnalyticsHelper
{
	public static void logEvent(string eventName, object[] ps)
	{
		Parameter[] parameters = new Parameter[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			parameters[i] = new Parameter("v" + (i + 1), ps[i] == null ? string.Empty : ps[i].ToString());
		FirebaseAnalytics.LogEvent(eventName.Replace('.', '_'), parameters);
	}
}

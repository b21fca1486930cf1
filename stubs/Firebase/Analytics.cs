// Stand-in for Firebase.Analytics: events, user properties and session settings are written to
// the log ("[Analytics] ...") instead of being sent.
using System;
using System.Linq;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string text;

		public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
	}

	public static class FirebaseAnalytics
	{
		public const string UserPropertySignUpMethod = "sign_up_method";

		/// <summary>
		/// Events are not grouped into sessions here; the session settings below only reach the
		/// log.
		/// </summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Write("event " + name + "(" + string.Join(", ", parameters.Select(p => p.text)) + ")");
		}

		public static void SetUserProperty(string name, string property) { Write("user property " + name + "=" + property); }
		public static void SetUserId(string userId) { Write("user id " + userId); }
		public static void SetMinimumSessionDuration(TimeSpan timeSpan) { Write("minimum session duration " + timeSpan); }
		public static void SetSessionTimeoutDuration(TimeSpan timeSpan) { Write("session timeout duration " + timeSpan); }

		static void Write(string line) { UnityEngine.Debug.Log("[Analytics] " + line); }
	}
}

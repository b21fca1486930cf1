/*
 * Writes the game's logs to UnityEngine.Debug, each prefixed with its tag. A log marked local is
 * written only while EnableLocalLog is set (Profile sets it from the user level's local-log flag).
 * A failed assertion logs an error and lets the caller go on, as Unity's Debug.Assert does.
 */
namespace PriveLio.Diagnostics
{
	public class Debugger
	{
		public static bool EnableLocalLog { get; set; }

		static string Format(string message, string tag)
		{
			return string.IsNullOrEmpty(tag) ? message : tag + " " + message;
		}

		public static void Log(string message, string tag = null, bool local = false)
		{
			if (!local || EnableLocalLog) UnityEngine.Debug.Log(Format(message, tag));
		}

		public static void LogWarning(string message, string tag = null, bool local = false)
		{
			if (!local || EnableLocalLog) UnityEngine.Debug.LogWarning(Format(message, tag));
		}

		public static void LogError(string message, string tag = null, bool local = false)
		{
			if (!local || EnableLocalLog) UnityEngine.Debug.LogError(Format(message, tag));
		}

		public static void Assert(bool condition, string message = null)
		{
			if (!condition) UnityEngine.Debug.LogError("Assertion failed: " + message);
		}

		public static void AssertInspector(object reference)
		{
			Assert(reference != null, "a reference set in the inspector is missing");
		}
	}
}

using System.Collections.Generic;

// The game's few system-dialog texts, in English; an unknown key is returned as it is.
public static class Locale
{
	static readonly Dictionary<string, string> __strings = new Dictionary<string, string>
	{
		{ "restore_message", "Do you want to restore your previous purchases?" },
	};

	public static string GetString(string key)
	{
		string text;
		return __strings.TryGetValue(key, out text) ? text : key;
	}
}

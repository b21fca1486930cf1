/*
 * Parses element ids: the object part is the text before the first colon, and the component part
 * is the text after a colon up to any '['. Without a colon the component part defaults to
 * "Transform".
 */
using System;
using System.Text.RegularExpressions;

namespace HCP
{
	public static class ElementId
	{
		public static string ObjectPart(string id)
		{
			var match = Regex.Match(id, @"([^:]+)");
			return (match.Groups.Count > 1) ? match.Groups[1].Value : null;
		}

		public static string ComponentPart(string id)
		{
			var match = Regex.Match(id, @".*:([^\[]+)");
			if (match.Groups.Count > 1 && !string.IsNullOrEmpty(match.Groups[1].Value))
			{
				return match.Groups[1].Value;
			}

			// For example, "Panel:[0]" falls back to "Panel".
			return HasComponentPart(id) ? ObjectPart(id) : "Transform";
		}

		public static bool IsSticky(string id)
		{
			return id.Contains("-");
		}

		public static bool HasComponentPart(string id)
		{
			return id.Contains(":");
		}
	}
}

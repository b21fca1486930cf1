/*
 * Builds a one-entry string-keyed map, the kind GenericLogCreator takes.
 */
using System.Collections.Generic;

public static class KnownTypeValue
{
	public static Dictionary<string, object> CreateMap(string key, object value)
	{
		return new Dictionary<string, object> { { key, value } };
	}
}

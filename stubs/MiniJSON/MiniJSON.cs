// Stand-in for the Prime31-style MiniJSON (global class MiniJSON and MiniJsonExtensions):
// parsing and writing are handed on to Newtonsoft.Json; objects come back as Hashtable, arrays as
// ArrayList and numbers as double; text that is not JSON gives null.
using System.Collections;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	public static object jsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json)) return null;
		try { return ToTree(PluginSupport.JsonTree.Parse(json)); }
		catch (JsonReaderException) { return null; }
	}

	static object ToTree(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				var table = new Hashtable();
				foreach (var p in ((JObject)token).Properties()) table[p.Name] = ToTree(p.Value);
				return table;
			case JTokenType.Array: return new ArrayList(token.Select(ToTree).ToList());
			case JTokenType.Integer:
			case JTokenType.Float: return (double)token;
			case JTokenType.Null: return null;
			default: return ((JValue)token).Value;
		}
	}
}

public static class MiniJsonExtensions
{
	public static ArrayList arrayListFromJson(this string json)
	{
		return MiniJSON.jsonDecode(json) as ArrayList;
	}
}

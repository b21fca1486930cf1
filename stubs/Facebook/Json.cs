// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json: parsing and writing are handed on to
// Newtonsoft.Json; objects come back as Dictionary<string, object>, arrays as List<object>,
// whole numbers as long and other numbers as double; text that is not JSON gives null.
using Newtonsoft.Json;
using PluginSupport;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return JsonTree.ToTree(JsonTree.Parse(json)); }
			catch (JsonReaderException) { return null; }
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}

// Shared by the plug-in stand-ins that hand JSON on to Newtonsoft.Json (Facebook.MiniJSON, Firebase
// Database, HCP SimpleJSON): reads text without turning date-like strings into dates, and turns a
// JToken into plain Dictionary<string, object> / List<object> / long / double / string / bool trees.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PluginSupport
{
	internal static class JsonTree
	{
		internal static JToken Parse(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
			{
				JToken token = JToken.ReadFrom(reader);
				if (reader.Read()) throw new JsonReaderException("Additional text after the JSON value.");
				return token;
			}
		}

		internal static object ToTree(JToken token)
		{
			switch (token == null ? JTokenType.Null : token.Type)
			{
				case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToTree(p.Value));
				case JTokenType.Array: return token.Select(ToTree).ToList();
				case JTokenType.Integer: return (long)token;
				case JTokenType.Float: return (double)token;
				case JTokenType.Null: return null;
				default: return ((JValue)token).Value;
			}
		}
	}
}

// Stand-in for HCP's SimpleJSON (HCP.SimpleJSON): a small JSON tree (JSONClass object, JSONArray,
// JSONData value) with a key indexer and Value (a node reads as its string); Parse hands reading on
// to Newtonsoft.Json and ToString writes compact JSON. A missing key reads as null.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HCP.SimpleJSON
{
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key] { get { return null; } set { } }
		/// <summary>
		/// Here a node with no value of its own reads as its compact JSON; in SimpleJSON the base
		/// Value is an empty string.
		/// </summary>
		public virtual string Value { get { return ToString(); } }

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

		public static JSONNode Parse(string aJSON) { return From(PluginSupport.JsonTree.Parse(aJSON)); }

		public override string ToString() { return ToToken().ToString(Formatting.None); }

		internal abstract JToken ToToken();

		internal static JToken ToToken(JSONNode node) { return ReferenceEquals(node, null) ? JValue.CreateNull() : node.ToToken(); }

		static JSONNode From(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var obj = new JSONClass();
					foreach (var p in ((JObject)token).Properties()) obj[p.Name] = From(p.Value);
					return obj;
				case JTokenType.Array:
					var array = new JSONArray();
					foreach (var item in token) array.items.Add(From(item));
					return array;
				case JTokenType.Null: return null;
				default: return new JSONData((JValue)token);
			}
		}
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			// SimpleJSON gives a lazy-creator node that only compares equal to null; this stub
			// gives a real null, so reading a member of it throws.
			get { JSONNode v; return items.TryGetValue(key, out v) ? v : null; }
			set { items[key] = value; }
		}

		internal override JToken ToToken() { return new JObject(items.Select(p => new JProperty(p.Key, ToToken(p.Value)))); }
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		internal override JToken ToToken() { return new JArray(items.Select(ToToken)); }
	}

	public class JSONData : JSONNode
	{
		readonly JValue data;

		public JSONData(string aData) { data = new JValue(aData); }

		internal JSONData(JValue value) { data = value; }

		public override string Value
		{
			get { return data.Type == JTokenType.Boolean ? data.ToString(Formatting.None) : System.Convert.ToString(data.Value, CultureInfo.InvariantCulture); }
		}

		internal override JToken ToToken() { return data; }
	}
}

// Stand-in for the JsonFx.Json library (JsonReader, JsonWriter, JsonWriterSettings, JsonIgnoreAttribute,
// JsonDeserializationException): hands on to Newtonsoft.Json over public fields and properties, skipping
// [JsonIgnore] members. Untyped JSON (object, Dictionary<string, object>) reads as JsonFx gives it: objects as
// Dictionary<string, object>, arrays typed when their items share one type (else object[]), int or long, double,
// bool, string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute { }

	public class JsonDeserializationException : Exception
	{
		readonly int line, column;

		public JsonDeserializationException(string message, int line, int column, Exception inner) : base(message, inner)
		{
			this.line = line;
			this.column = column;
		}

		/// <summary>
		/// Returns the line and position that Newtonsoft.Json reported and ignores source. JsonFx
		/// works them out by scanning source up to the index where reading failed.
		/// </summary>
		public void GetLineAndColumn(string source, out int line, out int col)
		{
			line = this.line;
			col = column;
		}
	}

	public class JsonWriterSettings
	{
		public bool PrettyPrint { get; set; }
	}

	public class JsonReader
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			Converters = { new UntypedConverter() },
			DateParseHandling = DateParseHandling.None,
		};

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			try { return JsonConvert.DeserializeObject(value, type, Settings); }
			catch (JsonReaderException e) { throw new JsonDeserializationException(e.Message, e.LineNumber, e.LinePosition, e); }
			catch (JsonSerializationException e) { throw new JsonDeserializationException(e.Message, e.LineNumber, e.LinePosition, e); }
		}

		class Resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) property.Ignored = true;
				return property;
			}
		}

		class UntypedConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }
			public override bool CanConvert(Type objectType) { return objectType == typeof(object); }

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				return Untyped(JToken.Load(reader));
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}

			static object Untyped(JToken token)
			{
				switch (token.Type)
				{
					case JTokenType.Object:
						return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Untyped(p.Value));
					case JTokenType.Array:
						object[] items = token.Select(Untyped).ToArray();
						Type[] types = items.Select(i => i == null ? null : i.GetType()).Distinct().ToArray();
						if (types.Length != 1 || types[0] == null) return items;
						Array typed = Array.CreateInstance(types[0], items.Length);
						Array.Copy(items, typed, items.Length);
						return typed;
					case JTokenType.Integer:
						long number = (long)token;
						return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
					default:
						return ((JValue)token).Value;
				}
			}
		}
	}

	public class JsonWriter : IDisposable
	{
		readonly StringBuilder output;
		readonly JsonWriterSettings settings;

		public JsonWriter(StringBuilder output, JsonWriterSettings settings)
		{
			this.output = output;
			this.settings = settings;
		}

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, Formatting.None, JsonReader.Settings);
		}

		public void Write(object value)
		{
			output.Append(JsonConvert.SerializeObject(value, settings.PrettyPrint ? Formatting.Indented : Formatting.None, JsonReader.Settings));
		}

		public void Dispose() { }
	}
}

// Stand-in for Unity's JsonUtility: Newtonsoft.Json with Unity's rules (public or [SerializeField] instance
// fields, not [NonSerialized]; nested classes only when [Serializable]; properties ignored; lists replaced).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		class UnityRules : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var chain = new List<Type>();
				for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
					chain.Insert(0, t);
				return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Storable(f.FieldType))
					.Cast<MemberInfo>().ToList();
			}

			static bool Storable(Type t)
			{
				if (t.IsArray) t = t.GetElementType();
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
				if (t.IsGenericType) return false;
				return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute));
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityRules(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		/// <summary>
		/// A null string field is written here as null, as Newtonsoft.Json does; Unity's
		/// JsonUtility writes it as an empty string.
		/// </summary>
		public static string ToJson(object obj) { return obj == null ? "" : JsonConvert.SerializeObject(obj, settings); }

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrWhiteSpace(json)) return default(T);
			// Field names match here even when only their case differs, as Newtonsoft.Json allows,
			// while Unity's JsonUtility matches them exactly.
			try { return JsonConvert.DeserializeObject<T>(json, settings); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}

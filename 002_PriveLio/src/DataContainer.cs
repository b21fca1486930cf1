/*
 * Holds the game data (T is Data.Root), loaded on first touch of Data from the JSON text files
 * through a ResourceFileSystem; Reload reads them again. The root file is T's name in lower case
 * (root.txt). Where a member of T, or of what it holds, expects an object or an array and the JSON
 * holds a string, the string names the file to read in its place: root.txt's "packageArray":
 * "packages" reads packages.txt, whose "levelArray": "OakPackage" reads OakPackage.txt. The postfix
 * picks the subfolder (Data/text/B/); a file missing there is read from Data/text/ itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using PriveLio;

public static class DataContainer<T> where T : class
{
	public static readonly IJsonFileSystem FileSystem = new ResourceFileSystem();

	static T __data;
	static string __postfix;

	public static T Data
	{
		get { return __data ?? (__data = Load()); }
	}

	public static void Reload()
	{
		__data = Load();
	}

	public static string GetPostfix()
	{
		return __postfix;
	}

	public static void SetPostfix(string postfix)
	{
		__postfix = postfix;
	}

	static T Load()
	{
		object tree = Resolve(typeof(T).Name.ToLower(), typeof(T));
		return JsonReader.Deserialize<T>(JsonWriter.Serialize(tree));
	}

	static object Resolve(object value, Type type)
	{
		if (value is string && type != typeof(string) && !type.IsValueType)
		{
			value = JsonReader.Deserialize<object>(Read((string)value));
		}

		var map = value as Dictionary<string, object>;
		if (map != null)
		{
			foreach (string key in map.Keys.ToList())
			{
				var field = type.GetField(key);
				if (field != null) map[key] = Resolve(map[key], field.FieldType);
			}
		}
		else if (value is Array && type.IsArray)
		{
			value = ((Array)value).Cast<object>().Select(item => Resolve(item, type.GetElementType())).ToArray();
		}
		return value;
	}

	static string Read(string path)
	{
		ResourceFileSystem.subPath = __postfix;
		try
		{
			return FileSystem.Read(path);
		}
		catch (IOException) when (!string.IsNullOrEmpty(__postfix))
		{
			ResourceFileSystem.subPath = null;
			return FileSystem.Read(path);
		}
	}
}

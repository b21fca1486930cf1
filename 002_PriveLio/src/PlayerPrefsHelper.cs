/*
 * Three stateless indexer objects wrap PlayerPrefs by type. Reading a missing key returns the
 * PlayerPrefs default for that type, so HasKey or ContainsKey is the way to tell an absent key
 * from a stored default.
 */
using UnityEngine;

// PlayerPrefs by key through indexers; every change is saved at once.
public static class PlayerPrefsHelper
{
	public class IntValue
	{
		public int this[string key]
		{
			get { return PlayerPrefs.GetInt(key); }
			// Every set is saved to disk at once, so a change survives the app being killed
			// straight after it.
			set { PlayerPrefs.SetInt(key, value); PlayerPrefs.Save(); }
		}
	}

	public class FloatValue
	{
		public float this[string key]
		{
			get { return PlayerPrefs.GetFloat(key); }
			set { PlayerPrefs.SetFloat(key, value); PlayerPrefs.Save(); }
		}
	}

	public class StrValue
	{
		public string this[string key]
		{
			get { return PlayerPrefs.GetString(key); }
			set { PlayerPrefs.SetString(key, value); PlayerPrefs.Save(); }
		}

		public bool ContainsKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}
	}

	public static readonly IntValue intValue = new IntValue();
	public static readonly FloatValue floatValue = new FloatValue();
	public static readonly StrValue strValue = new StrValue();

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// A deleted key is saved at once, like the setters.
	/// </summary>
	public static void RemoveKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}
}

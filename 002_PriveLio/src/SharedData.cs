using SeltaVex;


public static class SharedData
{
	public static void Sync()
	{
	#if UNITY_ANDROID
		SharedDataAndroid.Sync();
	#elif UNITY_IOS
		SharedDataiOS.Sync();
	#else
	#endif
	}

	public static int GetInt(string key)
	{
	#if UNITY_ANDROID
		return SharedDataAndroid.GetInt(key);
	#elif UNITY_IOS
		return SharedDataiOS.GetInt(key);
	#else
		return 0;
	#endif
	}

	public static void SetInt(string key, int value)
	{
	#if UNITY_ANDROID
		SharedDataAndroid.SetInt(key, value);
	#elif UNITY_IOS
		SharedDataiOS.SetInt(key, value);
	#else
	#endif		
	}

	public static string GetString(string key)
	{
	#if UNITY_ANDROID
		return SharedDataAndroid.GetString(key);
	#elif UNITY_IOS
		return SharedDataiOS.GetString(key);
	#else
		return string.Empty;
	#endif
	}

	public static void SetString(string key, string value)
	{
	#if UNITY_ANDROID
		SharedDataAndroid.SetString(key, value);
	#elif UNITY_IOS
		SharedDataiOS.SetString(key, value);
	#else
	#endif
	}

	public static float GetFloat(string key)
	{
	#if UNITY_ANDROID
		return SharedDataAndroid.GetFloat(key);
	#elif UNITY_IOS
		return SharedDataiOS.GetFloat(key);
	#else
		return 0.0f;
	#endif
	}

	public static void SetFloat(string key, float value)
	{
	#if UNITY_ANDROID
		SharedDataAndroid.SetFloat(key, value);
	#elif UNITY_IOS
		SharedDataiOS.SetFloat(key, value);
	#else
	#endif		
	}

	public static bool HasKey(string key)
	{
	#if UNITY_ANDROID
		return SharedDataAndroid.HasKey(key);
	#elif UNITY_IOS
		return SharedDataiOS.HasKey(key);
	#else
		return false;
	#endif
	}

	public static void Save()
	{
	#if UNITY_ANDROID
		SharedDataAndroid.Save();
	#elif UNITY_IOS
		SharedDataiOS.Save();
	#else
	#endif
	}

	public static void DeleteKey(string key)
	{
	#if UNITY_ANDROID
		SharedDataAndroid.DeleteKey(key);
	#elif UNITY_IOS
		SharedDataiOS.DeleteKey(key);
	#else
	#endif
	}

	public static void DeleteAll()
	{
	#if UNITY_ANDROID
		SharedDataAndroid.DeleteAll();
	#elif UNITY_IOS
		SharedDataiOS.DeleteAll();
	#else
	#endif		
	}
}

/*
 * Android half of the cross-app shared store, picked by the platform switch in SharedData.
 * Instance builds the Java SharedData object on first read: it gets the static instance, fetches
 * the application context from Unity's current activity, calls Inititialize with it, then hands
 * the company name to SetString under shared_publisher and calls Save.
 */
using UnityEngine;

using PriveLio;

namespace SeltaVex
{
	public static class SharedDataAndroid
	{
		private static AndroidJavaObject sharedObject = null;
		public static AndroidJavaObject Instance
		{
			get
			{
				// sharedObject stays set after the first read, so this setup, including the
				// publisher write, runs at most once per process.
				if(sharedObject == null)
				{
					AndroidJavaClass sharedDataClass = new AndroidJavaClass("com.privelio.common.SharedData");
					sharedObject = sharedDataClass.CallStatic<AndroidJavaObject>("getInstance");
					
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
					AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
					pubId = Application.companyName;
					
					sharedObject.Call("Inititialize", context);
					SharedDataAndroid.SetString("shared_publisher", Application.companyName);
					SharedDataAndroid.Save();
				}
				
				return sharedObject;
			}
		}
		
		private static string pubId = null;

		public static void Sync()
		{
		}

		public static int GetInt(string key)
		{
			return 0;
		}

		public static void SetInt(string key, int value)
		{
		}

		public static string GetString(string key)
		{
			return string.Empty;
		}

		public static void SetString(string key, string value)
		{
		}

		public static float GetFloat(string key)
		{
			return 0.0f;
		}

		public static void SetFloat(string key, float value)
		{
		}

		public static bool HasKey(string key)
		{
			return false;
		}

		public static void Save()
		{
		}

		public static void DeleteKey(string key)
		{
		}

		public static void DeleteAll()
		{
		}
	}
}

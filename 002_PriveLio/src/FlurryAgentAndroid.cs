/*
 * Forwards analytics calls from C# over JNI to the static methods of the Android SDK's FlurryAgent
 * class. One wrapper for that class is created when this type is first used, and every method
 * shares it. The init and session calls fetch the current Unity activity on each call and release
 * it right after. Event logging first copies a C# dictionary into a Java HashMap, one entry at a
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAgentAndroid {
    private static AndroidJavaClass cls_FlurryAgentAndroid = new AndroidJavaClass ("com.flurry.android.FlurryAgent");	
	
	public static void init(string apiKey) {
		// The UnityPlayer and activity wrappers are disposed when the call ends, so none are kept
		// between calls.
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgentAndroid.CallStatic("init", activity, apiKey);
			}
		}
	}
	
	public static void startSession(string apiKey)
	{
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgentAndroid.CallStatic("onStartSession", activity, apiKey);
			}
		}
	}

	public static void endSession()
	{
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgentAndroid.CallStatic("onEndSession", activity);
			}
		}
	}
	
	public static void setVersionName(string versionName) 
	{
		cls_FlurryAgentAndroid.CallStatic("setVersionName", versionName);
	}

	public static int getAgentVersion() 
	{
		return cls_FlurryAgentAndroid.CallStatic<int>("getAgentVersion");
	}
	
	public static void setReportLocation(bool reportLocation) 
	{
		cls_FlurryAgentAndroid.CallStatic("setReportLocation", reportLocation);
	}
	
	/// <summary>
	/// The argument list starts with just eventId. The map is added only when parameters is
	/// non-null, and true is appended only when timed is set, so the SDK picks its overload by the
	/// count and types of arguments. Example: null parameters with timed true sends (eventId,
	/// true), and a false timed flag is never sent.
	/// </summary>
	public static void logEvent(string eventId, Dictionary<string, string> parameters, bool timed)
	{
		AndroidJavaObject hashMap = null;
		List<object> paramList = new List<object>();
		
		paramList.Add(eventId);
		
		if (parameters != null)
		{
			hashMap = new AndroidJavaObject("java.util.HashMap");
			
			IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];

			foreach(KeyValuePair<string, string> entry in parameters)
			{
				// Each key and value becomes its own Java string, which is disposed after put. The
				// args array is reused for every entry.
				using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", entry.Key))
				{
					using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", entry.Value))
					{
						args[0] = k;
						args[1] = v;
						AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			paramList.Add(hashMap);
		}
		if (timed)
		{
			paramList.Add(timed);
		}

		cls_FlurryAgentAndroid.CallStatic<AndroidJavaObject>("logEvent", paramList.ToArray())?.Dispose();

		if (hashMap != null)
		{
			hashMap.Dispose();
		}
    }
	
	public static void endTimedEvent(string eventId, Dictionary<string, string> notUsed)
	{
		cls_FlurryAgentAndroid.CallStatic("endTimedEvent", eventId);
	}

	public static void logError(string errorId, string message)
	{
		// The Java exception carries errorId as its message and is disposed once onError returns.
		using (AndroidJavaObject tempException = new AndroidJavaObject("java.lang.Exception", errorId))
		{
			cls_FlurryAgentAndroid.CallStatic("onError", errorId, message, tempException);
		}
	}

	public static void setSessionContinueSeconds(int sec)
	{
		// Seconds become milliseconds, so 10 sends 10000. The int product overflows above 2147483
		// seconds.
		cls_FlurryAgentAndroid.CallStatic("setContinueSessionMillis", sec * 1000);
	}

	public static void setLogEnabled(bool enabled)
	{
		cls_FlurryAgentAndroid.CallStatic("setLogEnabled", enabled);
	}
	
	public static void setUserID(string userId)
	{
		cls_FlurryAgentAndroid.CallStatic("setUserId", userId);
	}

}

using System;
using UnityEngine;

public static class DWATTLight
{
    private static string appID;
    private static string version;
    private static string OS;
    private static string deviceModel;
    private static string formatVersion;
    private static string storeType;
    private static string prefix;

    private static string analyticsLogURL;
	private static string analytics2LogURL;
	
	static DWATTLight()
    {
       	prefix = string.Empty;
      	analyticsLogURL = "https://log1.example/";
		analytics2LogURL = "https://log2.example/";
		formatVersion = "2";

        string[] appIds = PriveLio.NativeInterface.GetBundleIdentifier().Split('.');
        appID = appIds[appIds.Length-1];
		version = PriveLio.NativeInterface.GetBundleVersion();
		OS = UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.operatingSystem);
		deviceModel = UnityEngine.WWW.EscapeURL(UnityEngine.SystemInfo.deviceModel);
		storeType = PlatformContext.StoreType.GoogleStore.ToString();
	}
	
	public static string Prefix {
        set { prefix = value; }
    }

	public static void logEvent(string eventName, params object[] ps)
	{
		if (PriveLio.Platform.IsEU())
        {
            Debug.Log("DWATTLight.logEvent - Can't send log to EU users");
            return;
        }

        string param = "&e=" + WWW.EscapeURL(eventName);
		string debugLog = "DWATTLight.logEvent:" + eventName;
		string url = eventName == "impression" ? analytics2LogURL : analyticsLogURL;

		for (int i = 0; i < ps.Length; i++)
		{
			param += string.Format("&v{0}={1}", i + 1, ps[i] == null ? string.Empty : WWW.EscapeURL(ps[i].ToString()));
			debugLog += string.Format(" v{0}:{1}", i + 1, ps[i] == null ? string.Empty : ps[i].ToString());
		}

		FirebaseAnalyticsHelper.logEvent(eventName, ps);
		Debug.Log(debugLog);

		SendLog(url, param);
	}
	
	private static void SendLog(string URL, string param)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		
		string logParam = "log.xlg?a=" + appID +
			"&u=" + PriveLio.Profile.UUID +
			"&aid=" + PriveLio.Profile.ADID +
			"&v=" + version + prefix +
			"&f=" + formatVersion +
			"&s=" + storeType +
			"&o=" + OS +
			"&d=" + deviceModel +
			"&it=" + PriveLio.Profile.InstallTimeStr +
            "&iv=" + PriveLio.Profile.InstallVersion + prefix;
            
		Debug.Log("DWATTLight.SendLog logParam : " + logParam + " Param : " + param);
		WWW loger = new WWW(URL + logParam + param + "&ts=" + UnityEngine.WWW.EscapeURL(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT"));
	}

	private static string EncodeWithKey(string text, string key)
	{
		var bytes = new byte[text.Length];
		
		for (int i = 0; i < text.Length; i++)
		{
			bytes[i] = (byte)(text[i] ^ key[i % key.Length]);
		}
		
		return Convert.ToBase64String(bytes, 0, bytes.Length);
	}
}

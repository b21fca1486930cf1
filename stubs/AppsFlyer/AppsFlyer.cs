// Stand-in for the AppsFlyer attribution plug-in's static AppsFlyer class with no network: every
// call is written to the log ("[AppsFlyer] ..."); nothing is sent. Callbacks go by SendMessage to the
// named object as the plug-in sends them: init reports an organic install (no campaign can reach this
// machine), and a receipt validation reports failure (no server to validate with). The AppsFlyer id, one
// per install on a device, is made from the install folder (persistentDataPath).
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key) { Log("key " + key); }
	public static void setAppID(string appleAppId) { Log("app id " + appleAppId); }
	static string validateObject, validateFailedMethod;

	public static void init(string key, string callbackObject)
	{
		Log("init " + key + ", callbacks to " + callbackObject);
		Send(callbackObject, "didReceiveConversionData", "{\"af_status\":\"Organic\",\"is_first_launch\":\"true\"}");
	}

	public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod)
	{
		Log("validate listener " + aObject + "." + callbackMethod + "/" + callbackFailedMethod);
		validateObject = aObject;
		validateFailedMethod = callbackFailedMethod;
	}

	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
	{
		Log("validate receipt " + price + " " + currency + " " + Describe(extraParams));
		if (validateObject != null) Send(validateObject, validateFailedMethod, "no network");
	}

	static void Send(string objectName, string method, string message)
	{
		GameObject target = GameObject.Find(objectName);
		if (target != null) target.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Log("event " + eventName + " " + Describe(eventValues));
	}

	public static string getAppsFlyerId()
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
		string digits = string.Concat(hash.Select(b => b % 10));
		return digits.Substring(0, 13) + "-" + digits.Substring(13, 19);
	}

	public static void stopTracking(bool isTrackingStopped) { Log("stop tracking " + isTrackingStopped); }

	static string Describe(Dictionary<string, string> values)
	{
		return values == null ? "{}" : "{" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
	}

	static void Log(string line) { Debug.Log("[AppsFlyer] " + line); }
}

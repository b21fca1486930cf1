/*
 * Builds cross-promotion impression and click request URLs from a caller's parameter dictionary
 * and sends each one as a single GET request from a coroutine. Both senders first write the fixed
 * publisher and cost fields into the dictionary and check that every key in keys is present. They
 * then put the app id in the path and append each remaining pair as an escaped query value.
 * SendEventLog is started through TaskManager and drops the request when the device is offline or,
 * in the EU, before the terms are accepted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using PriveLio;

public static class AppsFlyerCustomSender
{
	//-- members
	private static string clickURL = "http://app.appsflyer.com/";
	private static string impressionURL = "http://impression.appsflyer.com/";
	private static string pubid = "privelio";
	private static string cost_model = "CPI";
	private static string cost_currency = "USD";
	/// <summary>
	/// The senders always fill pid, af_cost_model and af_cost_currency, so callers must supply
	/// appid, af_siteid, af_ad, af_cost_value and c.
	/// </summary>
	private static List<string> keys = new List<string> { "appid", "af_siteid", "af_ad", "pid", "af_cost_model", "af_cost_currency", "af_cost_value", "c" };
	/// <summary>
	/// Read once when the class is first used, so every event in a session carries the same
	/// identifier.
	/// </summary>
	private static string adid = NativeInterface.StaticAdvertiserIdentifier ();
	/// <summary>
	/// Returns false at the first missing key. Values are not checked, so an empty value still
	/// passes.
	/// </summary>
	public static bool ValidateParameters (Dictionary<string, string> param)
	{
		foreach (var k in keys) {
			if (!param.ContainsKey (k)) {
				Debug.Log ("AppsFlyerCustomSender.ValidateParameters::paramters are invalid!!! (" + k + ")");
				return false;
			}
		}
		return true;
	}

	public static void SendCPImpressionEvent (Dictionary<string, string> ps)
	{
		// Writes into the caller's dictionary and overwrites any pid or cost fields it already
		// held.
		ps ["pid"] = pubid;
		ps ["af_cost_model"] = cost_model;
		ps ["af_cost_currency"] = cost_currency;
		bool isValid = ValidateParameters (ps);
		if (!isValid) {
			Debug.Log ("AppsFlyerCustomSender.SendCPImpressionEvent::paramters are invalid!!!");
			return;
		}

		string param = string.Empty;
		string debugStr = string.Empty;
		// by iOS spec..
		if (Regex.IsMatch(ps ["appid"], @"\d")){
			param = string.Format ("id{0}?", ps ["appid"]);	
			debugStr = "id" + ps ["appid"];
			param += string.Format ("&advertising_id={0}", WWW.EscapeURL(adid));
			debugStr += " advertising_id : " + adid;
		} else {
			param = string.Format ("{0}?", ps ["appid"]);
			debugStr = ps ["appid"];
			param += string.Format ("&idfa={0}", WWW.EscapeURL(adid));
			debugStr += " idfa : " + adid;
		}
		// Pairs are added in dictionary enumeration order. Only values are escaped, so keys must
		// already be URL safe.
		foreach (KeyValuePair<string, string> p in ps) {
			if (p.Key == "appid")
				continue;
			param += string.Format ("&{0}={1}", p.Key, WWW.EscapeURL(p.Value));
			debugStr += " " + p.Key + " : " + p.Value;
		}
		Debug.Log ("AppsFlyerCustomSender.SendCPImpressionEvent::send to appsflyer. " + debugStr);
		TaskManager.StartCoroutine (SendEventLog(AppsFlyerCustomSender.impressionURL, param));
	}

	public static void SendCPClickEvent (Dictionary<string, string> ps)
	{
		ps ["pid"] = pubid;
		ps ["af_cost_model"] = cost_model;
		ps ["af_cost_currency"] = cost_currency;
		bool isValid = ValidateParameters (ps);
		if (!isValid) {
			Debug.Log ("AppsFlyerCustomSender.SendCPClickEvent::parameters are invalid!!!");
			return;
		}

		string param = string.Empty;
		string debugStr = string.Empty;
		// by iOS spec..
		if(Regex.IsMatch(ps ["appid"], @"\d")){
			param = string.Format ("id{0}?", ps ["appid"]);
			debugStr = "id" + ps ["appid"];
		} else {
			param = string.Format ("{0}?", ps ["appid"]);	
			debugStr = ps ["appid"];
		}

		foreach (KeyValuePair<string, string> p in ps) {
			if(p.Key == "appid")
				continue;
			param += string.Format ("&{0}={1}", p.Key, WWW.EscapeURL (p.Value));
			debugStr += " " + p.Key + ":" + p.Value;
		}
		Debug.Log ("AppsFlyerCustomSender.SendCPClickEvent::send to appsflyer. " + debugStr);
		TaskManager.StartCoroutine (SendEventLog(AppsFlyerCustomSender.clickURL, param));
	}


	//-- run coroutine
	private static IEnumerator SendEventLog(string URL, string param)
	{
		// Offline events are dropped, not queued.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield break;
		}

		if(Platform.IsEU() == true && !Platform.IsTOSAgreed)
		{
			Debug.Log("DWATTLight.SendLog GDPR not agreed");
			yield break;
		}

		// 로그 전송 시 1번만 전송하고 결과는 확인하지 않는다.
		WWW wwwLog = new WWW(URL + param);
		yield return wwwLog;
		// error is null when the request succeeded.
		Debug.Log("AppsFlyerCustomSender.SendLog result : " + wwwLog.error);
	}
}

/*
 * Handles callbacks from the attribution SDK on one object that survives scene loads. Conversion
 * data sets AppsFlyerManager.CampaignName, then a coroutine waits for the Firebase check before
 * writing that name as user property "c". Purchase code must set PurchaseID and PurchaseItem
 * before validation finishes. Each validation callback logs an event only when both are set, then
 * clears both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

/// <summary>
/// AppsFlyerTrackerCallbacks
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour {
	/// <summary>
	/// Static, so all instances share one pending purchase; setting it again before a callback
	/// arrives overwrites the earlier one.
	/// </summary>
	private static string purchase_id = string.Empty;
	public static string PurchaseID {
		get { return purchase_id; }
		set { purchase_id = value; }
	}

	private static string purchase_item = string.Empty;
	public static string PurchaseItem {
		get { return purchase_item; }
		set { purchase_item = value; }
	}

	public Text callbacks;

	// Use this for initialization
	void Awake () {
		// Keeps this object across scene loads, so callbacks that arrive after a scene change
		// still find a receiver.
		DontDestroyOnLoad (this);	// <-- 중요!
	}

	void Start() {
		Debug.Log ("AppsFlyerTrackerCallbacks on Start");
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator CoInitCampaignNameForFirebase()
	{
		// Polls once per frame with no timeout; if the Firebase check never finishes, the
		// coroutine waits forever.
		while (!(PriveLio.Platform.FinishedCheckFirebase))
		{
			yield return null;
		}

		// If Firebase can't be used, the campaign name is kept in AppsFlyerManager but never sent
		// as a user property.
		if(false == PriveLio.Platform.CheckAndFixedFirebase)
		{
			Debugger.Log ("Can not use Firebasere in AppsFlyerTrackerCallbacks...", "[DEBUG]", true);
			yield break;
		}
			
		FirebaseAnalytics.SetUserProperty ("c", AppsFlyerManager.CampaignName);
		yield break;
	}


	public void didReceiveConversionData(string conversionData) {
		Debug.Log("AppsFlyerTrackerCallbacks::didReceiveConversionData");

		// Both "af_status" and "campaign" must be present, since the dictionary indexer throws on
		// a missing key.
		Dictionary<string, string> jsonObj = JsonFx.Json.JsonReader.Deserialize(conversionData, typeof(Dictionary<string, string>)) as Dictionary<string,string>;

		//organic 또는 non_organic 구분을 af_status로 판단
		if(false == string.Equals(jsonObj["af_status"], "Organic")) // non_organic
		{
			AppsFlyerManager.CampaignName = jsonObj["campaign"];
		}
		else
		{
			AppsFlyerManager.CampaignName = "organic";
		}

		// Runs asynchronously, so this method returns before the user property is set.
		TaskManager.StartCoroutine (CoInitCampaignNameForFirebase());
	}

	public void didReceiveConversionDataWithError(string error) {
		Debug.Log("AppsFlyerTrackerCallbacks::didRecieveConversionDataWithError");
	}

	public void didFinishValidateReceipt(string validateResult) {
		if (!string.IsNullOrEmpty (PurchaseID) && !string.IsNullOrEmpty (PurchaseItem))
		{
			DWATTHelper.logEvent ("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "success");
		}
		else
		{
			Debugger.Log ("AppsFlyerTrackerCallbacks.didFinishValidateReceipt::dart log failed", "[DEBUG]", true);
		}

		// Cleared on both the logged and unlogged paths, so one purchase is never reported by two
		// callbacks.
		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}

	public void didFinishValidateReceiptWithError(string error) {
		if (!string.IsNullOrEmpty (PurchaseID) && !string.IsNullOrEmpty (PurchaseItem))
		{
			DWATTHelper.logEvent ("UncleBill.Buy.ValidationApple", PurchaseItem, PurchaseID, "fail", error);
		}
		else
		{
			Debugger.Log ("AppsFlyerTrackerCallbacks.didFinishValidateReceiptWithError::dart log failed", "[DEBUG]", true);
		}
		
		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}

	/// <summary>
	/// Open-attribution results are received but ignored.
	/// </summary>
	public void onAppOpenAttribution(string validateResult) {
	}

	public void onAppOpenAttributionFailure(string error) {
	}

	public void onInAppBillingSuccess() {
		if (!string.IsNullOrEmpty (PurchaseID) && !string.IsNullOrEmpty (PurchaseItem))
		{
			// Google billing results use a separate event name from the Apple receipt path.
			DWATTHelper.logEvent ("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "success");
		}
		else
		{
			Debugger.Log ("AppsFlyerTrackerCallbacks.onInAppBillingSuccess::dart log failed", "[DEBUG]", true);
		}

		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}

	public void onInAppBillingFailure(string error) {
		if (!string.IsNullOrEmpty (PurchaseID) && !string.IsNullOrEmpty (PurchaseItem))
		{
			DWATTHelper.logEvent ("UncleBill.Buy.ValidationGoogle", PurchaseItem, PurchaseID, "fail", error);
		}
		else
		{
			Debugger.Log ("AppsFlyerTrackerCallbacks.onInAppBillingFailure::dart log failed", "[DEBUG]", true);
		}

		PurchaseItem = string.Empty;
		PurchaseID = string.Empty;
	}

	public void onInviteLinkGenerated(string link) {
		printCallback("AppsFlyerTrackerCallbacks:: generated userInviteLink " + link);
	}

	private void printCallback(string str)
	{
		// Appends a line when a callbacks Text is assigned; the object made at runtime has none.
		if (callbacks != null)
			callbacks.text += str + "\n";
	}
}

/*
 * Starts the AppsFlyer SDK with the key and app id set on the component, but only outside the EU
 * or after the terms are accepted. After that, the game can switch tracking on or off and forward
 * store receipts for validation. Initialize registers this component in Context.AppsFlyerHelper
 * and creates the callback object that the SDK reports to. TrackingONOFF checks that registration
 * to start the SDK on demand.
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio;


public class AppsFlyerManager : MonoBehaviour {
	public string AppKey = null;
	public string AppID = null;
	/// <summary>
	/// Only Initialize sets this, and Awake reads it.
	/// </summary>
	private bool _isInitialized = false;
	
	public void Awake()
	{
		if(Platform.IsEU() == false || Platform.IsTOSAgreed == true)
		{
			if(_isInitialized == false)
				this.Initialize();
		}
	}


	static string campaign_name = "none";
	static string purchase_id = string.Empty;
	static string purchase_item = string.Empty;
    public static string CampaignName {
        get { return campaign_name; }
        set { campaign_name = value; }
    }
    
    public static string PurchaseID {
        get { return purchase_id; }
        set { purchase_id = value; }
    }
    public static string PurchaseItem {
        get { return purchase_item; }
        set { purchase_item = value; }
    }


	public bool IsInitialized {
		get;
		set;
	}


	public void Initialize()
	{
		Debug.Log("AppsFlyer::Initialize()");

        Context.AppsFlyerHelper = this;
		AppsFlyer.setAppsFlyerKey(this.AppKey);
		AppsFlyer.setAppID(this.AppID);

		// The object's name must match the string passed to init and createValidateInAppListener,
		// because the SDK addresses its callbacks by that name.
		GameObject appsflyerObject = new GameObject();
		appsflyerObject.name = "AppsFlyerTrackerCallbacks";
		appsflyerObject.AddComponent<AppsFlyerTrackerCallbacks>();
		AppsFlyer.init(this.AppKey, "AppsFlyerTrackerCallbacks");

		// IAP 인앱 결제에 대한 수신처리
		AppsFlyer.createValidateInAppListener ("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");

		this._isInitialized = true;
	}

    /// <summary>
    /// turnOff goes straight to stopTracking. False first starts the SDK if no helper is registered
    /// and then resumes tracking; true stops tracking.
    /// </summary>
    public void TrackingONOFF(bool turnOff)
    {
        if(turnOff == false)
        {
            if(PriveLio.Context.AppsFlyerHelper == null)
            {
                this.Initialize();
            }

            Debug.Log("AppsFlyer on");
			AppsFlyer.stopTracking(turnOff);
        }
        else
        {
            Debug.Log("AppsFlyer off");
			AppsFlyer.stopTracking(turnOff);
        }
    }



    /// <summary>
    /// extraParams must contain orderID and item, or the indexer throws before the receipt is sent.
    /// The key passed to the SDK is Context.BMPlatform.storeKey.
    /// </summary>
    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams) {
        AppsFlyerTrackerCallbacks.PurchaseID = extraParams["orderID"];
        AppsFlyerTrackerCallbacks.PurchaseItem = extraParams["item"];
        AppsFlyer.validateReceipt(Context.BMPlatform.storeKey, purchaseData, signature, price, currency, extraParams);
    }
}

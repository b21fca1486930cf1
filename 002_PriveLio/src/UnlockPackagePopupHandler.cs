/*
 * Popup that offers to unlock a locked package by in-app purchase. OpenUnlockPackagePopup shows it
 * only for a non-null locked package, passing the package and its widget as parameters.
 * OnEnterView reads them back, finds the shop item from the package's IAP key, and fills in the
 * star count and price. Buying locks the popup and shows an indicator. On success, the package
 * lock status and the widget are refreshed before the popup closes. Every close passes a bool
 * parameter, which the opener forwards to its callback.
 */
using System;
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockPackagePopupHandler : UGUIPopup
{

	#region public fields
	public TextMeshProUGUI lblStarCount;
	public TextMeshProUGUI lblPrice;
	#endregion

	#region private fields
	private Data.Package __package;
	private ShopItem __shopItem;
	private PackageWidgetHandler __widgetHandler;
	#endregion

	public static bool IsAvailable(Data.Package package)
	{
		if (package == null)
		{
			return false;
		}

		return package.record.isLocked;
	}

	/// <summary>
	/// Returns false and shows nothing when the package is null or unlocked. A true result only
	/// means the popup was requested; the purchase outcome arrives through the callback.
	/// </summary>
	public static bool OpenUnlockPackagePopup(Data.Package package, PackageWidgetHandler widgetHandler, Action<bool> callback = null)
	{
		if (!IsAvailable(package))
		{
			return false;
                }

		UGUIPopup.ShowPopup("UnlockPackagePopup", new UGUIRoot.Parameter()
			.Set("package", package)
			.Set("widget", widgetHandler), param =>
		{
			// Reads the "bool" entry from the close parameter. Every Close call in this class
			// supplies it through CreateBoolParam.
			bool result = (bool)param["bool"];
			if (callback != null)
			{
				callback(result);
			}
		});

		return true;
	}
	 
	public override void DoDataExchange()
	{
		// do nothing;
	}


	// @override from UGUIPopup
	public override void OnEscape()
	{
		this.Close(UGUIRoot.Parameter.CreateBoolParam(false));
	}

	// @override from UGUIPopup
	public override void OnLeaveView()
	{

	}

	// @override from UGUIPopup
	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
		this.__package = (Data.Package)enterParameter["package"];
		this.__shopItem = Context.UncleBill.GetShopItemByID(__package.GetIAPKey());
		this.__widgetHandler = (PackageWidgetHandler)enterParameter["widget"];
		this.Set();
	}

	// @override from UGUIPopup
	public override void OnShowAnim()
	{

	}

	// @override from UGUIPopup
	public override void OnHideAnim()
	{

	}

	public void Set()
	{
		this.lblStarCount.text = __package.unlockCondition.starCount.ToString();
		string price = CBUtility.GetItemPrice(__package.GetIAPKey());
		this.lblPrice.text = price;
	}

	public void HandleOnClickUnlockButton()
	{
		// lock by using paginatable
		this.LockImpl(string.Empty);
		// show indicator.
		SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...", true);

		// The second argument is the package page as text.
		CBUtility.ProcessBuyPackage(__shopItem, __package == null ? "empty" : __package.page.ToString(),
			success =>
			{
				if (success)
				{
					DataCenter.packageUnlocker.UpdatePackageLockingStatus();

					if (this.__widgetHandler != null)
					{
						this.__widgetHandler.UpdateItem();
					}
				}

				SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
				Close(UGUIRoot.Parameter.CreateBoolParam(success)); // have to close after UpdatePackageLockingStatus(). and UpdateItem()
			}
		);
	}

	public void HandleOnClickCloseButton()
	{
		this.Close(UGUIRoot.Parameter.CreateBoolParam(false));
	}
}

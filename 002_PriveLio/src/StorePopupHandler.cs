/*
 * Store popup that shows the hint count and hosts the scrolling item list. The restore button is
 * shown only when the platform store is the Apple store. DoDataExchange updates the count and
 * starts the infinite scroll on its first call, then only refreshes it on later calls. The rows
 * call it after each video or purchase. Restore locks the popup and shows an indicator, then
 * reverses both when the restore reports back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriveLio;
using PriveLio.Diagnostics;


public class StorePopupHandler : UGUIPopup 
{
	public TextMeshProUGUI lblHintCount;

	public SnapScrollRect scrollRoot;

	public GameObject restoreButton;

	void Start()
	{
		// logic 
		var storeType = Context.BMPlatform.storeType;
		bool enableResotreButton = (storeType == PlatformContext.StoreType.AppleStore);

		restoreButton.SetActiveOptimizely(enableResotreButton);
	}

	public override void DoDataExchange()
	{
		this.lblHintCount.text = Wallet.GetItemCount("hint").ToString();

		if (scrollRoot.infiniteScroll.started == false)
		{
			scrollRoot.infiniteScroll.started = true;
			scrollRoot.infiniteScroll.Set();
		}
		else
		{
			scrollRoot.infiniteScroll.Refresh();
		}
	}


	// @override from UGUIPopup
	public override void OnEscape()
	{
		this.HandleOnClickClose();
	}

	// @override from UGUIPopup
	public override void OnLeaveView()
	{
		
	}

	// @override from UGUIPopup
	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{

	}

	// @override from UGUIPopup
	public override void OnPreShowAnim()
	{
		base.OnPreShowAnim();
		this.DoDataExchange();

		// DoDataExchange has just run, so started is already true here. This block therefore
		// always takes the Refresh branch, after the limit is set to the item count.
		scrollRoot.infiniteScroll.limited.max = DataContainer<Data.Root>.Data.storePopupItemArray.Length;
		if (scrollRoot.infiniteScroll.started == false)
		{
			scrollRoot.infiniteScroll.started = true;
			scrollRoot.infiniteScroll.Set();
		}
		else
		{
			scrollRoot.infiniteScroll.Refresh();
		}
	}

	// @override from UGUIPopup
	public override void OnShowAnim() 
	{
	}

	// @override from UGUIPopup
	public override void OnHideAnim() 
	{
	}

	public void HandleOnClickRestoreButton()
	{
		this.LockImpl(string.Empty);
		// show indicator.
		SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...", true);

		// The callback refreshes and unlocks whether or not the restore succeeded; the result is
		// only logged.
		UGUIStoreService.ProcessRestoreAllPurchases(success => 
		{
			Debugger.Log("resotre result : " + success);
			this.DoDataExchange();
			
			this.UnlockImpl();
			SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
		});
	}

	public void HandleOnClickClose()
	{
		this.Close(null);
	}
}

/*
 * One row of the store popup's scroll list, bound by index to an entry of storePopupItemArray. Set
 * looks up the matching shop item, fills the price and name labels, shows the layout for the item
 * type, and enables buying only when allowed. A click either plays a rewarded video, for the
 * "VIDEO" key that has no shop item, or starts a purchase. Both paths lock the StorePopupHandler
 * and show an indicator. Their callbacks then refresh and unlock it. The static isPurchasing flag
 * is shared by every row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PriveLio;
using PriveLio.Diagnostics;

public class StoreItemHandler : ScrollItem
{

	/// <summary>
	/// Shared by every row. It is set when a purchase starts and cleared inside the queued result
	/// handler.
	/// </summary>
	public static bool isPurchasing = false;

	public Data.StorePopupItem popupItem;
	[System.NonSerialized]
	public ShopItem shopItem;
	public TextMeshProUGUI[] lblPriceArray;
	public TextMeshProUGUI[] lblCountArray;

	[Header("Special Offer-Art Package")]
	public GameObject objArtPackages;

	[Header("Special Offer-StarterPackage")]
	public GameObject objSpecialOffer;
	[Header("Special Offer-ChristmasPackage")]
	public GameObject objChristmasPackage;
	[Header("Normal")]
	public GameObject objNormalItem;
	public GameObject objHint;
	public GameObject objAdfree;
	public GameObject objHotRibbon;
	public GameObject objBestRibbon;
	[Header("Video")]
	public GameObject objVideo;

	public UGUIButton[] btnPurchaseArray;

	/// <summary>
	/// Video rows only change the button's transition look. HandleOnClickBuyButton therefore checks
	/// markedStatus on the first button itself to decide between playing the video and opening the
	/// Oops popup.
	/// </summary>
	public bool Interactable
	{
		set
		{
			bool isVideo = objVideo.activeSelf;

			Array.ForEach(btnPurchaseArray, btn =>
			{
				if (isVideo)
				{
					// 비디오 아이템의 버튼은 마킹 적용하지 않음.
					btn.ChangeOnlyTransitionTo(value);
				}
				else
				{
					btn.ChangeInteractableTo(value);
				}
			});
		}
	}

	public override void UpdateItemImpl(int index)
	{
		Set(index);
	}

	/// <summary>
	/// Row heights by type: types 1 and 5 get 154, type 6 gets 207 (twice the default), and every
	/// other type gets 103.5.
	/// </summary>
	public override float GetVirtualLength(int index)
	{
		var itemType = DataContainer<Data.Root>.Data.storePopupItemArray[index].itemType;
		if (itemType == 1 ||
			itemType == 5)
		{
			return 154f;
		}

		if (itemType == 6)
		{
			return 207f;
		}

		return 103.5f;
	}

	public void Set(int index)
	{
		popupItem = DataContainer<Data.Root>.Data.storePopupItemArray[index];

		Debug.Log(" POPUP ::: " + popupItem.displayName);

		// shopItem stays null for keys with no shop entry, such as "VIDEO". In that case the price
		// labels keep whatever text they already had.
		shopItem = Context.UncleBill.GetShopItemByID(popupItem.itemKey);
		if(shopItem != null)
		{
			Array.ForEach(lblPriceArray, label =>
			{
				label.text = string.Format("{0}", shopItem.GetServerPrice());
			});
		}

		Array.ForEach(lblCountArray, label =>
		{
			label.text = popupItem.displayName;
		});

		// Types 0, 2 and 3 use the normal layout, with a hot ribbon for 2 and a best ribbon for 3.
		// Type 1 is the starter offer, 5 the art package, 6 the Christmas package and 4 the video.
		// Any other type shows none of these layouts.
		objSpecialOffer.SetActiveOptimizely(popupItem.itemType == 1);
		objArtPackages.SetActiveOptimizely(popupItem.itemType == 5);
		objChristmasPackage.SetActiveOptimizely(popupItem.itemType == 6);
		objNormalItem.SetActiveOptimizely(popupItem.itemType == 0 || 
			                                    popupItem.itemType == 2 ||
			                                    popupItem.itemType == 3);
		objVideo.SetActiveOptimizely(popupItem.itemType == 4);

		objBestRibbon.SetActiveOptimizely(popupItem.itemType == 3);
		objHotRibbon.SetActiveOptimizely(popupItem.itemType == 2);

		// Trim lets a data key with surrounding spaces still match "adfree".
		bool isAdfree = popupItem.itemKey.Trim().Equals("adfree");
		objHint.SetActiveOptimizely(!isAdfree);
		objAdfree.SetActiveOptimizely(isAdfree);

		bool movable = IsAvailableForPurchase(shopItem);
		this.Interactable = movable;
	}

  private void SetVideoItem()
  {

  }

	/// <summary>
	/// With no shop item, only the "VIDEO" key can be enabled, depending on IsPossibleToShowVideo.
	/// A non-consumable item is disabled once the wallet holds at least one of it.
	/// </summary>
	bool IsAvailableForPurchase(ShopItem shopItem)
	{
		// video
		if (shopItem == null)
		{
			if(popupItem.itemKey.Equals("VIDEO"))
			{
				return CBUtility.IsPossibleToShowVideo();
			}

			return false;
		}

		// one time consumable
		bool isOneTimeConsumable = !shopItem.consumable;
		if (isOneTimeConsumable && Wallet.GetItemCount(popupItem.itemKey) > 0)
		{
			return false;
		}

		// etc.
		return true;
	}

	private void HandleOnEarnHint()
	{
		CBUtility.Gain("hint", 1, where: "StorePopup");
	}

	public void HandleOnClickBuyButton()
	{
		StorePopupHandler storePopup = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPopupFromCanvasView<StorePopupHandler>();
		Debugger.Assert(storePopup != null, "store popup : null");

		if (this.shopItem == null)
		{
			if (popupItem.itemKey.Equals("VIDEO"))
			{
				if (btnPurchaseArray[0].markedStatus == false)
				{
					OopsPopupHandler.Open(storePopup.DoDataExchange);
					return;
				}

				// Disabling the buttons before the video starts stops further taps on this row
				// while it loads.
				this.Interactable = false;

				// video reward			
				// Lock popup popup-scroll and indiciator while showing video
				storePopup.LockImpl(string.Empty);
				SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...", true);

				VideoSourceType sourceType = VideoSourceType.Store;
				CBUtility.ShowVideo(Constants.Ad.ZONE_STORE_POPUP, success =>
				{
					// Only on success does the reward context update and one hint get granted with
					// source "StorePopup". HintPopup is then shown, and the special offer reward
					// popup opens when HintPopup closes. The refresh and unlock below run whether
					// or not the video succeeded.
					if (success)
					{
						DataCenter.UpdateRewardContext();
						this.HandleOnEarnHint();

						PlaySceneHandler.UpdateItemRootIfCurrentSceneIsPlayScene();

						// do not close popup
						UGUIPopup.ShowPopup("HintPopup", null, param =>
						{
							SpecialOfferRewardPopupHandler.OpenRewardPopup();
						});
					}

					// refresh popup
					storePopup.DoDataExchange();

					// unlock again
					storePopup.UnlockImpl();
					SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
				}, (int)sourceType);
			}
			else
			{
				Debugger.Log("buy failed. shopItem is null", "[DEBUG]", true);
			}

			return;
		}


		// ignore pagination
		storePopup.LockImpl(string.Empty);
		// show indicator.
		SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...", true);

		Debugger.Assert(isPurchasing == false, "ProcessBuyItem is already processing...");
		isPurchasing = true;
		// The result is handled through MainThreadKeeper's queue rather than inline. It refreshes,
		// unlocks, hides the indicator and clears isPurchasing whatever the outcome.
		CBUtility.ProcessBuyItem(shopItem, success =>
		{
			MainThreadKeeper.AddQueue(() =>
			{
				// shopItem is read again when the queued action runs, so the log shows this row's
				// binding at that moment.
				string shopItemID = (this.shopItem == null) ? "empty" : this.shopItem.id;
				Debugger.Log("purhcase(" + shopItemID + ") result: " + success, "[DEBUG]", true);
				storePopup.DoDataExchange();

				storePopup.UnlockImpl();
				SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
				isPurchasing = false;
			});

		});
	}
}

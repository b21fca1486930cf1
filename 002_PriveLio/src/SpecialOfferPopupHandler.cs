/*
 * Runs a limited offer popup with two ways to get items. A purchase button for a skin package is
 * disabled once one is owned, and a rewarded-video button is hidden once today's video limit is
 * reached. Each refresh updates the reward context, price, video button, attendance gauge and a
 * month-based seasonal decoration. Closing by escape or the close button invokes the cancel
 * callback passed to Open. A successful video grants one hint and chains the hint popup and then
 * the watch-more popup.
 */
using UGUIPopupCommons;
using UnityEngine;

public class SpecialOfferPopupHandler : UGUIPopup
{
    public UGUIButton btnPurchase;
    public TMPro.TextMeshProUGUI lblPrice;
    public TMPro.TextMeshProUGUI lblRemainVideoCount0;
    public TMPro.TextMeshProUGUI lblRemainVideoCount1;

    private System.Action cancelCallback;

    public UGUIButton btnRewardVideo;
    public UnityEngine.UI.Image[] sprGaugeArray;
    public Animator videoAnimator;

    [Header("시즈널 데코레이션")]
    public GameObject halloween;
    public GameObject spring;
    public GameObject summer;
    public GameObject christmas;
    public GameObject xMasGiftImage;
    public GameObject otherGiftImage;
    public Sprite[] buttonImages;
    public UnityEngine.UI.Image buyButton;

    public static bool IsAvailable()
    {
        // today show count 가 활성 조건을 만족 하지 못하는 경우에는 오픈 되지 않는다.
        if (!DataCenter.rewardedItemBinder.IsAvailable())
        {
            return false;
        }

        return true;
    }

    public static bool IsAvailableToday()
    {
        // Videos left today; for example, a limit of 3 with 1 shown leaves 2 and returns true,
        // while reaching or passing the limit returns false.
        int count = RewardedInAppBinder.LIMIT_VIDEO_COUNT - DataCenter.rewardedItemBinder.InappRewardContext.todayShowVideoCount;
        return count > 0;
    }

    public static void Open(System.Action cancelCallback)
    {
        // Stores a PlayerPrefs flag under a key formatted with the install-days value from
        // RewardedInAppBinder, so one flag is kept per value of that number.
        string key = string.Format("key.open.SpecialOfferPopup.{0}", RewardedInAppBinder.PriveLioProfileDaysAfterInstall);
        PlayerPrefs.SetInt(key, 1);

        ShowPopup("SpecialOfferPopup", new UGUIRoot.Parameter().Set("cancelCallback", cancelCallback));
    }

    public override void DoDataExchange()
    {
        // The reward context is refreshed before any count below is read.
        DataCenter.rewardedItemBinder.InappRewardContext.UpdateContext(false);
        // Purchase stays interactable only while fewer than one skin package is owned.
        var isAvailablePurchase = PriveLio.Wallet.GetItemCount("christmasSkinPackage") < 1;
        btnPurchase.ChangeInteractableTo(isAvailablePurchase);
        var shopItem1 = PriveLio.Context.UncleBill.GetShopItemByID("christmasSkinPackage");
        // If the shop item is not found, the price label keeps its previous text.
        if (shopItem1 != null)
        {
            lblPrice.text = string.Format("{0}", shopItem1.GetServerPrice());
        }

        // With no videos left the button is hidden; otherwise it is shown and its transition and
        // animator state follow whether a video can be shown right now.
        if (!IsAvailableToday())
        {
            btnRewardVideo.gameObject.SetActiveOptimizely(false);
        }
        else
        {
            btnRewardVideo.gameObject.SetActiveOptimizely(true);
            bool isPossible = CBUtility.IsPossibleToShowVideo();
            btnRewardVideo.ChangeOnlyTransitionTo(isPossible);
            if (isPossible)
            {
                videoAnimator.Play("enable");
            }
            else
            {
                videoAnimator.Play("disable");
            }
        }

        SetContent();
    }

    public override void OnEscape()
    {
        Close(null, delegate (UGUIRoot.Parameter param)
        {
            cancelCallback.Invoke();
        });        
    }

    public override void OnLeaveView()
    {
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);

        // The cast needs an Action stored under cancelCallback; escape, the close button and the
        // store path invoke it after closing.
        cancelCallback = (System.Action)enterParameter["cancelCallback"];
        
        DoDataExchange();
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // The same refresh also runs in OnPreEnterView and OnShowAnim.
        DoDataExchange();
    }

    public override void OnShowAnim()
    {
        DoDataExchange();
    }

    public override void OnHideAnim()
    {
    }

    void SetContent()
    {
        SetSeasonalSetting();
        var count = RewardedInAppBinder.LIMIT_VIDEO_COUNT - DataCenter.rewardedItemBinder.InappRewardContext.todayShowVideoCount;
        count = count < 0 ? 0 : count;
        bool hasReward = IsAvailableToday();
        // One remaining-count label shows while videos remain today, and the other shows once the
        // limit is reached.
        lblRemainVideoCount0.gameObject.SetActiveOptimizely(hasReward);
        lblRemainVideoCount1.gameObject.SetActiveOptimizely(!hasReward);

        // Slot i is lit when attendedDays exceeds i or, once today's limit is reached, when
        // attendedDays exceeds i-1, which lights one extra slot. For example, with attendedDays 2,
        // slots 0 to 2 are lit when the limit is reached, but only 0 and 1 otherwise.
        for (int i = 0; i < sprGaugeArray.Length; i++)
        {
            bool enoughCount = DataCenter.rewardedItemBinder.InappRewardContext.attendedDays > i;
            bool temporary = DataCenter.rewardedItemBinder.InappRewardContext.attendedDays > i-1 && DataCenter.rewardedItemBinder.InappRewardContext.todayShowVideoCount >= RewardedInAppBinder.LIMIT_VIDEO_COUNT;
            var gauge = sprGaugeArray[i];
            gauge.color = new Color(1, 1, 1, (enoughCount || temporary) ? 1 : 0);
        }
    }

    public void HandleOnClickCloseButton()
    {
        Close(null, delegate (UGUIRoot.Parameter param)
        {
            cancelCallback.Invoke();
        });
    }

    public void HandleClickedRewardVideoButton()
    {
        // A button marked unavailable opens the Oops popup with DoDataExchange as its callback
        // instead of starting a video.
        if (btnRewardVideo.markedStatus == false)
        {
            OopsPopupHandler.Open(DoDataExchange);
            return;
        }

        // Logs the click with the attended-day count, then locks input and shows a loading
        // indicator until the binder's Process callback runs.
        LogManager.Log("specialofferwasclicked", DataCenter.rewardedItemBinder.InappRewardContext.attendedDays.ToString());
        LockImpl();
        UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...");
        DataCenter.rewardedItemBinder.Check();
        // On either result the indicator is removed, input is unlocked and the view is refreshed.
        // Only success grants one hint, updates the play scene's item root and chains the close,
        // the hint popup and then the watch-more popup.
        DataCenter.rewardedItemBinder.Process((bool success) =>
        {
            UGUIRoot.Instance.HideIndicatorWithMessage();
            UnlockImpl();
            DoDataExchange();
            if (success)
            {
                CBUtility.Gain("hint", 1, "SpecialOfferPopup");
                PlaySceneHandler.UpdateItemRootIfCurrentSceneIsPlayScene();

                Close(null, delegate (UGUIRoot.Parameter param1)
                {
                    ShowPopup("HintPopup", null, delegate (UGUIRoot.Parameter param2)
                    {
                        SpecialOfferWatchMorePopupHandler.Open();
                    });
                });
            }
        });
    }

    public void HandleOnClickPurchaseButton()
    {
        // Closes this popup and opens the store; the cancel callback runs from the store popup's
        // callback.
        Close(null, delegate (UGUIRoot.Parameter param)
        {
            ShowPopup("StorePopup", null, delegate (UGUIRoot.Parameter param1)
            {
                cancelCallback.Invoke();
            });
        });
    }

    /// <summary>
    /// Hides every decoration and sets buttonImages[1], then picks a set by local month. December
    /// to February shows the Christmas set with buttonImages[0]; March to May shows spring, June to
    /// August summer, and September to November halloween. buttonImages needs at least two entries.
    /// </summary>
    void SetSeasonalSetting()
    {
        christmas.SetActive(false);
        spring.SetActive(false);
        halloween.SetActive(false);
        summer.SetActive(false);
        xMasGiftImage.SetActive(false);
        otherGiftImage.SetActive(false);
        int month = System.DateTime.Now.Month;
        buyButton.sprite = buttonImages[1];

        switch (month)
        {
            case 1:
            case 2:
            case 12:
                christmas.SetActiveOptimizely(true);
                xMasGiftImage.SetActive(true);
                buyButton.sprite = buttonImages[0];
                break;

            case 3:
            case 4:
            case 5:
                spring.SetActiveOptimizely(true);
                otherGiftImage.SetActive(true);
                break;
            case 6:
            case 7:
            case 8:
                summer.SetActiveOptimizely(true);
                otherGiftImage.SetActive(true);
                break;
            default:
                halloween.SetActiveOptimizely(true);
                otherGiftImage.SetActive(true);
                break;
        }
    }


}

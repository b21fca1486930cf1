/*
 * Asks the player to watch more rewarded videos: the first object set shows with the remaining
 * count while videos remain today, and the second set shows once none remain. A successful video
 * refreshes the reward context, grants one hint, closes this popup, shows the hint popup and then
 * reopens this popup. A failed video only closes it. The gauge button closes it, runs the binder
 * check and opens the reward popup if one is pending.
 */
using UGUIPopupCommons;

public class SpecialOfferWatchMorePopupHandler : UGUIPopup
{
    [UnityEngine.Header("Set1")]
    public UnityEngine.GameObject[] objSetArray1;
    public TMPro.TextMeshProUGUI lblContent1;

    [UnityEngine.Header("Set2")]
    public UnityEngine.GameObject[] objSetArray2;

    [UnityEngine.Header("")]
    public UGUIButton[] btnVideoArray;

    public static void Open()
    {
        ShowPopup("SpecialOfferWatchMorePopup");
    }

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        CloseWatchMorePopup();
    }

    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);

        Set();
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    void Set()
    {
        // Videos left = limit minus videos shown today, clamped at 0. For example, a limit of 3
        // with 1 shown gives 2, which selects set 1 with 2 in the text; 3 or more shown gives 0
        // and set 2.
        var count = RewardedInAppBinder.LIMIT_VIDEO_COUNT - DataCenter.rewardedItemBinder.InappRewardContext.todayShowVideoCount;
        Debugger.Assert(count > -1);
        count = count < 0 ? 0 : count;
        var isGaugeAvailable = count > 0;
        objSetArray1.SetActiveAll(isGaugeAvailable);
        objSetArray2.SetActiveAll(!isGaugeAvailable);

        lblContent1.text = string.Format("You need to watch\n[{0}]times more", count);

        var isPossible = CBUtility.IsPossibleToShowVideo();
        // Only the first video button is updated, and HandleClickedOKButton reads that same
        // button's markedStatus.
        btnVideoArray[0].ChangeOnlyTransitionTo(isPossible);
    }

    public void HandleClickedCloseButton()
    {
        CloseWatchMorePopup();
    }

    public void HandleClickedCancelButton()
    {
        CloseWatchMorePopup();
    }

    public void HandleClickedCheckGaugeButton()
    {
        Close(null, delegate(UGUIRoot.Parameter param)
        {
            DataCenter.rewardedItemBinder.Check();
            SpecialOfferRewardPopupHandler.OpenRewardPopup();
        });
    }

    public void HandleClickedOKButton()
    {
        // A button marked unavailable opens the Oops popup with Set as its callback instead of
        // starting a video.
        if (btnVideoArray[0].markedStatus == false)
        {
            OopsPopupHandler.Open(Set);
            return;
        }

        LockImpl();
        UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...");
        // Input stays locked and the indicator stays shown until the video result callback runs.
        CBUtility.ShowVideo("rewardedInAppItem", (bool success) =>
        {
            UGUIRoot.Instance.HideIndicatorWithMessage();
            UnlockImpl();
            if (success)
            {
                DataCenter.UpdateRewardContext();
                HandleEarnHint();

                PlaySceneHandler.UpdateItemRootIfCurrentSceneIsPlayScene();

                Close(null, delegate (UGUIRoot.Parameter param1)
                {
                    ShowPopup("HintPopup", null, delegate (UGUIRoot.Parameter param2)
                    {
                        // Reopening after the hint popup runs Set again, so the count reflects the
                        // video just watched.
                        Open();
                    });
                });
            }
            else
            {
                CloseWatchMorePopup();
            }
        }, 0);
    }

    void HandleEarnHint()
    {
        CBUtility.Gain("hint", 1, "SpecialOfferWatchMorePopup");
    }

    void CloseWatchMorePopup()
    {
        Close(null);
    }
}

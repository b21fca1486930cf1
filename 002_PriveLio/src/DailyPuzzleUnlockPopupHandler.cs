/*
 * Offers to unlock the selected daily puzzle by watching a rewarded video, and shows the star
 * count from lastSelectedCondition. OpenDailyPuzzleUnlockPopup passes an Action under "action"
 * that runs after a successful video. One hint is then granted, and once this popup closes the
 * play scene for the current daily stage loads. A failed video, the close button and escape only
 * close the popup.
 */
using TMPro;
using System;

public class DailyPuzzleUnlockPopupHandler : UGUIPopup
{
    // component
    public TextMeshProUGUI lblStarCount;
    public UGUIButton btnVideo;

    public Action enterAction;

    public static void OpenDailyPuzzleUnlockPopup(Action action)
    {
        UGUIPopup.ShowPopup("DailyPuzzleUnlockPopup", 
            new UGUIRoot.Parameter().Set("action", action)
        );
    }

    // method
    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        Close(null);
    }

    // override
    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // The action is read on every enter; DailyPuzzlePopupHandler passes one that closes the
        // list popup.
        enterAction = (Action)enterParameter["action"];

        lblStarCount.text = DataCenter.dailyPuzzle.lastSelectedCondition.unlockStarCount.ToString();
        CheckVideo();
    }

    private void CheckVideo()
    {
        bool isPossibleToShowVideo = CBUtility.IsPossibleToShowVideo();
        btnVideo.ChangeOnlyTransitionTo(isPossibleToShowVideo);
    }

    // animation
    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    // event handler
    public void HandleOnClickVideoButton()
    {
        var result = btnVideo.markedStatus;

        // Only an explicitly false markedStatus opens the Oops popup, and a null or true status
        // plays the video.
        if (!result.GetValueOrDefault() && result != null)
        {
            OopsPopupHandler.Open(CheckVideo);
        }
        else
        {
            btnVideo.ChangeOnlyTransitionTo(false);
            LockImpl("DailyPuzzleUnlockPopup");

            UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...", true);

            CBUtility.ShowVideo("dailypuzzleunlockpopup", delegate (bool success)
            {
                UnlockImpl();
                UGUIRoot.Instance.HideIndicatorWithMessage();

                if (success)
                {
                    // The stored action runs before the reward context update and the hint grant.
                    if(null != enterAction)
                        enterAction();

                    DataCenter.UpdateRewardContext();

                    HandleOnEarnHint();

                    Close(null, delegate (UGUIRoot.Parameter param)
                    {
                        // The stage name and level index come from whichever difficulty
                        // DailyPuzzlePopupHandler selected before opening this popup.
                        PlaySceneHandler.MoveToPlayScene(PlaySceneGameMode.DAILY, DataCenter.dailyPuzzle.GetStageName(), DataCenter.dailyPuzzle.currentLevelIndex);
                    }
                    );
                }
                else
                {
                    Close(null);
                }
            });
        }
    }

    private void HandleOnEarnHint()
    {
        CBUtility.Gain("hint", 1, "DailyPuzzleUnlockPopup");
    }

    public void HandleOnClickCloseButton()
    {
        Close(null);
    }
}

/*
 * Asks whether to watch a rewarded video to play a daily puzzle again, and closes with a bool
 * parameter that tells the opener whether to go ahead. The result is true only after a successful
 * video, which also grants one hint, while cancel, close, escape and a failed video all close with
 * false. DailyPuzzlePopupHandler reads this result as parameter["bool"].
 */
using UnityEngine;

public class DailyPuzzlePlayMorePopupHandler : UGUIPopup
{
    // make
    string __packageName;
    int __levelIndex;
    Data.Level __levelToLoad;

    // component
    public UGUIButton btnOK;

    public static void OpenDailyPuzzlePlayMorePopup(UGUIRoot.UGUIParamDelegate onClose = null)
    {
        UGUIPopup.ShowPopup("DailyPuzzlePlayMorePopup", null, onClose);
    }

    private UGUIRoot.Parameter CreateParam(bool confirm)
    {
        return UGUIRoot.Parameter.CreateBoolParam(confirm);
    }

    // method
    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        Close(CreateParam(false));
    }

    // override
    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // The OK button's look is refreshed on every enter, because video availability can change
        // between showings.
        CheckVideo();
    }

    private void CheckVideo()
    {
        bool isPossibleToShowVideo = CBUtility.IsPossibleToShowVideo();
        btnOK.ChangeOnlyTransitionTo(isPossibleToShowVideo);
    }

    // animation
    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    // event handler
    public void HandleOnClickOKButton()
    {
        var result = btnOK.markedStatus;

        // Only an explicitly false markedStatus opens the Oops popup, which re-runs CheckVideo; a
        // null or true status goes on to the video.
        if (!result.GetValueOrDefault() && result != null)
        {
            OopsPopupHandler.Open(CheckVideo);
        }
        else
        {
            // The button is switched off and the popup is locked while the video plays, so the
            // request cannot run twice.
            btnOK.ChangeOnlyTransitionTo(false);
            LockImpl("DailyPuzzlePlayMorePopup");

            UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...", true);

            CBUtility.ShowVideo("dailypuzzleunlockpopup", delegate (bool success)
            {
                UnlockImpl();
                UGUIRoot.Instance.HideIndicatorWithMessage();

                if (success)
                {
                    DataCenter.UpdateRewardContext();

                    HandleOnEarnHint();
                    // The popup closes with true only here, after the hint has been granted.
                    Close(CreateParam(true), delegate (UGUIRoot.Parameter param) { });
                }
                else
                {
                    Close(CreateParam(false));
                }
            });
        }
    }

    private void HandleOnEarnHint()
    {
        CBUtility.Gain("hint", 1, "DailyPuzzlePlayMorePopup");
    }

    public void HandleOnClickCancelButton()
    {
        Close(CreateParam(false));
    }

    public void HandleOnClickCloseButton()
    {
        Close(CreateParam(false));
    }
}

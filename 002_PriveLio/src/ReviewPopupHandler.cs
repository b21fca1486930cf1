/*
 * Shows a review prompt and records that the player acted on it through the "key.review.completed"
 * PlayerPrefs key. IsAvailable is true only until that key exists. The feedback and rate buttons
 * both write the key before closing, while the close button and escape close without writing it,
 * so the prompt can be offered again.
 */
using UnityEngine;
using SeltaVex;
using PriveLio.Store;

public class ReviewPopupHandler : UGUIPopup
{
    #region Static properties

    public static bool IsAvailable
    {
        get
        {
            return PlayerPrefsHelper.HasKey("key.review.completed") == false;
        }
    }

    #endregion

    #region Implemented from UGUIPopup

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        Close(null, null);
    }

    public override void OnLeaveView()
    {

    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {

    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    #endregion

    #region Inspector Events

    public void HandleOnClickFeedbackButton()
    {
        LogManager.Log("HandleClickedSupportButton");
        SeltaVex.Share.SendFeedback();
        PlayerPrefsHelper.intValue["key.review.completed"] = 1;
        Close(null, null);
    }

    public void HandleOnClickRateButton()
    {
        LogManager.Log("HandleClickedReviewButton", "reviewpopup");
        PriveLio.Diagnostics.Debugger.Log("clicked review from reviewpopup");
        // The completed flag is written right after this call, with no check on whether the store
        // opened.
        UncleBill.OpenStore(null, true);
        PlayerPrefsHelper.intValue["key.review.completed"] = 1;
        Close(null, null);
    }

    public void HandleOnClickCloseButton()
    {
        Close(null, null);
    }

    #endregion
}

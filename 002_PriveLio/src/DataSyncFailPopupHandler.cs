/*
 * Shows the popup reached after a failed data-sync login and lets the player retry it. Retry first
 * checks Director.IsAvailableFirebase. When that is false, or when the retried LoginFaceBook call
 * reports failure, the first animation target shakes and the popup stays open. On success the
 * popup closes, and its close callback logs and opens DataSyncSuccessPopupHandler.
 */
using UnityEngine;
using SeltaVex;

public class DataSyncFailPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open()
    {
        UGUIPopup.ShowPopup("DataSyncFailPopup"
            , null
            , null);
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

    public void HandleOnClickCloseButton()
    {
        Close(null, null);
    }
    
    public void ShakeTest()
    {
        var animComp = GetComponent<UGUIPopupAnimation>();
        animComp.rtfmTargetList[0].gameObject.Shake(1f, new Vector2(10f, 10f));
    }

    public void HandleOnClickRetryButton()
    {
        // Failing early with only a shake keeps the popup open, with no lock or indicator left to
        // undo.
        if(Director.IsAvailableFirebase == false)
        {
            var animComp = GetComponent<UGUIPopupAnimation>();
            animComp.rtfmTargetList[0].gameObject.ShakeRot(1f, 180);
            return;
        }

        // The lock and the indicator are both undone at the top of the login callback, before
        // either branch runs, so a failed attempt leaves the popup usable for another retry.
        this.LockImpl(string.Empty);

        SingletonMonoBehaviour<UGUIRoot>
            .Instance.ShowIndicatorWithMessage("Loading...", false);

        DataCenter
            .facebookAuthWithFirebase
            .LoginFaceBook((success) =>
        {
            this.UnlockImpl();

            SingletonMonoBehaviour<UGUIRoot>
                .Instance.HideIndicatorWithMessage();

            if (success)
            {
                // The success popup opens only from the close callback, after this popup has
                // finished closing.
                Close(null, delegate(UGUIRoot.Parameter param)
                {
                    LogManager.Log("Button.datasync", "loginfacebook_success");
                    DataSyncSuccessPopupHandler.Open();
                });
            }
            else
            {
                LogManager.Log("Button.datasync", "loginfacebook_fail");

                var animComp = GetComponent<UGUIPopupAnimation>();
                animComp.rtfmTargetList[0].gameObject.ShakeRot(1f, 180);
            }
        });
    }

    #endregion
}

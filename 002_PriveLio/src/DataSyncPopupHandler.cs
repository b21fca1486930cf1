/*
 * Shows the entry popup for data sync and runs the LoginFaceBook attempt when its login button is
 * pressed. Whatever the outcome, this popup closes first, and its close callback then opens either
 * the success popup or the fail popup. When Firebase is unavailable, no login is tried and the
 * popup goes straight to the fail popup. Open hands ShowPopup a wrapper that skips a null
 * callback.
 */
using UnityEngine;
using SeltaVex;
using System;

public class DataSyncPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open(Action callback)
    {
        UGUIPopup.ShowPopup("DataSyncPopup"
            , null
            , (UGUIRoot.Parameter paramter) =>
            {
                if(callback != null)
                {
                    callback();
                }
            });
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

    public void HandleOnClickLoginButton()
    {
        LogManager.Log("DataSync", "try");

        if (Director.IsAvailableFirebase == false)
        {
            // No login is attempted here, and HandleOnLoginFailed still runs, so the player lands
            // on the fail popup, where retry is offered.
            this.Close(null, (UGUIRoot.Parameter param) =>
            {
                this.HandleOnLoginFailed();
            });

            return;
        }

        // Skip ad once
        PriveLio.Context.AdManager.SkipInterstitialOnce();

        // Unlike the fail popup's retry, this path never calls UnlockImpl, and the popup is closed
        // on every login result instead.
        LockImpl(string.Empty);

        SingletonMonoBehaviour<UGUIRoot>
            .Instance.ShowIndicatorWithMessage("Loading...", true);

        DataCenter
            .facebookAuthWithFirebase
            .LoginFaceBook((success) => 
        {
            Log("Facebook Login Result : " + success);
            // The result is acted on only inside the close callback, so the success or fail popup
            // opens after this one has closed.
            Close(null, (UGUIRoot.Parameter paramter) => 
            {
                if (success)
                {
                    this.HandleOnLoginSuccess();
                }
                else
                {
                    this.HandleOnLoginFailed();
                }
            });

            SingletonMonoBehaviour<UGUIRoot>
                .Instance.HideIndicatorWithMessage();
        });
    }

    private void HandleOnLoginSuccess()
    {
        LogManager.Log("DataSync", "success");
        DataSyncSuccessPopupHandler.Open();
    }

    private void HandleOnLoginFailed()
    {
        LogManager.Log("DataSync", "fail");

        DataSyncFailPopupHandler.Open();
    }

    #endregion

    #region Private methods

    private void Log(string log)
    {
    }

    #endregion

}

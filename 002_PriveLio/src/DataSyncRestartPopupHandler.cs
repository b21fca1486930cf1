/*
 * Offers to quit the application. OK locks the popup and calls
 * PriveLio.NativeInterface.ApplicationQuit, while Cancel and escape only close it. Open passes no
 * callback, so nothing is notified when the popup is dismissed.
 */
using UnityEngine;
using SeltaVex;

public class DataSyncRestartPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open()
    {
        UGUIPopup.ShowPopup("DataSyncRestartPopup", null, null);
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

    public void HandleOnClickOK()
    {
        // Locking first keeps further input out while the quit request is handled.
        LockImpl(string.Empty);

        PriveLio.NativeInterface.ApplicationQuit();
    }

    public void HandleOnClickCancel()
    {
        Close(null, null);
    }

    #endregion
}

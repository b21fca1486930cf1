/*
 * Shows a plain confirmation popup after a successful data-sync login, opened from
 * DataSyncPopupHandler and DataSyncFailPopupHandler. Its close button, its OK button and escape
 * each close it with no parameter. Open passes no close callback, so dismissing it has no further
 * effect.
 */
using UnityEngine;
using SeltaVex;

public class DataSyncSuccessPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open()
    {
        UGUIPopup.ShowPopup("DataSyncSuccessPopup"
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

    public void HandleOnClickOKButton()
    {
        Close(null, null);
    }

    #endregion
}

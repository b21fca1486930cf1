/*
 * Shows a confirmation popup and reports the player's answer as a bool. The disconnect button
 * closes it with true, and the close button and escape close it with false. Open forwards that
 * value from the close parameter to the caller's callback, skipping a null callback.
 */
using UnityEngine;
using System;
using SeltaVex;

/// <summary>
/// Data sync disconnect popup handler
/// </summary>
public class DataSyncDisconnectPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open(Action<bool> callback)
    {
        UGUIPopup.ShowPopup("DataSyncDisconnectPopup", null, (UGUIRoot.Parameter param) =>
        {
            if (callback != null)
            {
                // Every close path in this class passes a CreateBoolParam value, which this lookup
                // reads back and unboxes.
                callback((bool)param["bool"]);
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
        Close(UGUIRoot.Parameter.CreateBoolParam(false), null);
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
        Close(UGUIRoot.Parameter.CreateBoolParam(false), null);
    }

    public void HandleOnClickDisconnectButton()
    {
        Close(UGUIRoot.Parameter.CreateBoolParam(true), null);
    }

    #endregion
}

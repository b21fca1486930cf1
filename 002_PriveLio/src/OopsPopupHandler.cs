/*
 * Shows a simple error popup that closes from its close button or from escape. Open passes a close
 * callback to ShowPopup only when one is given, so callers can continue their flow after the
 * player dismisses the popup.
 */
using UnityEngine;

public class OopsPopupHandler : UGUIPopup
{
    #region Static methods

    public static void Open(System.Action callback = null)
    {
        // The null check keeps the wrapper lambda from calling a null delegate; without a
        // callback, ShowPopup gets null instead.
        if (callback != null)
        {
            UGUIPopup
                .ShowPopup("OopsPopup"
                    , null
                    , (UGUIRoot.Parameter param) =>
                    {
                        callback();
                    });
        }
        else
        {
            UGUIPopup
                .ShowPopup("OopsPopup"
                    , null
                    , null);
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

    #region Touch Events

    public void HandleClickedCloseButton()
    {
        Close(null, null);
    }

    #endregion
}

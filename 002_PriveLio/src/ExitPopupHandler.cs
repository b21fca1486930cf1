/*
 * Shows an exit confirmation whose Exit button acts according to the zone string passed to
 * ShowExitPopup. The zone, the package name and the optional onClose action travel through the
 * popup parameter and are stored in OnEnterView. A missing onClose is replaced there with an empty
 * action, so later calls need no null check. Stay and escape only close the popup, without calling
 * onClose.
 */
using UnityEngine;
using SeltaVex;
using System;

public class ExitPopupHandler : UGUIPopup
{
    #region Private variables
    private string __zone;
    private string __packageName;
    private System.Action __onClose;

    #endregion

    #region Static methods

    public static void ShowExitPopup(string zone, string packageName, System.Action onClose = null)
    {
        Debugger.Log("ExitPopup open", "[DEBUG]", true);

        UGUIPopup.ShowPopup("ExitPopup"
            , new UGUIRoot.Parameter().Set("zone", zone).Set("packageName", packageName).Set("onClose", onClose)
            , null);
    }

    #endregion

    #region Implemented from UGUIPopup

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        HandleOnClickStay();
    }

    public override void OnLeaveView()
    {

    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        __zone = enterParameter["zone"].ToString();
        __packageName = enterParameter["packageName"].ToString();

        if (enterParameter["onClose"] != null)
        {
            __onClose = (Action)enterParameter["onClose"];
        }
        else
        {
            __onClose = () =>
            {
            };
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    #endregion

    #region Inspector Events

    public void HandleOnClickExit()
    {
        // Each zone except MainScene closes first, does its work in the close callback and then
        // runs __onClose. MainScene locks the popup and quits without closing. An unlisted zone
        // does nothing and leaves the popup open.
        switch (__zone)
        {
            case "Event":
                Close(null, (UGUIRoot.Parameter param) => 
                {
                    __onClose();
                });

                break;
            case "Daily":
                Close(null, (UGUIRoot.Parameter param) =>
                {
                    MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
                    __onClose();
                });
                break;

            case "PlayScene":
                Close(null, (UGUIRoot.Parameter param) =>
                {
                    // __packageName is the value ShowExitPopup was given, used only in this
                    // PlayScene branch.
                    LevelSceneHandler.MoveToLevelScene(__packageName);
                    __onClose();
                });
                break;

            case "MainScene":
                
                LockImpl(string.Empty);

                PriveLio.NativeInterface.ApplicationQuit();
                break;

            case "BasicTutorialScene":
                Close(null, (UGUIRoot.Parameter param) =>
                {
                    __onClose();
                });
                break;
        }
    }

    public void HandleOnClickStay()
    {
        Close(null, null);
    }

    #endregion
}

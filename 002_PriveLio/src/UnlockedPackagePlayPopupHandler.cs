/*
 * Tells the player about a package they have just become able to play. IsExistNewPackage scans
 * packages in array order and picks the first one that meets every condition below. It marks that
 * package in PlayerPrefsHelper so each package is announced only once.
 * ShowUnlockedPackagePlayPopup opens the popup and passes the close result to the callback: true
 * for moving to the next package, false for the package scene or escape.
 */
using System;
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockedPackagePlayPopupHandler : UGUIPopup
{
    #region public fields
    public TextMeshProUGUI lblStarCount;
    public TextMeshProUGUI lblPackageName;
    #endregion

    #region private fields
    private Data.Package __package;
    #endregion

    /// <summary>
    /// Checking also marks the package: the first match is recorded and the scan stops, so at most
    /// one package is marked per call. For example, with 12 total stars, a package that needs 15 is
    /// skipped.
    /// </summary>
    public static bool IsExistNewPackage(out Data.Package resultPackage)
    {
        resultPackage = null;
        int totalStarCount = DataCenter.star.GetTotalStarCount();

        for(int index = 0; index < DataContainer<Data.Root>.Data.packageArray.Length; index++)
        {
            Data.Package p = DataContainer<Data.Root>.Data.packageArray[index];

            // 패키지 씬에서 나오지 않는 패키지에 대한 검사
            if (p.listedOnPackageScene == false)
                continue;

            // 잠겨 있는 패키지에 대한 검사
            if (p.record.isLocked == true)
                continue;

            // 클리어 한 패키지에 대한 검사
            if (p.record.isCleared == true)
                continue;

            // 열려있는 레벨 패키지에 대한 검사
            if (p.levelArray[0].record.isLocked == true)
                continue;

            // 1이라도 클리어된 패키지에 대한 검사
            if (p.levelArray[0].record.isCleared == true)
                continue;

            // 열쇠로 열 수 있는 패키지에 대한 검사
            if (totalStarCount < p.unlockCondition.starCount)
                continue;

            // 이미 확인한 패키지에 대한 검사
            string unlockedPackageKey = string.Format("key.unlockedpackage.name.{0}", p.packageName);
            if(PlayerPrefsHelper.HasKey(unlockedPackageKey) == true)
            {
                continue;
            }

            // 최종적으로 마킹 진행.
            PlayerPrefsHelper.intValue[unlockedPackageKey] = 1;
            resultPackage = p;

            return true;
        }

        return false;
    }

    public static void ShowUnlockedPackagePlayPopup(Data.Package package, Action<bool> callback)
    {
        UGUIPopup.ShowPopup("UnlockedPackagePlayPopup", new UGUIRoot.Parameter()
            .Set("package", package), param =>
        {
            bool result = (bool)param["bool"];
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    public override void DoDataExchange()
    {
        // do nothing;
    }

    // @override from UGUIPopup
    public override void OnEscape()
    {
        this.Close(UGUIRoot.Parameter.CreateBoolParam(false));
    }

    // @override from UGUIPopup
    public override void OnLeaveView()
    {

    }

    // @override from UGUIPopup
    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        this.__package = (Data.Package)enterParameter["package"];
        this.lblStarCount.text = __package.unlockCondition.starCount.ToString();
        // The page index selects the page name, followed by a space and the package name.
        this.lblPackageName.text = PackageSceneHandler.packagePageNameArray[__package.page] + " " + __package.packageName;
    }

    // @override from UGUIPopup
    public override void OnShowAnim()
    {

    }

    // @override from UGUIPopup
    public override void OnHideAnim()
    {

    }


    public void HandleOnClickMoveNextPackageButton()
    {
        // true tells the opener's callback to move on to the next package.
        this.Close(UGUIRoot.Parameter.CreateBoolParam(true));
    }

    public void HandleOnClickMovePackageSceneButton()
    {
        // false is the same result that escape gives.
        this.Close(UGUIRoot.Parameter.CreateBoolParam(false));
    }
}

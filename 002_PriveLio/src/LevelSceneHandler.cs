/*
 * Level selection for one package, entered with a "package" parameter naming it. On entry it sizes
 * the paged scroll to the package's level count, forces a layout pass and, once, derives the
 * scroll's move threshold from widget spacing. Page changes update the page-dot toggles and
 * arrows, and pages get their levels through GetLevelPage. Clicking a level opens the play scene
 * for that package and level index unless the widget is locked outside the editor and cheats.
 */
using PriveLio;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 레벨을 선택할 수 있는 씬
/// </summary>
public class LevelSceneHandler : UGUIScene
{
    #region Field

    private string __currentPackageName;

    public LevelPageHandler pageSource;

    public SnapScrollRect scrollRoot;

    public TextMeshProUGUI lblTitle;

    public ToggleGroup toggleGroup;
    public Toggle original;

    // 현재 플레이어가 가진 총 별 갯수
    public TextMeshProUGUI lblStarCount;

    public GameObject objLeftArrow;
    public GameObject objRightArrow;
    #endregion

    #region Property

    private Data.Package CurrentPackage
    {
        // Looked up by name on each access, so it reflects whatever DataContainer currently holds.
        get { return DataContainer<Data.Root>.Data.FindPackage(__currentPackageName); }
    }

    public List<Toggle> toggleList = new List<Toggle>();

    #endregion

    #region Method

    public static void MoveToLevelScene(string packageName)
    {
        UGUIScene.ChangeTo("LevelScene",
                                  new UGUIRoot.Parameter().Set("package", packageName));
    }

    private bool __wasSetCriticalPoint;
    private void SetScrollMovingCriticalPoint()
    {
        if (__wasSetCriticalPoint)
        {
            return;
        }

        __wasSetCriticalPoint = true;

        // Inactive children are included in the search, but only the first active page is
        // measured; that page needs at least two widget children.
        var pageArray = GetComponentsInChildren<LevelPageHandler>(true);

        var levelPage = Array.Find(pageArray,
            (page) => { return page.gameObject.activeSelf == true; });
        
        var tfmFirstLevelWidget = levelPage.tfmLevelWidgetParent.GetChild(0);
        var tfmSecondLevelWidget = levelPage.tfmLevelWidgetParent.GetChild(1);

        scrollRoot.moveCriticalPointSize = Vector3.Distance(tfmFirstLevelWidget.position,
                                                          tfmSecondLevelWidget.position) * 100.0f; // 2불로 하면 해상도가 달라졌을때 숫자가 동일해야하는데 컨버팅하기 귀찮아서 이렇게
    }

    public void HandleOnClickLevelButton(ParameterizedButton button)
    {
        // The button carries the level index as its first parameter and the lock marker as its
        // second.
        bool isLevelWidgetLocked = button.parameterNameList[1].Equals("levelWidgetIsLocked");

        if (!DefineHelper.IsEditor && 
            !PriveLio.Profile.IsEnableCheat && isLevelWidgetLocked)
        {
            return;
        }

        var levelIndex = int.Parse(button.parameterNameList[0]);
        
        PlaySceneHandler.MoveToPlayScene(PlaySceneGameMode.PACKAGE, __currentPackageName, levelIndex);
    }
    #endregion

    #region Method
    public override void DoDataExchange()
    {
        lblStarCount.text = DataCenter.star.GetTotalStarCount().ToString();
    }

    public override void OnEscape()
    {
        if (UGUIPopup.IsOpen())
        {
            return;
        }
        
        PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
    }

    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        __currentPackageName = (string)enterParameter["package"];

        lblTitle.text = __currentPackageName;

        UpdateScroll();

        Canvas.ForceUpdateCanvases();

        // Runs after the forced canvas update so the widget positions it measures come from the
        // finished layout.
        SetScrollMovingCriticalPoint();

        DoDataExchange();
    }


    private void UpdateScroll()
    {
        // Ceiling division by page size: 45 levels give 44 / 20 + 1 = 3 pages, 40 give 2, and an
        // empty package still gives 1 page.
        int pageCount = (CurrentPackage.levelArray.Length - 1) / LevelPageHandler.CONTENT_COUNT + 1;
        scrollRoot.infiniteScroll.limited.max = pageCount;

        // The first entry builds the widget pool and registers the page callback; later entries
        // only refresh, so the callback is never registered twice.
        if (scrollRoot.infiniteScroll.started == false)
        {
            scrollRoot.infiniteScroll.started = true;
            LoadLevelWidgetEffect();

            pageSource.Initialize();
            scrollRoot.infiniteScroll.Set();

            scrollRoot.infiniteScroll.RegisterPageCallback(HandleOnPageChanged);
        }
        else
        {
            scrollRoot.infiniteScroll.Refresh();
        }
        
        // Page dots and arrows are set for page 0 directly, as refreshing does not itself report a
        // page.
        HandleOnPageChanged(0, pageCount);
    }

    private void LoadLevelWidgetEffect()
    {
        var parent = pageSource.levelWidgetSource.objArtLevelOutline.transform;

        var linker = SingletonMonoBehaviour<UGUIResourceLinker>.Instance;
        linker.GetLevelWidgetEffect(parent);
    }

    private void HandleOnPageChanged(int page, int total)
    {
        SelectPageDot(page, total);
        ShowArrow(page, total);
    }

    public void SelectPageDot(int page, int total)
    {
        // The toggle pool grows or shrinks to exactly total entries, destroying surplus ones from
        // the end; page must then be below total.
        while (toggleList.Count < total)
        {
            var toggle = Instantiate(original, toggleGroup.transform);

            CBUtility.SetActiveOptimizely(toggle.gameObject, true);
            toggleList.Add(toggle);
        }

        while (toggleList.Count > total)
        {
            var childCount = toggleGroup.transform.childCount;
            var toggle = toggleGroup.transform.GetChild(childCount - 1).GetComponent<Toggle>();

            toggleList.RemoveAt(toggleList.Count - 1);
            DestroyImmediate(toggle.gameObject);
        }

        toggleGroup.SetAllTogglesOff();
        toggleList[page].isOn = true;
    }

    private void ShowArrow(int page, int total)
    {
        CBUtility.SetActiveOptimizely(objLeftArrow, page > 0);
        // With 3 pages, page 0 shows only the right arrow and page 2 only the left.
        CBUtility.SetActiveOptimizely(objRightArrow, page < total - 1);
    }

    public int GetPackageCount()
    {
        return CurrentPackage.levelArray.Length;
    }

    public List<Data.Level> GetLevelPage(int page)
    {
        var levelList = CurrentPackage.levelArray.ToList();

        // count of ramining levelGrid 
        int remainingCount = levelList.Count - page * LevelPageHandler.CONTENT_COUNT;
        int contentCount = Mathf.Min(LevelPageHandler.CONTENT_COUNT, remainingCount);

        return levelList.GetRange(
            page * LevelPageHandler.CONTENT_COUNT, 
            contentCount);
    }

    public void HandleOnClickBackButton()
    {
        PackageSceneHandler.MoveToPackageScene(PackageSceneHandler.LastSelectedPage);
    }
    #endregion
}

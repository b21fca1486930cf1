/*
 * Drives the level-edit scene by pairing an EditCtrl with a minimap controller and keeping both in
 * step. Loading a level locks touch, loads both controllers, rebuilds the color dropdown, forces a
 * canvas layout pass, then caches dot screen positions and recomputes the shared PUZZLE_METER
 * before unlocking. The dropdown choice is mapped to a color index and pushed to the controller
 * and cursor. Step callbacks from EditCtrl add the drag distance and area to EditInfo totals and
 * push them onto stacks, so an undo can subtract exactly what the matching step added.
 */
using System;
using System.Collections.Generic;
using PriveLio;
using PriveLio.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 에디트 씬을 담당합니다
/// </summary>
public class EditSceneHandler : UGUIScene
{
    #region Field
    private bool __isInitScene;
    public EditCtrl editCtrl;
    public MiniCtrl minimapCtrl;

    // temporary
    private Coroutine coLoadLevel;
    #endregion

    #region Method
    public override void DoDataExchange()
    {

    }

    public override void OnEscape()
    {
        Debugger.Log("OnEscape:EditScene", "[DEBUG]");
    }

    private void Initialize()
    {
        // Setup runs once per handler instance, so re-entering the view does not re-initialize the
        // controllers or replace callbacks.
        if (__isInitScene)
        {
            return;
        }

        __isInitScene = true;

        editCtrl.Initialize(sceneMainCamera);
        // Both callbacks are reset before setup; only handleOnStep is reassigned below, so
        // handleOnClear stays null for the edit scene.
        editCtrl.handleOnClear = null;
        editCtrl.handleOnStep = null;

        editCtrl.cursor.Initialize(sceneMainCamera, sceneMainCanvas, editCtrl);
        editCtrl.currentColorIndex = 0;
        editCtrl.cursor.colorIndex = 0;
        editCtrl.cursor.UpdateLineColor();


        editCtrl.handleOnStep = HandleOnStep;


        minimapCtrl.Initialize(sceneMainCamera);
        minimapCtrl.currentColorIndex = 0;
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        Initialize();
        PrepareColor();
        this.ShowUndoButton(false);

       CBUtility.SetActiveOptimizely(dropdown.gameObject, false);
    }

    /// <summary>
    /// 레벨을 로드시킨다
    /// </summary>
    public void LoadLevel(Data.Level level)
    {
        // 터치를 잠금시킨다
        LockImpl();

        Debugger.Log("level is loaded : " + level.key + "(" + level.levelIndex + ")", "[DEBUG]");

        if (coLoadLevel != null)
        {
            StopCoroutine(coLoadLevel);
        }

        // The edit controller is loaded before ConfigureColor, which reads
        // editCtrl.board.allLineList to build the color options.
        editCtrl.LoadLevel(level);
        minimapCtrl.LoadLevel(level);

        ConfigureColor();

        // The layout pass comes before PostProcessOfLoadLevel so that the cached dot screen
        // positions reflect the final canvas layout.
        Canvas.ForceUpdateCanvases();

        PostProcessOfLoadLevel();

        ShowUndoButton(false);
    }

    public GameObject objUndoButton;

    /// <summary>
    /// 동적색상 변경 여부
    /// </summary>
    public void ConfigureColor()
    {
        var isTwoColor = false;
        realDropdownIndex.Clear();
        var colorList = new List<int>();
        for (int i = 0; i < editCtrl.board.allLineList.Count; i++)
        {
            colorList.AddIfNotContains(editCtrl.board.allLineList[i].color);
        }

        // While editing, the dropdown is always shown; otherwise it appears only when the level's
        // lines use more than one color.
        isTwoColor = editCtrl.editInfo.IsEditing || colorList.Count > 1;

        CBUtility.SetActiveOptimizely(dropdown.gameObject, isTwoColor);

        if (!isTwoColor)
        {
            HandleOnChangedColorInTwoColorMode(1);
            return;
        }

        var optionDataList = new List<Dropdown.OptionData>();

        dropdown.ClearOptions();

        // Only reachable while editing, since an empty color list fails the multi-color test; all
        // five colors are offered, and realDropdownIndex stays empty because
        // HandleOnValueChangedItem maps by value + 1 in the drawing phase.
        if (colorList.Count < 1)
        {
            for (int i = 1; i <= 5; i++)
            {
                var colorName = Constants.LineColor.COLOR_NAME_ARRAY[i];
                optionDataList.Add(new Dropdown.OptionData(colorName,
                                                           SingletonMonoBehaviour<UGUIResourceLinker>.Instance.sprLineArray[i]));
            }

            dropdown.AddOptions(optionDataList);

            // lockDropdown makes HandleOnValueChangedItem ignore the change event raised by
            // setting the value in code.
            lockDropdown = true;
            dropdown.value = 0;
            lockDropdown = false;

            HandleOnChangedColorInTwoColorMode(1);
            return;
        }

        // Options follow the order in which colors first appear among the lines; for lines colored
        // 3, 1, 3 the options are 3 then 1, and realDropdownIndex becomes [3, 1].
        for (int i = 0; i < colorList.Count; i++)
        {
            var colorName = Constants.LineColor.COLOR_NAME_ARRAY[colorList[i]];
            optionDataList.Add(new Dropdown.OptionData(colorName,
                                                       SingletonMonoBehaviour<UGUIResourceLinker>.Instance.sprLineArray[colorList[i]]));

            realDropdownIndex.Add(colorList[i]);
        }

        dropdown.AddOptions(optionDataList);

        lockDropdown = true;
        dropdown.value = 0;
        lockDropdown = false;

        HandleOnChangedColorInTwoColorMode(colorList[0]);
    }

    public bool IsTwoColor()
    {
        return false;
    }


    /// <summary>
    /// Ctrl의 LoadLevel함수 처리후 처리해주는 함수
    /// </summary>
    private void PostProcessOfLoadLevel()
    {
        editCtrl.PostProcessOfLoadLevel();

        minimapCtrl.PostProcessOfLoadLevel();

        // Screen positions must be cached before ReCalculatePuzzleMeter, which reads the cached
        // positions.
        editCtrl.CachingDotScreenPos();
        minimapCtrl.CachingDotScreenPos();


        ReCalculatePuzzleMeter();

        PrepareColor();

        // 리소스 로드가 완료되면 터치를 다시 허용해준다
        UnlockImpl();
    }

    public void PrepareColor()
    {
    }


    private void ReCalculatePuzzleMeter()
    {
        // PUZZLE_METER becomes the on-screen distance between two neighbouring dots in the first
        // row; EditCtrl multiplies it by CURSOR_TARGET_LIMIT as the search radius for picking a
        // dot. The board needs at least two columns.
        Vector3 firstScreenPos = editCtrl.board.dotArray[0, 0].dotObject.cachedScreenSpacePos;
        Vector3 secondScreenPos = editCtrl.board.dotArray[0, 1].dotObject.cachedScreenSpacePos;

        Constants.PlayScene.PUZZLE_METER = Vector2.Distance(firstScreenPos, secondScreenPos);
    }

    public void LeaveLevel()
    {
        editCtrl.ProcessLeaveOrClear();
        minimapCtrl.ProcessLeaveOrClear();

        ShowUndoButton(false);

        CBUtility.SetActiveOptimizely(dropdown.gameObject, false);
    }

    public override void OnLeaveView()
    {
        LineObject.ClearAll();
        DotObject.ClearAll(false);
        LineShineEffect.ClearAll();
    }


    /// <summary>
    /// undo버튼 표시 처리
    /// </summary>
    public void ShowUndoButton(bool show)
    {
        CBUtility.SetActiveOptimizely(objUndoButton, show);
    }

    private void HandleOnStep(PuzzleCtrl.ActionType actionType)
    {
        if (actionType == PuzzleCtrl.ActionType.UNDO)
        {
            // Undo pops the values the matching step pushed, so the running totals return to their
            // earlier state; Pop on an empty stack throws, so an undo needs an earlier recorded
            // step.
            editCtrl.editInfo.sumOfDistance -= editCtrl.editInfo.distanceStack.Pop();
            editCtrl.editInfo.sumOfArea -= editCtrl.editInfo.areaStack.Pop();
        }
        else
        {
            // Distance and area come from the line where the drag started and the dot the cursor
            // is focused on; each is pushed so a later undo can reverse it.
            var dragDistance = PuzzleCtrl.CalcMoveDistance(editCtrl.cursor.dragStartedLine, editCtrl.cursor.focusedDot);
            var dragArea = PuzzleCtrl.CalcMoveArea(editCtrl.cursor.dragStartedLine, editCtrl.cursor.focusedDot);

            editCtrl.editInfo.sumOfDistance += dragDistance;
            editCtrl.editInfo.sumOfArea += dragArea;
            editCtrl.editInfo.distanceStack.Push(dragDistance);
            editCtrl.editInfo.areaStack.Push(dragArea);
        }
    }

    public void HandleOnClickUndoButton()
    {
        editCtrl.ClearCursor();
        editCtrl.Undo();
    }

    public Dropdown dropdown;


    [NonSerialized]
    public List<int> realDropdownIndex = new List<int>();

    private bool lockDropdown;

    public void HandleOnValueChangedItem(Dropdown item)
    {
        if (lockDropdown)
        {
            return;
        }

        // The tens digit of sequence selects the phase: below 2 (point drawing) the dropdown value
        // maps to color value + 1, so value 0 gives color 1; otherwise it indexes
        // realDropdownIndex, so with [3, 1] value 1 gives color 1.
        var index = editCtrl.editInfo.sequence / 10 < 2 ? item.value + 1 : realDropdownIndex[item.value];


        HandleOnChangedColorInTwoColorMode(index);
    }

    /// <summary>
    /// 2색 그림 레벨일 때 지금 그릴 색상을 선택하는 콜백
    /// </summary>
    public void HandleOnChangedColorInTwoColorMode(int colorIndex)
    {
        editCtrl.currentColorIndex = colorIndex;
        editCtrl.cursor.colorIndex = colorIndex;

        editCtrl.cursor.UpdateLineColor();
        editCtrl.UpdateTransparentLine();
    }
    #endregion
}

/*
 * Runs a dot-and-line puzzle board in Unity UI. A level goes into Board and Solution, and dot and
 * line UI objects are built and sized to the grid. Pointer input then becomes board steps: pointer
 * down picks the nearest line, or starts a timed undo when pressed near the last released dot.
 * Drag moves the cursor to the nearest dot, and pointer up asks Board.Step to apply the move,
 * records undo data, rebuilds the changed line objects, refreshes dot visibility and checks the
 * answer. commandStack and behaviourList grow and shrink together, one entry per step. Initialize,
 * then LoadLevel, then PostProcessOfLoadLevel must run in that order, since line placement reads
 * the dot objects' transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SNS;
using UnityEngine;
using PriveLio.Diagnostics;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using Data;
using Puzzle;
using SafeCollection;

public class PuzzleCtrl : MonoBehaviour
{
    /// <summary>
    /// In single-colour levels, new line objects are drawn in this colour. In two-colour levels it
    /// is the colour whose lines can be picked and stay fully opaque.
    /// </summary>
    [NonSerialized]
    public int currentColorIndex;
    /// <summary>
    /// The grid, dot and line containers below are filled by CreateDotObject and CreateLineObject,
    /// and rtfmBoardBack is resized by SetBoardUI.
    /// </summary>
    public UnityEngine.UI.GridLayoutGroup grid;
    public RectTransform rtfmGrid;
    public UnityEngine.UI.GridLayoutGroup fixedDotGrid;
    public RectTransform rtfmFixedDotGrid;
    public RectTransform rtfmLineParent;
    [NonSerialized]
    public Camera sceneCamera;
    public Cursor cursor;
    public RectTransform rtfmBoardBack;
    public UGUIButton[] btnSelectColorArray;
    /// <summary>
    /// handleOnClear fires from ProcessCheckingAnswer when the board matches the solution.
    /// handleOnStep fires with NORMAL after a successful drag step and with UNDO after Undo.
    /// </summary>
    public EventCallbackManager.VoidDelegate handleOnClear;
    public EventCallbackManager.GenericDelegate<ActionType> handleOnStep;

    /// <summary>
    /// Set true only when OnPointerDown picks a line. OnDrag ignores input while it is false, and
    /// ClearCursor resets it.
    /// </summary>
    [NonSerialized]
    public bool isDraggingLine = false;
    /// <summary>
    /// True while the pointer is held on the last released dot for the press-to-undo gesture. It
    /// blocks cursor updates in OnDrag until pointer up clears it.
    /// </summary>
    [NonSerialized]
    public bool isPressingDot = false;

    public Board board = new Board();
    public Solution solution = new Solution();

    /// <summary>
    /// Each successful step pushes one CommandData holding the lines it created and removed.
    /// behaviourList gets a matching entry at the same time, so its last element always pairs with
    /// the stack top, and undo pops both together.
    /// </summary>
    public Stack<CommandData> commandStack = new Stack<CommandData>();
    public List<BehaviourData> behaviourList = new List<BehaviourData>();
    public enum ActionType
    {
        NORMAL,
        UNDO,
    }

    [Header("EventTrigger")]
    public PuzzleEventTrigger eventTrigger;

    public delegate void PointerEventDataDel(PointerEventData eventData);

    /// <summary>
    /// Both colours are the same light grey, about 0.784 per channel at half alpha.
    /// </summary>
    [NonSerialized]
    public Color originalDotBackgroundColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f);
    [NonSerialized]
    public Color inactiveColor = new Color(200f / 255f, 200f / 255f,200f / 255f, 0.5f);

    /// <summary>
    /// Collects the dot fade-ins and line grow tweens of one refresh. TweenDot and TweenLine insert
    /// into it, so PrepareRefreshTweenWithUnlock must create it before either is called.
    /// </summary>
    protected Sequence refreshTweenSequence;

    /// <summary>
    /// In two-colour levels every pointer down pushes whether it picked a line and when it
    /// happened. OnPointerDoubleTap pairs the top two entries.
    /// </summary>
    [NonSerialized]
    public Stack<System.Tuple<bool, DateTime>> lastActionSuccessStack = new Stack<Tuple<bool, DateTime>>();

    /// <summary>
    /// The dot where the last successful step dropped its line. Pressing near it starts undo, and
    /// UpdateActivationOfDot shows it as an empty dot. The stack holds earlier released dots, so
    /// each undo can restore the one before.
    /// </summary>
    public Dot lastReleasedDot;
    public Stack<Dot> lastReleasedDotStack = new Stack<Dot>();

    /// <summary>
    /// Alpha tweens started by UpdateTransparentLine. The next call completes them first, so new
    /// tweens read finished colours rather than mid-fade ones.
    /// </summary>
    private Queue<Tweener> __transparentTweenQueue = new Queue<Tweener>();

    /// <summary>
    /// The extra handlers are chained after the base pointer handlers: pointer down hides the hint,
    /// and pointer up shows it again. The camera is kept for CachingDotScreenPos.
    /// </summary>
    public void Initialize(Camera targetCam)
    {

        PuzzleEventTrigger.EventTriggerDel[] onPointerDownArray = new PuzzleEventTrigger.EventTriggerDel[]
        {
            this.HideHint,
        };

        PuzzleEventTrigger.EventTriggerDel[] onPointerUpArray = new PuzzleEventTrigger.EventTriggerDel[]
        {
            this.ShowHintAgain,
        };

        this.RegisterEvent(onPointerDownArray, null, onPointerUpArray);

        this.sceneCamera = targetCam;
    }

    /// <summary>
    /// Does nothing when no PlaySceneHandler exists among the parents.
    /// </summary>
    private void HideHint(PointerEventData eventData)
    {
        PlaySceneHandler playSceneHandler = base.GetComponentInParent<PlaySceneHandler>();
        if (playSceneHandler != null)
        {
            playSceneHandler.HideHint();
        }
    }

    /// <summary>
    /// Shows the hint again only if the click hint has not been enabled, which
    /// ProcessClickedEventTwoColorMode does after a colour switch.
    /// </summary>
    private void ShowHintAgain(PointerEventData eventData)
    {
        PlaySceneHandler playSceneHandler = base.GetComponentInParent<PlaySceneHandler>();
        if (playSceneHandler != null && !playSceneHandler.isEnabledClickHint)
        {
            playSceneHandler.ShowHintAgain();
        }
    }

    /// <summary>
    /// Clears the released-dot and undo history and the cursor before loading, so no undo entry can
    /// refer to the previous level. The solution is derived from the freshly loaded board. Line
    /// objects are not built here but in PostProcessOfLoadLevel.
    /// </summary>
    public virtual void LoadLevel(Level level, bool animation = false)
    {
        this.lastReleasedDot = null;
        this.lastReleasedDotStack.Clear();

        this.ClearCursor();

        this.commandStack.Clear();
        this.behaviourList.Clear();

        this.board.LoadLevel(level);
        this.solution.LoadLevelByBoard(this.board, level);

        this.CreateDotObject(this.board.dotArray);

        this.SetBoardUI(level);
    }

    /// <summary>
    /// Returns false when no level is loaded. Otherwise it is true if the level is flagged
    /// two-colour or the board's colour list has more than one entry.
    /// </summary>
    public bool IsTwoColorLevel()
    {
        if (this.board == null || this.board.loadedLevel == null)
        {
            return false;
        }

        return this.board.loadedLevel.IsTwoColor() || this.board.GetAllColorList().Count > 1;
    }

    /// <summary>
    /// Sizes the board backing from the level dimensions. Sides above 5 take 563 (height) or 550
    /// (width), sides of 3 to 5 use the table below, and a side under 3 stays 0. For example,
    /// height 4 and width 6 give 550 by 410.
    /// </summary>
    protected virtual void SetBoardUI(Level level)
    {
        float height = 0f;
        float width = 0f;

        if (level.height > 5)
        {
            height = 563f;
        }

        if (level.width > 5)
        {
            width = 550f;
        }

        switch (level.height)
        {
            case 5:
                height = 563f;
                break;
            case 4:
                height = 410f;
                break;
            case 3:
                height = 350f;
                break;
        }

        switch (level.width)
        {
            case 5:
                width = 550f;
                break;
            case 4:
                width = 440f;
                break;
            case 3:
                width = 330f;
                break;
        }

        this.rtfmBoardBack.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// With animation, a fresh sequence is prepared first so that TweenLine and TweenDot can insert
    /// into it; it is played once everything is queued, and its completion unlocks the scene
    /// handler. Without animation the sequence is left untouched.
    /// </summary>
    public virtual void PostProcessOfLoadLevel(bool animation = false)
    {
        if (animation)
        {
            this.PrepareRefreshTweenWithUnlock();
        }

        this.CreateLineObject(this.board.allLineList, animation);

        this.UpdateActivationOfDot(animation);
        if (animation)
        {
            this.PlayRefreshTween();
        }

        this.cursor.SetScreenScaleElement();
        this.UpdateTransparentLine(false);
    }

    /// <summary>
    /// Replaces any previous sequence after killing it. The completion callback calls UnlockImpl on
    /// the parent PlaySceneHandler and then the optional callback.
    /// </summary>
    private void PrepareRefreshTweenWithUnlock(Action callback = null)
    {
        if (this.refreshTweenSequence != null)
        {
            this.refreshTweenSequence.Kill();
        }
        this.refreshTweenSequence = new Sequence(new SequenceParms().OnComplete(delegate
        {
            base.GetComponentInParent<PlaySceneHandler>().UnlockImpl();
            if (callback != null)
            {
                callback();
            }
        }));
    }

    private void PlayRefreshTween()
    {
        this.refreshTweenSequence.Play();
    }

    /// <summary>
    /// Stores each dot object's screen position for the camera. FindNearestDot, line picking and
    /// the undo press test all read these cached values, so they must be refreshed before input
    /// arrives.
    /// </summary>
    public void CachingDotScreenPos()
    {
        if (board.dotArray == null)
        {
            return;
        }
        CBUtility.ForEach2D(this.board.dotArray, (dot) => {
            dot.dotObject.CachingScreenSpacePosition(sceneCamera);
        });
    }

    /// <summary>
    /// Cells are 95 units up to 5 per side. Beyond that, a 475-unit span is split evenly, so 7 rows
    /// give about 67.86 per row. Each board dot gets two objects: one in the main grid and one in
    /// the fixed-dot grid, both bound back to the dot.
    /// </summary>
    protected virtual void CreateDotObject(Dot[,] dotArray2d)
    {
        int rowCount = dotArray2d.GetLength(0);
        int columnCount = dotArray2d.GetLength(1);
        float cellHeight = 95f;
        if (rowCount > 5)
        {
            cellHeight = 475f / rowCount;
        }
        float cellWidth = 95f;
        if (columnCount > 5)
        {
            cellWidth = 475f / columnCount;
        }

        this.grid.constraintCount = columnCount;
        this.grid.cellSize = new Vector2(cellWidth, cellHeight);
        this.grid.spacing = Vector2.zero;

        if (fixedDotGrid != null)
        {
            this.fixedDotGrid.constraintCount = columnCount;
            this.fixedDotGrid.cellSize = new Vector2(cellWidth, cellHeight);
            this.fixedDotGrid.spacing = Vector2.zero;
        }

        int siblingIndex = 0;
        // The inventory value is passed to every fixed dot object through SetItemInfo.
        int dotFromInventoryInSingleColorMode = DataCenter.inventory.GetDotFromInventoryInSingleColorMode();

        for (int i = 0; i < rowCount; i++)
        {
            for (int j = 0; j < columnCount; j++)
            {
                DotObject item;

                // Named by flat row-major index and then [column,row]: in a 5-column board, i=1
                // and j=2 give "DotObject[7] ( [2,1] )". The sibling index keeps the layout cell
                // order equal to the array order.
                item = DotObject.GetOrCreateItem(string.Format("DotObject[{0}] ( [{1},{2}] )", i * columnCount + j, j, i), this.rtfmGrid);
                item.TfmCached.SetSiblingIndex(siblingIndex);
                ++siblingIndex;
                dotArray2d[i, j].dotObject = item;
                item.dot = dotArray2d[i, j];

                item = DotObject.GetOrCreateItem(string.Format("DotObject[{0}] ( [{1},{2}] )", i * columnCount + j, j, i), this.rtfmFixedDotGrid);
                dotArray2d[i, j].fixedDotObject = item;
                item.dot = dotArray2d[i, j];
                item.SetItemInfo(dotFromInventoryInSingleColorMode);
            }
        }
    }

    /// <summary>
    /// Only abandons the UI objects of the given lines; the Line data is left alone.
    /// </summary>
    private void RemoveLineObject(List<Line> lineList)
    {
        for (int i = 0; i < lineList.Count; i++)
        {
            Line line = lineList[i];
            line.lineObject.Abandon(true);
        }
    }

    /// <summary>
    /// Pool 1 is used for MiniCtrl and 0 otherwise. Each object sits at the midpoint of its two
    /// dots' world positions, is rotated by the line angle, and is as wide as the anchored-space
    /// distance: dots at (0,0) and (95,95) give angle 45 and width about 134.35.
    /// </summary>
    protected void CreateLineObject(List<Line> lineList, bool animation = false)
    {
        int pool = this is MiniCtrl ? 1 : 0;
        DateTime now = DateTime.Now;
        for (int i = 0; i < lineList.Count; i++)
        {
            Line line = lineList[i];
            Debugger.Assert(line.dot1.x != line.dot2.x || line.dot1.y != line.dot2.y, "적어도 한 점은 달라야 함!");
            // Object names carry only the current hour, minute and second, so lines built in the
            // same second share a name.
            string time = String.Format("{0:00}:{1:00}:{2:00}", now.Hour, now.Minute, now.Second);
            LineObject lineObject = LineObject.GetOrCreateItem(pool, string.Format("LineObject[{0}]", time), this.rtfmLineParent);
            this.SetLineObjectShape(lineObject, line);

            float x = line.dot2.dotObject.rtfmDot.position.x + line.dot1.dotObject.rtfmDot.position.x;
            float y = line.dot2.dotObject.rtfmDot.position.y + line.dot1.dotObject.rtfmDot.position.y;
            Vector3 cachedPosition = new Vector3(x * 0.5f, y * 0.5f, 0f);
            lineObject.TfmCached.position = cachedPosition;
            line.lineObject = lineObject;
            lineObject.line = line;
            float angle = this.CalculateLineAngle(line);
            float sizeX = this.CalculateLineLength(line);
            lineObject.TfmCached.localRotation = Quaternion.Euler(0f, 0f, angle);
            lineObject.SetSizeDeltaX(sizeX);
            if (animation)
            {
                this.TweenLine(lineObject, cachedPosition);
            }
        }
    }

    /// <summary>
    /// Uses the same placement as CreateLineObject but on an existing object shown as a shadow,
    /// without resetting its colour. It also rebinds line.lineObject to this object.
    /// </summary>
    public virtual void UpdateShadowLineObject(Line line, LineObject objLine)
    {
        objLine.ShowShadowLine();
        float x = line.dot2.dotObject.rtfmDot.position.x + line.dot1.dotObject.rtfmDot.position.x;
        float y = line.dot2.dotObject.rtfmDot.position.y + line.dot1.dotObject.rtfmDot.position.y;
        Vector3 cachedPosition = new Vector3(x * 0.5f, y * 0.5f, 0f);
        objLine.TfmCached.position = cachedPosition;
        line.lineObject = objLine;
        objLine.line = line;
        float angle = this.CalculateLineAngle(line);
        float sizeX = this.CalculateLineLength(line);
        objLine.TfmCached.localRotation = Quaternion.Euler(0f, 0f, angle);
        objLine.SetSizeDeltaX(sizeX);
    }

    /// <summary>
    /// Colour comes from currentColorIndex when no level is loaded or the level is not flagged
    /// two-colour. Otherwise it comes from the line's own colour, or 0 when the line is null.
    /// </summary>
    protected virtual void SetLineObjectShape(LineObject lineObject, Line line)
    {
        int colorIndex = 0;
        
        if (lineObject == null)
        {
            return;
        }

        if (this.board.loadedLevel == null || this.board.loadedLevel.IsTwoColor() == false)
        {
            colorIndex = this.currentColorIndex;
        }
        else
        {
            if (line != null)
            {
                colorIndex = line.color;
            }
        }

        lineObject.SetItemInfo(colorIndex);
    }

    /// <summary>
    /// First collects every dot that is an endpoint of some line, keyed by Dot equality. Each dot
    /// then takes one of three looks. The last released dot, matched by coordinates, shows the
    /// empty marker, and this wins even if lines touch it. Occupied dots show the fixed marker and
    /// fade in on animated single-colour refreshes. Free dots show the interactive dot.
    /// </summary>
    protected virtual void UpdateActivationOfDot(bool animation = false)
    {
        Dictionary<Dot, bool> containerOfOccupied = new Dictionary<Dot, bool>();

        for (int i = 0; i < this.board.allLineList.Count; i++)
        {
            Line line = this.board.allLineList[i];
            if (!containerOfOccupied.ContainsKey(line.dot1))
            {
                containerOfOccupied.Add(line.dot1, true);
            }
            if (!containerOfOccupied.ContainsKey(line.dot2))
            {
                containerOfOccupied.Add(line.dot2, true);
            }
        }

        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) => 
        {
            bool occupied = containerOfOccupied.ContainsKey(dot);
            if (this.lastReleasedDot != null && dot.x == this.lastReleasedDot.x && dot.y == this.lastReleasedDot.y)
            {
                dot.dotObject.Hide();
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.ShowEmptyDot();
                }

                return;
            }
            if (occupied)
            {
                dot.dotObject.Hide();
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.ShowFixedDot();

                    if(animation && !IsTwoColorLevel())
                    {
                        Image image = dot.fixedDotObject.objFixed.GetComponent<Image>();
                        this.TweenDot(image);
                    }
                }
            }
            else
            {
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.Hide();
                }
                dot.dotObject.ShowDot();
            }
        });
    }

    /// <summary>
    /// Returns 0 for a horizontal line. Otherwise it orders the endpoints by grid y and measures
    /// the angle in anchored space.
    /// </summary>
    public float CalculateLineAngle(Line line)
    {
        Dot min = (line.dot1.y >= line.dot2.y) ? line.dot2 : line.dot1;
        Dot max = (line.dot1.y <= line.dot2.y) ? line.dot2 : line.dot1;
        if (line.dot1.y == line.dot2.y)
        {
            return 0f;
        }
        return CalculateLineAngle(min, max);
    }

    public float CalculateLineAngle(Dot min, Dot max)
    {
        return CalculateLineAngle(min.dotObject.RtfmCached.anchoredPosition.x, min.dotObject.RtfmCached.anchoredPosition.y, max.dotObject.RtfmCached.anchoredPosition.x, max.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Flipping the vector into the upper half-plane gives both endpoint orders the same angle in
    /// [0,180]. Both (-95,95) and (95,-95) give 135.
    /// </summary>
    public float CalculateLineAngle(float point1x, float point1y, float point2x, float point2y)
    {
        Vector2 diffVec = new Vector2(point2x - point1x, point2y - point1y);
        if (diffVec.y < 0f)
        {
            diffVec *= -1f;
        }
        return Vector2.Angle(new Vector2(1f, 0f), diffVec);
    }

    public float CalculateLineLength(Line line)
    {
        return CalculateLineLength(line.dot1, line.dot2);
    }

    public float CalculateLineLength(Dot dot1, Dot dot2)
    {
        return CalculateLineLength(dot1.dotObject.RtfmCached.anchoredPosition.x, dot1.dotObject.RtfmCached.anchoredPosition.y, dot2.dotObject.RtfmCached.anchoredPosition.x, dot2.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Plain Euclidean distance, used as the line object's width.
    /// </summary>
    public float CalculateLineLength(float pos1x, float pos1y, float pos2x, float pos2y)
    {
        float diffX = pos2x - pos1x;
        float diffY = pos2y - pos1y;
        float d = diffX * diffX + diffY * diffY;
        return Mathf.Sqrt(d);
    }

    /// <summary>
    /// Completes, rather than kills, a running refresh sequence, so it jumps to its end state. It
    /// then drops cursor, undo history, board contents and solution state.
    /// </summary>
    public virtual void ProcessLeaveOrClear()
    {
        if (this.refreshTweenSequence != null)
        {
            this.refreshTweenSequence.Complete();
            this.refreshTweenSequence = null;
        }

        this.StopFocusingReleasedDot();
        this.ClearCursor();
        this.commandStack.Clear();
        this.behaviourList.Clear();

        this.board.Destroy();

        this.solution.Reset();
    }

    /// <summary>
    /// Pops commands one at a time, reverting each: lines created by the step are removed, lines it
    /// removed are restored, and every current line object is abandoned. After each pop,
    /// Solution.Simulation tests the reverted board. At the first state that passes, the undo
    /// history is cleared and all line objects are rebuilt with animation, and the hint index goes
    /// to fingerPointerCallback when the refresh finishes.
    /// </summary>
    public void UndoWithoutAnimation(Action updateButtonCallback, Action<int> fingerPointerCallback)
    {
        if (commandStack.Count < 1)
        {
            Debugger.Log("Undo.commandStack.Count : 0", "[DEBUG]");
            return;
        }

        int i = 0;

        List<Line> touchedDeturn = new List<Line>();

        while (commandStack.Count > 0)
        {
            ++i;

            CommandData cData = commandStack.Pop();
            behaviourList.RemoveAt(behaviourList.Count - 1);

            for (int j = 0; j < cData.createdListAtThisTime.Count; j++)
            {
                Line line = cData.createdListAtThisTime[j];
                // Looked up by Line.Equals, since the stored Line may be a different instance from
                // the one in allLineList.
                Line res = (from l in board.allLineList
                            where l.Equals(line)
                            select l).FirstOrDefault<Line>();
                if (res == null)
                {
                    continue;
                }
                if (res.lineObject != null)
                {
                    res.lineObject.Abandon(true);
                }
                board.allLineList.Remove(res);
            }

            var lineItems = new List<Line>(cData.removedListAtThisTime);
            board.allLineList.AddRange(lineItems);

            // Every object is abandoned here, because once a passing state is found all lines are
            // rebuilt in a single animated pass.
            board.allLineList.ForEach(line =>
            {
                if (line.lineObject != null)
                {
                    line.lineObject.Abandon(true);
                }
            });

            touchedDeturn.AddRange(lineItems);

            int hintDataIndex = -1;
            bool result = solution.Simulation(board, out hintDataIndex, false);

            if (result == true)
            {
                Debugger.Log("UndoWithoutAnimation.Success : " + i + "," + hintDataIndex, "[DEBUG]");

                this.lastReleasedDot = null;
                this.lastReleasedDotStack.Clear();
                ClearCursor();
                commandStack.Clear();
                behaviourList.Clear();

                if (updateButtonCallback != null)
                {
                    updateButtonCallback();
                }

                this.PrepareRefreshTweenWithUnlock(() =>
                {
                    if (fingerPointerCallback != null)
                    {
                        fingerPointerCallback(hintDataIndex);
                    }

                    this.UpdateTransparentLine(false);
                });

                this.CreateLineObject(board.allLineList, true);
                // Two-colour levels skip the dot fade-in. UpdateActivationOfDot also refuses to
                // fade dots in those levels.
                if (IsTwoColorLevel())
                {
                    this.UpdateActivationOfDot(false);
                }
                else
                {
                    this.UpdateActivationOfDot(true);
                }

                this.PlayRefreshTween();
                this.UpdateTransparentLine(false);

                return;
            }

            continue;
        }

        Debugger.Log("UndoWithoutDirecting.Fail", "[DEBUG]");
    }

    /// <summary>
    /// Reverses only the top step: its created lines go, and its removed lines return with new
    /// objects that are not animated. The line the step started from is picked again, and the
    /// cursor tweens back from the released dot. TweenCursorByUndo must run before
    /// UndoLastReleasedDot, because it reads the dot being undone.
    /// </summary>
    public void Undo(Action<int> colorChangeCallback = null)
    {
        if (commandStack.Count < 1)
        {
            Debugger.Log("Undo.commandStack.Count : 0", "[DEBUG]");
            return;
        }

		BMSoundHelper.Play("12_undo", false, 1f);

        CommandData cData = commandStack.Pop();
        BehaviourData bData = behaviourList[behaviourList.Count - 1];
        behaviourList.RemoveAt(behaviourList.Count - 1);

        for (int i = 0; i < cData.createdListAtThisTime.Count; i++)
        {
            Line line = cData.createdListAtThisTime[i];
            Line res = (from l in board.allLineList
                        where l.Equals(line)
                        select l).FirstOrDefault<Line>();
            if (res == null)
            {
                continue;
            }
            board.allLineList.Remove(res);
            res.lineObject.Abandon(true);
        }

        var lineItems = new List<Line>(cData.removedListAtThisTime);
        board.allLineList.AddRange(lineItems);

        this.CreateLineObject(lineItems);


        if (this.handleOnStep != null)
        {
            this.handleOnStep(PuzzleCtrl.ActionType.UNDO);
        }

        this.MarkAsLineIsPicked(bData.started);

        this.TweenCursorByUndo();

        this.UndoLastReleasedDot();

        this.UpdateActivationOfDot(false);

        // The callback gets the colour of the first restored line, so the colour selector follows
        // the undone step.
        if (IsTwoColorLevel() && colorChangeCallback != null)
        {
            colorChangeCallback(cData.removedListAtThisTime[0].color);
        }
    }

    /// <summary>
    /// Alpha is dropped to 0 at once, then faded to 1 over 0.3 s from the start of the refresh
    /// sequence.
    /// </summary>
    protected void TweenDot(Image sprDot)
    {
        Color fromColor = sprDot.color;
        Color toColor = sprDot.color;
        fromColor.a = 0f;
        toColor.a = 1f;
        sprDot.color = fromColor;
        this.refreshTweenSequence.Insert(0f, HOTween.To(sprDot, 0.3f, new TweenParms().Prop("color", toColor)));
    }

    /// <summary>
    /// For each sprite rect of the line, the pivot x becomes 0 or 1 at random (Random.Range with
    /// int bounds excludes 2) without moving the rect. The width is then set to 0 and tweened back
    /// to its original value over 0.5 s, starting at 0.3 s after the dot fade. The line grows from
    /// a randomly chosen end, and its pivot returns to 0.5 when done.
    /// </summary>
    protected void TweenLine(LineObject lineObject, Vector3 destination)
    {
        CBUtility.SafeArrayForEach<RectTransform>(lineObject.RtfmItemArray, (rtfm) =>
        {
            Vector2 tweenPivot = rtfm.pivot;
            tweenPivot.x = UnityEngine.Random.Range(0, 2);
            rtfm.SetPivotWithoutChangingPosition(tweenPivot);
            tweenPivot.x = 0.5f;

            Vector2 prop = rtfm.sizeDelta;
            rtfm.sizeDelta = rtfm.sizeDelta.SetX(0f);
            this.refreshTweenSequence.Insert(0.3f, HOTween.To(rtfm, 0.5f, new TweenParms().Prop("sizeDelta", prop).OnComplete(delegate ()
            {
                rtfm.SetPivotWithoutChangingPosition(tweenPivot);
            })));
        });
    }

    /// <summary>
    /// Keeps controller and cursor on the same colour, then re-dims the other colour's lines and
    /// dots.
    /// </summary>
    public void HandleOnChangedColorInTwoColorMode(int colorIndex)
    {
        this.currentColorIndex = colorIndex;
        this.cursor.colorIndex = colorIndex;
        this.cursor.UpdateLineColor();

        this.UpdateTransparentLine(false);
    }

    /////////////////////////////////// Misc

    public void UpdateTransparentLine(bool isClearView = false)
    {
        float duration = 0.2f;
        float alpha = 0.2f;

        while (this.__transparentTweenQueue.Count > 0)
        {
            var tweener = this.__transparentTweenQueue.Dequeue();
            tweener.Complete();
        }

        bool twoColorMode = (this.board.loadedLevel != null && this.board.loadedLevel.IsTwoColor());

        // A board holding more than one line colour is treated as two-colour even when the level
        // is not flagged.
        if((twoColorMode == false) && (this.board.GetAllColorList().Count > 1))
        {
            twoColorMode = true;
        }

        //! 1색 모드는 모두 조명 처리
        if (twoColorMode == false || isClearView == true)
        {
            CBUtility.ForEach2D(this.board.dotArray, new Action<Dot>(dot =>
            {
                DotObject dotObject = dot.fixedDotObject;
                if (dotObject == null)
                {
                    return;
                }

                Color color = dotObject.sprFixed.color;
                var duringFixed = HOTween.To(dotObject.sprFixed, duration, "color", new Color(color.r, color.g, color.b, 1f));
                this.__transparentTweenQueue.Enqueue(duringFixed);

                color = dotObject.sprEmpty.color;
                var duringEmpty = HOTween.To(dotObject.sprEmpty, duration, "color", new Color(color.r, color.g, color.b, 1f));
                this.__transparentTweenQueue.Enqueue(duringEmpty);
            }));

            this.board.allLineList.ForEach(new Action<Line>(line =>
            {
                LineObject lineObject = line.lineObject;
                if (lineObject == null)
                {
                    return;
                }

                for (int i = 0; i < lineObject.sprItemArray.Length; i++)
                {
                    Color color = lineObject.sprItemArray[i].color;
                    var tweener = HOTween.To(lineObject.sprItemArray[i], duration, "color", new Color(color.r, color.g, color.b, 1f));
                    this.__transparentTweenQueue.Enqueue(tweener);
                }
            }));

            return;
        }

        /////////////////////////////////////////

        List<int> colorList = this.board.GetAllColorList();
        List<Line> lineListToFront = new List<Line>();
        List<Line> lineListToBack = new List<Line>();
        List<Dot> dotListToFront = new List<Dot>();
        List<Dot> dotListToBack = new List<Dot>();

        for (int j = 0; j < colorList.Count; j++)
        {
            int color = colorList[j];
            List<Line> linesOfColor = this.board.GetAllLineListByColor(this.board.allLineList, color);
            if (color == this.currentColorIndex)
            {
                lineListToFront.AddRange(linesOfColor);
            }
            else
            {
                lineListToBack.AddRange(linesOfColor);
            }
        }

        CBUtility.ForEach2D(this.board.dotArray, dot => { dotListToBack.Add(dot); });
        // Walks backwards so that RemoveAt does not shift entries still to be visited. Any dot
        // that is an endpoint of a current-colour line, matched by coordinates, moves to the front
        // list, even if other-colour lines touch it too.
        for (int i = dotListToBack.Count - 1; i > -1; i--)
        {
            Dot candidate = dotListToBack[i];
            Line line = (from x in lineListToFront
                        where (x.dot1.x == candidate.x && x.dot1.y == candidate.y) || (x.dot2.x == candidate.x && x.dot2.y == candidate.y)
                        select x).FirstOrDefault<Line>();
            if (line != null)
            {
                dotListToFront.Add(candidate);
                dotListToBack.RemoveAt(i);
            }
        }

        // Each tween keeps the sprite's RGB and changes only alpha, so the colours set by
        // SetItemInfo survive the dimming.
        lineListToBack.ForEach(new Action<Line>(line =>
        {
            LineObject lineObject = line.lineObject;
            if (lineObject == null)
            {
                return;
            }
            for (int j = 0; j < lineObject.sprItemArray.Length; j++)
            {
                Color color = lineObject.sprItemArray[j].color;
                var tweener = HOTween.To(lineObject.sprItemArray[j], duration, "color", new Color(color.r, color.g, color.b, alpha));
                this.__transparentTweenQueue.Enqueue(tweener);
            }
        }));

        lineListToFront.ForEach(new Action<Line>(line =>
        {
            LineObject lineObject = line.lineObject;
            if (lineObject == null)
            {
                return;
            }
            for (int j = 0; j < lineObject.sprItemArray.Length; j++)
            {
                Color color = lineObject.sprItemArray[j].color;
                var tweener = HOTween.To(lineObject.sprItemArray[j], duration, "color", new Color(color.r, color.g, color.b, 1f));
                this.__transparentTweenQueue.Enqueue(tweener);
            }
        }));

        dotListToBack.ForEach(new Action<Dot>(dot =>
        {
            DotObject dotObject = dot.fixedDotObject;
            if (dotObject == null)
            {
                return;
            }

            Color color = dotObject.sprFixed.color;
            var duringFixed = HOTween.To(dotObject.sprFixed, duration, "color", new Color(color.r, color.g, color.b, alpha));
            this.__transparentTweenQueue.Enqueue(duringFixed);

            color = dotObject.sprEmpty.color;
            var duringEmpty = HOTween.To(dotObject.sprEmpty, duration, "color", new Color(color.r, color.g, color.b, alpha));
            this.__transparentTweenQueue.Enqueue(duringEmpty);
        }));

        dotListToFront.ForEach(new Action<Dot>(dot =>
        {
            DotObject dotObject = dot.fixedDotObject;
            if (dotObject == null)
            {
                return;
            }

            Color color = dotObject.sprFixed.color;
            var duringFixed = HOTween.To(dotObject.sprFixed, duration, "color", new Color(color.r, color.g, color.b, 1f));
            this.__transparentTweenQueue.Enqueue(duringFixed);

            color = dotObject.sprEmpty.color;
            var duringEmpty = HOTween.To(dotObject.sprEmpty, duration, "color", new Color(color.r, color.g, color.b, 1f));
            this.__transparentTweenQueue.Enqueue(duringEmpty);
        }));
    }

    ///////////////////////////////// Misc

    public static float CalcDistanceForCursor(Vector2 pos1, Vector2 pos2)
    {
        return Mathf.Sqrt((pos2.x - pos1.x) * (pos2.x - pos1.x) + (pos2.y - pos1.y) * (pos2.y - pos1.y));
    }

    /// <summary>
    /// Uses the dots' grid coordinates, not their screen positions.
    /// </summary>
    public static float CalcDistanceForCursor(Dot dot1, Dot dot2)
    {
        Vector2 pos1 = new Vector2(dot1.x, dot1.y);
        Vector2 pos2 = new Vector2(dot2.x, dot2.y);
        return CalcDistanceForCursor(pos1, pos2);
    }

    public static float CalcDistanceForCursor(Dot dot, Vector2 point)
    {
        Vector2 dotPos = new Vector2(dot.x, dot.y);
        return CalcDistanceForCursor(dotPos, point);
    }

    /// <returns>float.MaxValue일 경우, Line의 연장선에도 존재하지 않는 경우입니다.</returns>
    public static float CalcDistanceForCursor(Line line, Vector2 point)
    {
        Vector2 pos1 = line.dot1.dotObject.cachedScreenSpacePos;
        Vector2 pos2 = line.dot2.dotObject.cachedScreenSpacePos;
        Vector2 input = point;

        float size = CalcDistanceForCursor(pos2, pos1);

        //If the size of line is zero, then just return distance from line1 to input.
        if (Mathf.Abs(size) < Constants.Math.EPSILON)
        {
            return CalcDistanceForCursor(pos1, input);
        }

        float hands = (input.x - pos1.x) * (pos2.x - pos1.x) + (input.y - pos1.y) * (pos2.y - pos1.y);
        hands /= size;

        if (hands < 0f)
        {
            return float.MaxValue;
        }
        else if (hands > size)
        {
            return float.MaxValue;
        }

        float d = -1f * (input.x - pos1.x) * (pos2.y - pos1.y) + (input.y - pos1.y) * (pos2.x - pos1.x);

        return Mathf.Abs(d / size);
    }

    /// <summary>
    /// Skips dots whose objects disallow cursor targeting. It keeps the closest cached screen
    /// position strictly under limitDist, and ties keep the dot seen first. It returns null when no
    /// dot qualifies.
    /// </summary>
    public static Dot FindNearestDot(Board board, Vector3 pos, float limitDist = 100f)
    {
        float current;
        float min = float.MaxValue;
        Dot nearest = null;

        CBUtility.ForEach2D(board.dotArray, (Dot dot) => 
        {
            if (dot.dotObject.allowSearchCursorTarget == false)
            {
                return;
            }

            current = Vector2.Distance(dot.dotObject.cachedScreenSpacePos, pos);
            if (current < min && current < limitDist)
            {
                min = current;
                nearest = dot;
            }
        });

        return nearest;
    }

    /// <summary>
    /// Grid distance from the line's midpoint to the target dot: line (0,0)-(2,0) and dot (1,1)
    /// give midpoint (1,0) and distance 1.
    /// </summary>
    public static float CalcMoveDistance(Line from, Dot to)
    {
        Dot dot = from.dot1;
        Dot dot2 = from.dot2;
        Vector2 mid = new Vector2((dot.x + dot2.x) * 0.5f, (dot.y + dot2.y) * 0.5f);
        Vector2 toPos = new Vector2(to.x, to.y);
        return Vector2.Distance(mid, toPos);
    }

    /// <summary>
    /// Shoelace area of the triangle formed by the line and the dot, in grid units. For (0,0),
    /// (2,0) and (1,1) the doubled area is 2, so the area is 1. Collinear points give 0.
    /// </summary>
    public static float CalcMoveArea(Line from, Dot to)
    {
        float x = from.dot1.x;
        float x2 = from.dot2.x;
        float x3 = to.x;
        float y = from.dot1.y;
        float y2 = from.dot2.y;
        float y3 = to.y;
        float doubleArea = x * y2 + x2 * y3 + x3 * y;
        doubleArea -= x * y3 + x3 * y2 + x2 * y;
        return 0.5f * Mathf.Abs(doubleArea);
    }

    /// <summary>
    /// Fetched from the resource linker on every access, for the fixed-dot grid, so repeated reads
    /// within one method may each call the linker.
    /// </summary>
    public virtual GameObject UndoEffect
    {
        get
        {
            return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetUndoEffect(this.rtfmFixedDotGrid);
        }
    }

    /// <summary>
    /// Reads the Animator from whatever UndoEffect returns.
    /// </summary>
    public Animator UndoAnimator
    {
        get
        {
            return this.UndoEffect.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// The base handlers are assigned with "=", which drops anything previously registered; the
    /// extra handlers are then appended with "+=". The base handler therefore runs first on each
    /// event, and calling this again resets the chains.
    /// </summary>
    protected virtual void RegisterEvent(PuzzleEventTrigger.EventTriggerDel[] onPointerDownArray = null, PuzzleEventTrigger.EventTriggerDel[] onDragArray = null, PuzzleEventTrigger.EventTriggerDel[] onPointerUpArray = null)
    {
        this.eventTrigger.onPointerDown = new PuzzleEventTrigger.EventTriggerDel(OnPointerDown);
        this.eventTrigger.onDrag = new PuzzleEventTrigger.EventTriggerDel(OnDrag);
        this.eventTrigger.onPointerUp = new PuzzleEventTrigger.EventTriggerDel(OnPointerUp);

        if(onPointerDownArray != null)
        {
            Array.ForEach(onPointerDownArray, handler =>
            {
                this.eventTrigger.onPointerDown += handler;
            });
        }

        if (onDragArray != null)
        {
            Array.ForEach(onDragArray, handler =>
            {
                this.eventTrigger.onDrag += handler;
            });
        }

        if (onPointerUpArray != null)
        {
            Array.ForEach(onPointerUpArray, handler =>
            {
                this.eventTrigger.onPointerUp += handler;
            });
        }
    }

    /// <summary>
    /// Records only in two-colour levels, where OnPointerDoubleTap consumes the entries.
    /// </summary>
    public void PushToStack(bool result)
    {
        if(IsTwoColorLevel() == false)
        {
            return;
        }

        this.lastActionSuccessStack.Push(new Tuple<bool, DateTime>(result, DateTime.Now));
    }

    /// <summary>
    /// Clears the cursor first. A press near the last released dot starts the press-to-undo
    /// coroutine and records a miss. Otherwise it picks the line with the smallest perpendicular
    /// distance under the pick limit, counting only current-colour lines in two-colour levels.
    /// Lines whose projection misses the segment score MaxValue and are never chosen.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        this.ClearCursor();

        float min = float.MaxValue;
        Vector3 pos = eventData.position;
        Line lineNearest = null;

        if (this.IsThisActionUndo(eventData))
        {
            this.isDraggingLine = false;
            this.isPressingDot = true;

            this.StopFocusingReleasedDot();
            this.StartFocusingReleasedDot();

            this.PushToStack(false);

            return;
        }

        float limit = Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.PICK_DIST_MAX;

        this.board.allLineList.ForEach(line =>
        {
            float dist = PuzzleCtrl.CalcDistanceForCursor(line, pos);

            bool twoColorMode = IsTwoColorLevel();
            bool currentColor = ((line.color == currentColorIndex) || (twoColorMode == false));

            if (dist < min && dist < limit && currentColor == true)
            {
                min = dist;
                lineNearest = line;
            }
        });

        // No line in range, dragging disabled by configuration, or a line the configuration
        // rejects all count as a miss for the double-tap history.
        if (lineNearest == null || GameConfiguration.allowDragLine == false || GameConfiguration.IsMatchAllowedLine(lineNearest) == false)
        {
            this.isDraggingLine = false;

            this.PushToStack(false);

            return;
        }

        this.PushToStack(true);

        this.isDraggingLine = true;
        this.MarkAsLineIsPicked(lineNearest);
        this.UpdateCursor(eventData);
        this.BeginCursorEffect(lineNearest);

		BMSoundHelper.Play("4_line_lengthen", false, 1f);
    }

    /// <summary>
    /// The cursor follows the pointer only while a line is being dragged and no undo press is
    /// active.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (this.isDraggingLine == false)
        {
            return;
        }

        if (this.isPressingDot == true)
        {
            return;
        }

        this.UpdateCursor(eventData);
        return;
    }

    /// <summary>
    /// A release with no line dragged stops the undo coroutine, so letting go within 0.7 s cancels
    /// the undo, and the release then counts toward a double tap. A drag ends in one of two ways.
    /// Without a valid cursor target, or when Board.Step refuses, the cursor tweens back. Otherwise
    /// the step is recorded and the display refreshed.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        this.isPressingDot = false;

        if (this.isDraggingLine == false)
        {
            this.StopFocusingReleasedDot();
            this.OnPointerDoubleTap();
        }
        else
        {
            this.isDraggingLine = false;

            if (cursor.IsPossibleToNextStep() == false)
            {
                this.HandleOnFailedFindCursorTarget(eventData);
            }
            else
            {
                List<Line> removedList;
                List<Line> createdList;
                CommandData commandData;
                BehaviourData behaviourData;
                bool result = this.board.Step(cursor.dragStartedLine, cursor.focusedDot, out removedList, out createdList, out commandData, out behaviourData);

                if (result == false)
                {
                    this.HandleOnFailedFindCursorTarget(eventData);
                }
                else
                {
					BMSoundHelper.Play("6_spot_put", false, 1f);

                    // Must come before UpdateActivationOfDot, so the newly released dot is shown
                    // as empty.
                    this.UpdateLastRelasedDot(cursor.focusedDot);

                    commandStack.Push(commandData);
                    behaviourList.Add(behaviourData);

                    if (this.handleOnStep != null)
                    {
                        this.handleOnStep(ActionType.NORMAL);
                    }

                    this.ClearCursor();
                    // Only the lines the step touched are swapped; other line objects are left as
                    // they are.
                    this.RemoveLineObject(removedList);
                    this.CreateLineObject(createdList, false);
                    this.UpdateActivationOfDot(false);

                    this.UpdateTransparentLine(false);

                    this.ProcessCheckingAnswer();

                    SingletonMonoBehaviour<EventCallbackManager>.Instance.DoPuzzleOneStepEvent();
                }
            }
        }
    }

    /// <summary>
    /// Runs only in two-colour levels with at least two recorded presses. The top entry is this
    /// press and the one below is the earlier press. If this press picked a line, the history is
    /// cleared. If the earlier one did, this press is kept as a possible first tap. Two misses
    /// under 0.7 s apart switch the colour: misses at 0 and 0.5 s switch, while misses at 0 and 1.0
    /// s keep the later one.
    /// </summary>
    public void OnPointerDoubleTap()
    {
        if(IsTwoColorLevel() == false)
        {
            return;
        }

        if(this.lastActionSuccessStack.Count < 2)
        {
            return;
        }

        Tuple<bool, DateTime> tupleTouch = this.lastActionSuccessStack.Pop();
        Tuple<bool, DateTime> tupleDown = this.lastActionSuccessStack.Pop();

        if(tupleTouch.Item1 == true)
        {
            this.lastActionSuccessStack.Clear();
            return;
        }
        else if(tupleDown.Item1 == true)
        {
            this.lastActionSuccessStack.Push(tupleTouch);
            return;
        }

        float diffTime = (float)(tupleTouch.Item2 - tupleDown.Item2).TotalSeconds;
        if(Mathf.Abs(diffTime) > 0.7f)
        {
            this.lastActionSuccessStack.Push(tupleTouch);
            return;
        }

        // 입력
        this.ProcessClickedEventTwoColorMode();
    }

    /// <summary>
    /// Switches to the first colour in the board's list other than the current one. It then syncs
    /// the scene's line selector to that colour, hides the hint, advances the tutorial and enables
    /// the click hint.
    /// </summary>
    public void ProcessClickedEventTwoColorMode()
    {
        this.lastActionSuccessStack.Clear();

        List<int> allColorList = this.board.GetAllColorList();
        allColorList.Remove(this.currentColorIndex);
        this.HandleOnChangedColorInTwoColorMode(allColorList[0]);

        var playSceneHandler = base.GetComponentInParent<PlaySceneHandler>();
        if(playSceneHandler != null)
        {
            int index = playSceneHandler.ingameLineSelectRoot.IndexOf(allColorList[0]);
            playSceneHandler.ingameLineSelectRoot.Value = index;

            playSceneHandler.HideHint();
            playSceneHandler.TwoColorTutorialStep3_2();
            playSceneHandler.isEnabledClickHint = true;
        }
    }

    private void BeginCursorEffect(Line line)
    {
        this.cursor.BeginEffect(line);
    }

    /// <summary>
    /// An undo press needs press-to-undo allowed by configuration and a released dot. The pointer
    /// must also lie within MINIMUM_DISTANCE_WITH_DOT times PUZZLE_METER screen units of that dot's
    /// cached position.
    /// </summary>
    protected virtual bool IsThisActionUndo(PointerEventData eventData)
    {
        if (GameConfiguration.allowPressDot == false)
        {
            return false;
        }

        if (this.lastReleasedDot == null)
        {
            return false;
        }

        float dist = Vector3.Distance(eventData.position, this.lastReleasedDot.dotObject.cachedScreenSpacePos);
        return dist < Constants.PlayScene.MINIMUM_DISTANCE_WITH_DOT * Constants.PlayScene.PUZZLE_METER;
    }

    /// <summary>
    /// Stops first so only one undo coroutine runs. It is started by name so that StopCoroutine
    /// with the same string can stop it.
    /// </summary>
    protected void StartFocusingReleasedDot()
    {
        this.StopFocusingReleasedDot();
        base.StartCoroutine("CoUnDoLastReleasedDot");
    }

    /// <summary>
    /// Also hides the undo effect, so a cancelled press leaves no gauge on screen.
    /// </summary>
    protected void StopFocusingReleasedDot()
    {
        base.StopCoroutine("CoUnDoLastReleasedDot");

        var undoEffect = this.UndoEffect;
        if (undoEffect != null)
        {
            CBUtility.SetActiveOptimizely(undoEffect, false);
        }
    }

    // 직전 DOT으로 되돌림.
    protected IEnumerator CoUnDoLastReleasedDot()
    {
        if (this.lastReleasedDot == null)
        {
            yield break;
        }

        this.UndoEffect.transform.position = this.lastReleasedDot.dotObject.TfmCached.position;
        CBUtility.SetActiveOptimizely(this.UndoEffect, true);

		BMSoundHelper.Play("9_undo_gauge", false, 1f);

        yield return new WaitForSeconds(0.7f);
        this.Undo();
        SingletonMonoBehaviour<EventCallbackManager>.Instance.DoUndoEventByPressingDot();
        yield return new WaitForSeconds(0.6f);

        CBUtility.SetActiveOptimizely(this.UndoEffect, false);
        yield break;
    }

    /// <summary>
    /// An empty stack leaves no released dot, which disables press-to-undo until the next
    /// successful step.
    /// </summary>
    public void UndoLastReleasedDot()
    {
		if (this.lastReleasedDotStack.Count < 1)
		{
			this.lastReleasedDot = null;
			return;
		}

		this.lastReleasedDot = this.lastReleasedDotStack.Pop();
    }

    /// <summary>
    /// The current dot is pushed only when it has a dot object. After a clear sets it to null, the
    /// next step therefore does not push a null entry.
    /// </summary>
    public void UpdateLastRelasedDot(Dot last)
    {
        if (this.lastReleasedDot != null && this.lastReleasedDot.dotObject != null)
        {
            this.lastReleasedDotStack.Push(this.lastReleasedDot);
        }

        this.lastReleasedDot = last;
    }

    /// <summary>
    /// The pointer is shifted by CURSOR_Y_OFFSET before searching for the nearest dot within the
    /// cursor limit. The focused dot is set even when the search returns null.
    /// </summary>
    protected virtual void UpdateCursor(PointerEventData eventData)
    {
        Vector2 pos = eventData.position.AddY(Constants.PlayScene.CURSOR_Y_OFFSET);

        Dot dot = cursor.FindNearestDot(pos, Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.CURSOR_TARGET_LIMIT);
        this.MarkAsDotIsFocused(dot);
        cursor.ShowCurrentCursorWithShadow(pos, dot);
    }

    /// <summary>
    /// Also drops the drag flag, so a later OnDrag does nothing until a new line is picked.
    /// </summary>
    public void ClearCursor()
    {
        this.isDraggingLine = false;
        this.cursor.ClearCursor();
    }

    /// <summary>
    /// The picked line's own object is hidden while the cursor holds the line; dragStartedLine is
    /// later handed to Board.Step.
    /// </summary>
    private void MarkAsLineIsPicked(Line line)
    {
        cursor.dragStartedLine = line;
        CBUtility.SetActiveOptimizely(cursor.dragStartedLine.lineObject.ObjCached, false);
    }

    private void MarkAsDotIsFocused(Dot dot)
    {
        cursor.focusedDot = dot;
    }

    /// <summary>
    /// Reads lastReleasedDot, so it must run while that dot is still set.
    /// </summary>
    public void TweenCursorByUndo()
    {
        this.HandleOnFailedFindCursorTarget(lastReleasedDot.dotObject.cachedScreenSpacePos);
    }

    private void HandleOnFailedFindCursorTarget(PointerEventData eventData)
    {
        HandleOnFailedFindCursorTarget(eventData.position);
    }

    /// <summary>
    /// Stops the cursor effect and tweens the cursor from the same vertical offset that
    /// UpdateCursor uses.
    /// </summary>
    private void HandleOnFailedFindCursorTarget(Vector3 pos) 
    {
        cursor.StopEffect();

        cursor.ShowTweeningCursor(pos.AddY(Constants.PlayScene.CURSOR_Y_OFFSET));
    }

    /// <summary>
    /// Returns early while the board does not match the solution.
    /// </summary>
    private void ProcessCheckingAnswer()
    {
        if (!this.solution.IsMatchAnswer(this.board))
        {
            return;
        }

        // Editor에서 테스트 할 경우, 클리어로 간주하지 않는다.
        if (DefineHelper.IsEditor && PlayerPrefs.GetInt("editor_check_clear", 0) == 1)
        {
            return;
        }

        if (this.handleOnClear != null)
        {
            this.handleOnClear();
        }

        // After a clear, the released dot is dropped so press-to-undo no longer applies. The
        // refresh then shows that dot with its normal fixed marker.
        this.lastReleasedDot = null;

        this.UpdateActivationOfDot(false);
    }
}

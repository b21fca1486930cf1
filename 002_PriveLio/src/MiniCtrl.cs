/*
 * Preview version of the puzzle controller. It registers no input, loads a level preview into the
 * board, lays out dot views in a fixed area, and draws every line and dot in minimap style.
 * LoadLevel builds the board and the dot views. PostProcessOfLoadLevel then creates line views
 * from board.allLineList and updates the dots.
 */
using Data;
using System.Collections.Generic;

public class MiniCtrl : PuzzleCtrl
{
    protected override void RegisterEvent(PuzzleEventTrigger.EventTriggerDel[] onPointerDownArray = null, PuzzleEventTrigger.EventTriggerDel[] onDragArray = null, PuzzleEventTrigger.EventTriggerDel[] onPointerUpArray = null)
    {
        // 필요없위
    }

    public override void LoadLevel(Level level, bool animation = false)
    {
        this.board.LoadPreviewOfLevel(level);
        this.CreateDotObject(this.board.dotArray);
    }

    public override void PostProcessOfLoadLevel(bool animation = false)
    {
        this.CreateLineObject(this.board.allLineList, false);

        this.UpdateActivationOfDot(false);
    }

    public override void ProcessLeaveOrClear()
    {
        this.board.Destroy();
    }

    protected override void SetBoardUI(Level level)
    {
        // 미니에서는 C_State 로 표시하지 않는다.
    }

    protected override void UpdateActivationOfDot(bool animation)
    {
        Dictionary<Dot, bool> shouldActivation = new Dictionary<Dot, bool>();
        for(int i = 0; i < this.board.allLineList.Count; i++)
        {
            Line curLine = this.board.allLineList[i];
            if(shouldActivation.ContainsKey(curLine.dot1) == false)
                shouldActivation.Add(curLine.dot1, true);
            if (shouldActivation.ContainsKey(curLine.dot2) == false)
                shouldActivation.Add(curLine.dot2, true);
        }

        // Every dot on the board is switched to its minimap look.
        CBUtility.ForEach2D(this.board.dotArray, (dot) =>
        {
            dot.dotObject.ShowMinimapDot();
        });
    }

    protected override void SetLineObjectShape(LineObject lineObject, Line line)
    {
        lineObject.ShowMinimapLine();
    }

    protected override void CreateDotObject(Dot[,] dotArray2d)
    {
        int xCount = dotArray2d.GetLength(0);
        int yCount = dotArray2d.GetLength(1);

        // Up to five cells use 95 units each; beyond that the cell shrinks to 475/count so the
        // side stays at 475. For example, 7 rows give about 67.9 units each.
        float dotSizeH = 95f;
        if (xCount > 5)
            dotSizeH = 475f / xCount;

        float dotSizeW = 95f;
        if (yCount > 5)
            dotSizeW = 475f / yCount;

        // Cell height follows the first dimension (i) and cell width the second (j), with yCount
        // cells per constraint.
        this.grid.constraintCount = yCount;
        this.grid.cellSize = new UnityEngine.Vector2(dotSizeW, dotSizeH);
        this.grid.spacing = UnityEngine.Vector2.zero;

        int index = 0;
        for (int i = 0; i < xCount; i++)
        {
            for (int j = 0; j < yCount; j++)
            {
                // Dots are visited i-major and given increasing sibling indices, so the layout
                // order matches dotArray2d. Each dot and its view are linked both ways.
                DotObject dotObject = DotObject.GetOrCreateItem("DotObject[" + (i * yCount + j) + "]" + " ( [" + j + "," + i + "] )", this.rtfmGrid);
                dotObject.TfmCached.SetSiblingIndex(index++);

                dotArray2d[i, j].dotObject = dotObject;
                dotObject.dot = dotArray2d[i, j];
            }
        }
    }
}

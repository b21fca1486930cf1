/*
 * Holds a puzzle grid of Dots and the colored Lines drawn between them, builds those lines from a
 * Level's point lists, and applies or tests moves that bend one line toward another dot. A Level's
 * flat dot indices (y * width + x) become Lines through AddLineInternal, which needs dotArray and
 * width set first, so both loads build the grid before drawing lines. After a load or a Step,
 * lines of each color are split at every dot that CalculateReleasedDotList finds for that color.
 * Step and ReverseStepInEditor change allLineList, while VirtualStep and the two collision checks
 * only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;

public class Board
{
    /// <summary>
    /// Grid of dots indexed [y, x], row first; read it through the this[x, y] indexer, which takes
    /// x first.
    /// </summary>
    public Dot[,] dotArray;
    public Level loadedLevel;
    /// <summary>
    /// Current lines on the board; Step, ReverseStepInEditor and the split passes replace entries
    /// in this list.
    /// </summary>
    public List<Line> allLineList = new List<Line>();
    public int height;
    public int width;

    public Dot this[int x, int y]
    {
        // Swaps the argument order so callers pass (x, y) while the array stays row-major; for
        // example this[2, 1] reads dotArray[1, 2].
        get { return dotArray[y, x]; }
    }

    /// <summary>
    /// Drops the level, grid and lines; height and width keep their old values until the next load
    /// assigns them.
    /// </summary>
    void Clear()
    {
        loadedLevel = null;
        dotArray = null;
        allLineList.Clear();
    }

    public Line FindLine(int color, int x1, int y1, int x2, int y2)
    {
        // Searches only the board's current lines, using PuzzleUtil.FindLine's matching rule.
        return PuzzleUtil.FindLine(allLineList, color, x1, y1, x2, y2);
    }

    public void LoadLevel(Level level)
    {
        // Resets earlier state so lines from a previous level are not carried over.
        Clear();

        loadedLevel = level;

        dotArray = new Dot[level.height, level.width];
        height = level.height;
        width = level.width;

        for (var y = 0; y < level.height; ++y)
        {
            for (var x = 0; x < level.width; ++x)
            {
                dotArray[y, x] = new Dot(x, y);
            }
        }

        // Needs dotArray and width set above, since each flat index is resolved to a Dot through
        // them.
        allLineList = DrawInitialLine(level);

        // Splits the start lines where same-colored lines meet, so the board starts in the split
        // form that Step also leaves behind.
        StepOnlySplit();
    }

    /// <summary>
    /// Builds the grid from the level's answer lines instead of its start lines, with no split pass
    /// and without setting loadedLevel, which Clear leaves null.
    /// </summary>
    public void LoadPreviewOfLevel(Level level)
    {
        Clear();
        dotArray = new Dot[level.height, level.width];
        height = level.height;
        width = level.width;

        for (var y = 0; y < level.height; ++y)
        {
            for (var x = 0; x < level.width; ++x)
            {
                dotArray[y, x] = new Dot(x, y);
            }
        }

        allLineList = DrawAnswerLine(level);
    }

    /// <summary>
    /// Replaces each line with the pieces SplitToLine(this, true) returns, keeping input order.
    /// </summary>
    public List<Line> LoadAllSplitLineList(List<Line> list)
    {
        List<Line> splitLineList = new List<Line>();

        for (int i = 0; i < list.Count; ++i)
        {
            Line currentLine = list[i];
            List<Line> currentSplitLineList = currentLine.SplitToLine(this, true);

            // Zero or one piece means the line was not split, so the original object is kept.
            if (currentSplitLineList.Count < 2)
            {
                splitLineList.Add(currentLine);
            }
            else
            {
                splitLineList.AddRange(currentSplitLineList);
            }
        }
        return splitLineList;
    }

    /// <summary>
    /// Splits the lines, then keeps only the first line of each group that IsMatchWithoutColor
    /// treats as equal, so segments in the same place but of different colors collapse to one. Each
    /// line is checked against every kept line, so the cost grows with the square of the count.
    /// </summary>
    public List<Line> LoadAllSplitLineListAndRemoveOverlaps(List<Line> targetList)
    {
        List<Line> splitLineList = LoadAllSplitLineList(targetList);

        List<Line> removedLineList = new List<Line>();

        // 서로 겹치는 것을 제거한다.
        for (int i = 0; i < splitLineList.Count; i++)
        {
            Line line = splitLineList[i];
            Line alreadyExist = removedLineList.Find(findLine =>
            {
                if (line.IsMatchWithoutColor(findLine))
                {
                    return true;
                }
                return false;
            });

            if (alreadyExist != null)
            {
                continue;
            }

            removedLineList.Add(line);
        }
        return removedLineList;
    }

    List<Line> DrawInitialLine(Level level)
    {
        List<Line> targetList = new List<Line>();
        for (int i = 0, max = level.startPointArray.Length; i < max; ++i)
        {
            DrawPoint startPoint = level.startPointArray[i];
            int value = startPoint.value;
            int[] drawPointArray = startPoint.drawPointArray;

            for (int j = 0; j < drawPointArray.Length - 1; ++j)
            {
                targetList.Add(AddLineInternal(drawPointArray[j], drawPointArray[j + 1], value));
            }
        }

        return targetList;
    } 

    /// <summary>
    /// Same conversion as DrawInitialLine for any DrawPoint array; with split true the result also
    /// goes through LoadAllSplitLineList.
    /// </summary>
    public List<Line> DrawPointToLine(DrawPoint[] drawPointArray, bool split)
    {
        
        List<Line> lineList = new List<Line>();

        for (int i = 0; i < drawPointArray.Length; ++i)
        {
            DrawPoint drawPoint = drawPointArray[i];
            int value = drawPoint.value;
            int[] pointArray = drawPoint.drawPointArray;

            for (int j = 0; j < pointArray.Length - 1; ++j)
            {
                lineList.Add(AddLineInternal(pointArray[j], pointArray[j + 1], value));
            }
        }
       
        return split ? LoadAllSplitLineList(lineList) : lineList;
    }

    /// <summary>
    /// Inverse of DrawPointToLine without splitting: each line becomes a two-index DrawPoint. With
    /// width 5, a line from (1,2) to (3,2) becomes [11, 13].
    /// </summary>
    public DrawPoint[] LineToDrawPoint(List<Line> lineList)
    {
        List<DrawPoint> drawPointList = new List<DrawPoint>();

        for (int i = 0; i < lineList.Count; ++i)
        {
            Line line = lineList[i];

            DrawPoint drawPoint = new DrawPoint()
            {
                value = line.color,
                drawPointArray = new int[]
                {
                    (line.dot1.y * width) + line.dot1.x,
                    (line.dot2.y * width) + line.dot2.x,
                }
            };

            drawPointList.Add(drawPoint);
        }

        return drawPointList.ToArray();
    }

    /// <summary>
    /// Same polyline conversion as DrawInitialLine, reading the level's answerPointArray; used by
    /// the preview load and by IsMatchAnswer.
    /// </summary>
    public List<Line> DrawAnswerLine(Level level)
    {
        List<Line> targetList = new List<Line>();
        for (int i = 0, max = level.answerPointArray.Length; i < max; ++i)
        {
            DrawPoint startPoint = level.answerPointArray[i];
            int value = startPoint.value;
            int[] drawPointArray = startPoint.drawPointArray;

            for (int j = 0; j < drawPointArray.Length - 1; ++j)
            {
                targetList.Add(AddLineInternal(drawPointArray[j], drawPointArray[j + 1], value));
            }
        }

        return targetList;
    }

    /// <summary>
    /// Converts two flat indices into this board's dots: x = index % width, y = index / width. With
    /// width 5, index 12 maps to (2, 2). An index outside the grid makes the indexer throw.
    /// </summary>
    Line AddLineInternal(int oneIndex1, int oneIndex2, int value)
    {
        int x = oneIndex1 % width;
        int y = oneIndex1 / width;

        Dot dot1 = this[x, y];

        x = oneIndex2 % width;
        y = oneIndex2 / width;

        Dot dot2 = this[x, y];

        return new Line(value, dot1, dot2, this);
    }
    
    /// <summary>
    /// Editor-side inverse of Step: merges two same-colored lines that share one endpoint into a
    /// single line between their far endpoints. Returns false and leaves allLineList unchanged when
    /// the colors differ, no endpoint is shared, the two lines have equal inclination, or the
    /// merged line collides with another line.
    /// </summary>
    public bool ReverseStepInEditor(Line lineToSplit1, Line lineToSplit2, out HintData hintData)
    {
        hintData = null;

        Dot samePoint = null; // split!
        Dot point1 = null;
        Dot point2 = null;

        // Lines of different colors are never merged.
        if (lineToSplit1.color != lineToSplit2.color)
        {
            Debugger.Assert(false, "Reverse Step In Editor Is Not Valid!!!");
            return false;
        }

        // The four branches find the shared endpoint however each line is oriented; point1 and
        // point2 are the far ends.
        if (lineToSplit1.dot1.Equals(lineToSplit2.dot1))
        {
            samePoint = lineToSplit1.dot1;
            point1 = lineToSplit1.dot2;
            point2 = lineToSplit2.dot2;
        }
        else if (lineToSplit1.dot1.Equals(lineToSplit2.dot2))
        {
            samePoint = lineToSplit1.dot1;
            point1 = lineToSplit1.dot2;
            point2 = lineToSplit2.dot1;
        }
        else if (lineToSplit1.dot2.Equals(lineToSplit2.dot1))
        {
            samePoint = lineToSplit1.dot2;
            point1 = lineToSplit1.dot1;
            point2 = lineToSplit2.dot2;
        }
        else if (lineToSplit1.dot2.Equals(lineToSplit2.dot2))
        {
            samePoint = lineToSplit1.dot2;
            point1 = lineToSplit1.dot1;
            point2 = lineToSplit2.dot1;
        }
        else
        {
            return false;
        }

        int color = lineToSplit1.color;

        // hintData is filled before the collision checks, so it can be non-null even when the
        // method then returns false; callers should test the return value. Indices use y * width +
        // x.
        hintData = new HintData()
        {
            dstDotIndex = width * samePoint.y + samePoint.x,
            srcDotIndex1 = width * point1.y + point1.x,
            srcDotIndex2 = width * point2.y + point2.x,
            color = color
        };

        Line createdLine = new Line(lineToSplit1.color, point1, point2, this);
        // Dots the merged line passes over, as SplitToDot reports them; a same-colored line ending
        // on any of them rejects the merge.
        List<Dot> splitDotList = createdLine.SplitToDot(this, false);

        for (int i = 0; i < allLineList.Count; i++)
        {
            Line line = allLineList[i];

            if (line.IsMatch(lineToSplit1) || line.IsMatch(lineToSplit2))
            {
                // The two lines being merged are skipped, since the merged line shares their
                // endpoints.
                continue;
            }

            if (line.IsMatch(createdLine))
            {
                return false;
            }
            
            if (line.IsAcrossOrContains(this, createdLine))
            {
                return false;
            }

            Dot found = splitDotList.Find(item => (item.Equals(line.dot1) || item.Equals(line.dot2)) && color == line.color);
            if (found != null)
            {
                return false;
            }
        }

        if (Line.IsEqualInclination(lineToSplit1, lineToSplit2))
        {
            // in case of in the same slant
            return false;
        }
        
        // Removes every line matching either input, duplicates included, before adding the merged
        // line.
        allLineList.RemoveAll((Line line) => line.IsMatch(lineToSplit1));
        allLineList.RemoveAll((Line line) => line.IsMatch(lineToSplit2));
        allLineList.Add(createdLine);

        return true;
    }

    /// <summary>
    /// Applies a move: selectedLine (a–b) is replaced by a–released and b–released. toRemove and
    /// toCreate collect the net change in lines, commandData records the same change, and
    /// behaviourData records the move. Returns false with allLineList untouched when released is an
    /// endpoint of the line or IsImpossibleToStep finds a collision.
    /// </summary>
    public bool Step(Line selectedLine, Dot releasedDot, out List<Line> toRemove, out List<Line> toCreate, out CommandData commandData, out BehaviourData behaviourData)
    {
        toRemove = new List<Line>();
        toCreate = new List<Line>();

        commandData = new CommandData();
        behaviourData = new BehaviourData();

        // Endpoints are looked up on this board so the new lines share the board's own Dot
        // instances.
        Dot same = this[selectedLine.dot1.x, selectedLine.dot1.y];
        Dot notSame = this[selectedLine.dot2.x, selectedLine.dot2.y];
        Line createdLine1 = new Line(selectedLine.color, same, releasedDot, this);
        Line createdLine2 = new Line(selectedLine.color, notSame, releasedDot, this);

        if (selectedLine.dot1.Equals(releasedDot) || selectedLine.dot2.Equals(releasedDot))
        {
            return false;
        }

        List<Line> failLineList;

        if (IsImpossibleToStep(selectedLine, createdLine1, createdLine2, out failLineList))
        {
            return false;
        }

        behaviourData.SetData(selectedLine, releasedDot);

        allLineList.Remove(selectedLine);
        toRemove.Add(selectedLine);
        commandData.Remove(selectedLine);

        allLineList.Add(createdLine1);
        allLineList.Add(createdLine2);
        toCreate.Add(createdLine1);
        toCreate.Add(createdLine2);

        commandData.Create(createdLine1);
        commandData.Create(createdLine2);

        // 옆으로 뻗는 걸 처리한다.
        List<int> colorList = GetAllColorList();
        // Re-splits lines of every color at the dots CalculateReleasedDotList finds for that
        // color, as StepOnlySplit does, but also records each change.
        for (int j = 0; j < colorList.Count; ++j)
        {
            int color = colorList[j];

            List<Line> currentColorLineList = GetAllLineListByColor(allLineList, color);
            List<Dot> calculateDotList = CalculateReleasedDotList(currentColorLineList);

            List<Line> splitLineList;

            // Iterates a copy because allLineList changes inside the loop; the dot list is
            // computed once per color, before any split.
            List<Line> loopLineList = new List<Line>(currentColorLineList);
            for (int i = 0; i < loopLineList.Count; ++i)
            {
                Line line = loopLineList[i];

                bool splitted = line.SplitToLine(this, calculateDotList, out splitLineList);
                if (splitted)
                {
                    allLineList.Remove(line);

                    // A line created earlier in this same Step is taken out of toCreate and its
                    // creation cancelled, so it is never reported as both created and removed; any
                    // other split line is recorded as removed.
                    if (toCreate.Remove(line))
                    {
                        commandData.CancelCreating(line);
                    }
                    else
                    {
                        toRemove.Add(line);
                        commandData.Remove(line);
                    }

                    allLineList.AddRange(splitLineList);
                    toCreate.AddRange(splitLineList);
                    commandData.CreateList(splitLineList);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Dry run of Step that changes nothing and reports which new line would be invalid: 1 for
    /// selected.dot1–released, 2 for selected.dot2–released. Releasing on dot1 flags 1, since that
    /// line would start and end on the same dot; an empty result means both lines pass
    /// FindImpossibleCaseAll.
    /// </summary>
    public List<int> VirtualStep(Line selectedLine, Dot releasedDot)
    {
        List<int> changeableList = new List<int>();

        Dot same = this[selectedLine.dot1.x, selectedLine.dot1.y];
        Dot notSame = this[selectedLine.dot2.x, selectedLine.dot2.y];
        Line createdLine = new Line(selectedLine.color, same, releasedDot, this);
        Line createdLine2 = new Line(selectedLine.color, notSame, releasedDot, this);

        if (selectedLine.dot1.Equals(releasedDot))
        {
            changeableList.AddIfNotContains(1);
        }
        
        if (selectedLine.dot2.Equals(releasedDot))
        {
            changeableList.AddIfNotContains(2);
        }
        
        List<Line> failLineList;

        // FindImpossibleCaseAll tests both lines fully, so either or both can be flagged.
        if (FindImpossibleCaseAll(selectedLine, createdLine, createdLine2, out failLineList))
        {
            if (failLineList.Contains(createdLine))
            {
                changeableList.AddIfNotContains(1);
            }

            if (failLineList.Contains(createdLine2))
            {
                changeableList.AddIfNotContains(2);
            }
        }
        return changeableList;
    }

    // 옆으로 뻗는 걸 처리한다.
    public void StepOnlySplit()
    {
        // Splits the current lines of each color at that color's junction dots without recording
        // changes; LoadLevel calls it on the start lines. Iterates a copy because allLineList
        // changes during the loop.
        List<int> colorList = GetAllColorList();
        for (int i = 0; i < colorList.Count; ++i)
        {
            int color = colorList[i];
            List<Line> currentColorLineList = GetAllLineListByColor(allLineList, color);
            List<Line> loopLineList = new List<Line>(currentColorLineList);

            List<Dot> calculateDotList = CalculateReleasedDotList(currentColorLineList);

            List<Line> splitLineList;

            for (int j = 0; j < loopLineList.Count; ++j)
            {
                Line line = loopLineList[j];
                bool splitted = line.SplitToLine(this, calculateDotList, out splitLineList);
                if (splitted)
                {
                    allLineList.Remove(line);
                    allLineList.AddRange(splitLineList);
                }
            }
        }
    }
    
    /// <summary>
    /// Same split pass applied to a caller-owned list, which is changed in place; colors come from
    /// that list, not from allLineList.
    /// </summary>
    public void StepOnlySplit(List<Line> list)
    {
        List<int> colorList = list.Select(line => line.color).Distinct().ToList();
        for (int i = 0; i < colorList.Count; ++i)
        {
            int color = colorList[i];
            List<Line> currentColorLineList = GetAllLineListByColor(list, color);
            List<Line> loopLineList = new List<Line>(currentColorLineList);

            List<Dot> calculateDotList = CalculateReleasedDotList(currentColorLineList);

            List<Line> splitLineList;

            for (int j = 0; j < loopLineList.Count; ++j)
            {
                Line line = loopLineList[j];
                bool splitted = line.SplitToLine(this, calculateDotList, out splitLineList);
                if (splitted)
                {
                    list.Remove(line);
                    list.AddRange(splitLineList);
                }
            }
        }
    }

    /// <summary>
    /// Returns the dots where lines of one color must break: every endpoint of the given lines,
    /// plus each dot that SplitToDot reports for two or more of them.
    /// </summary>
    List<Dot> CalculateReleasedDotList(List<Line> lineList)
    {
        // All lines must share one color; a mismatch is only asserted, and the dots are still
        // computed.
        if (lineList.Count > 1)
        {
            int color = lineList[0].color;
            for (int j = 1; j < lineList.Count; ++j)
            {
                if (lineList[j].color != color)
                {
                    Debugger.Assert(false, "CalculateRelasedDotList.Color must be equal!!!");
                }
            }
        }

        List<Dot> resultList = new List<Dot>();
        // Counts how many lines' SplitToDot results contain each dot; this relies on Dot.Equals
        // and GetHashCode comparing coordinates.
        Dictionary<Dot, int> innerOverlapCheckMap = new Dictionary<Dot, int>();

        for (int i = 0; i < lineList.Count; ++i)
        {
            Dot dot1 = lineList[i].dot1;
            Dot dot2 = lineList[i].dot2;

            if (!resultList.Contains(dot1))
            {
                resultList.Add(dot1);
            }

            if (!resultList.Contains(dot2))
            {
                resultList.Add(dot2);
            }
        }

        for (int i = 0; i < lineList.Count; ++i)
        {
            List<Dot> splitdotList = lineList[i].SplitToDot(this, false);
            splitdotList.ForEach((splitDot) =>
            {
                if (!innerOverlapCheckMap.ContainsKey(splitDot))
                {
                    innerOverlapCheckMap.Add(splitDot, 1);
                }
                else
                {
                    innerOverlapCheckMap[splitDot] = innerOverlapCheckMap[splitDot] + 1;
                }
            });
        }

        Dictionary<Dot, int>.Enumerator enumerator = innerOverlapCheckMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int overlapCount = enumerator.Current.Value;

            // A dot counted once lies inside only one line, so it does not break anything; a count
            // of 2 or more adds it.
            if (overlapCount >= 2)
            {
                resultList.Add(enumerator.Current.Key);
            }
        }
        return resultList;
    }

    public List<int> GetAllColorList()
    {
        List<int> resultList = new List<int>();
        // Distinct colors of allLineList in first-seen order.
        this.allLineList.ForEach((line) =>
        {
            resultList.AddIfNotContains(line.color);
        });
        return resultList;
    }

    public List<Line> GetAllLineListByColor(List<Line> lineList, int color)
    {
        // Filters any given list, not only allLineList, keeping input order.
        List<Line> resultList = lineList.FindAll((line) => line.color == color);
        return resultList;
    }

    // In case of creating a line, any line can pass through the other line including soul body. 
    // So if anyone is stucked in either one of createdLine, it have to be failed.
    public bool IsImpossibleToStep(Line toIgnore, Line createdLine1, Line createdLine2, out List<Line> failLineList)
    {
        bool result = false;
        failLineList = new List<Line>();

        // Tests same-colored lines other than toIgnore against the new lines and stops at the
        // first conflict; the final check of the new lines against each other can then flag both.
        List<Line> ownLineList = GetAllLineListByColor(allLineList, toIgnore.color);
        for (int j = 0; j < ownLineList.Count; ++j)
        {
            Line ownLine = ownLineList[j];
            // Reference comparison: the line being replaced is still in allLineList during this
            // check.
            if (ownLine == toIgnore)
            {
                continue;
            }

            if (ownLine.IsAcrossOrContains(this, createdLine1))
            {
                result = true;
                if (!failLineList.Contains(createdLine1))
                {
                    failLineList.Add(createdLine1);
                }

                break;
            }
            else if (ownLine.IsAcrossOrContains(this, createdLine2))
            {
                result = true;
                if (!failLineList.Contains(createdLine2))
                {
                    failLineList.Add(createdLine2);
                }

                break;
            }
        }
        // A conflict between the two new lines flags both of them.
        if (createdLine1.IsAcrossOrContains(this, createdLine2))
        {
            result = true;
            if (!failLineList.Contains(createdLine1))
            {
                failLineList.Add(createdLine1);
            }

            if (!failLineList.Contains(createdLine2))
            {
                failLineList.Add(createdLine2);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Like IsImpossibleToStep, but it does not stop at the first conflict and tests both new lines
    /// against every same-colored line, so it reports every failing new line.
    /// </summary>
    public bool FindImpossibleCaseAll(Line toIgnore, Line createdLine1, Line createdLine2, out List<Line> failLineList)
    {
        bool result = false;
        failLineList = new List<Line>();

        List<Line> ownLineList = GetAllLineListByColor(allLineList, toIgnore.color);
        for (int j = 0; j < ownLineList.Count; ++j)
        {
            Line ownLine = ownLineList[j];
            if (ownLine == toIgnore)
            {
                continue;
            }

            // Reference checks skip testing a new line against the other new line here; that pair
            // is tested once below.
            if (createdLine2 != ownLine && ownLine.IsAcrossOrContains(this, createdLine1))
            {
                result = true;
                if (!failLineList.Contains(createdLine1))
                {
                    failLineList.Add(createdLine1);
                }
            }

            if (createdLine1 != ownLine && ownLine.IsAcrossOrContains(this, createdLine2))
            {
                result = true;
                if (!failLineList.Contains(createdLine2))
                {
                    failLineList.Add(createdLine2);
                }
            }
        }
        if (createdLine1.IsAcrossOrContains(this, createdLine2))
        {
            result = true;
            if (!failLineList.Contains(createdLine1))
            {
                failLineList.Add(createdLine1);
            }

            if (!failLineList.Contains(createdLine2))
            {
                failLineList.Add(createdLine2);
            }
        }
        return result;
    }

    /// <summary>
    /// Releases view objects before clearing the model: each Dot's DotObjects and each Line's
    /// lineObject are abandoned, dot connection lists are emptied, then Clear drops the grid and
    /// lines.
    /// </summary>
    public void Destroy()
    {
        if (dotArray != null)
        {
            // GetLength(0) is the row count and GetLength(1) the column count; the nested loops
            // visit every cell either way.
            int width = dotArray.GetLength(0);
            int height = dotArray.GetLength(1);
            for (int i = 0; i < width; ++i)
            {
                for (int j = 0; j < height; ++j)
                {
                    if (dotArray[i, j] == null)
                    {
                        continue;
                    }
                    if (dotArray[i, j].dotObject != null)
                    {
                        // Abandon on a DotObject also clears the matching field of its Dot when
                        // that object's dot field points back to it.
                        dotArray[i, j].dotObject.Abandon();
                    }
                    if (dotArray[i, j].fixedDotObject != null)
                    {
                        dotArray[i, j].fixedDotObject.Abandon();
                    }
                    dotArray[i, j].connectedLineList.Clear();
                }
            }
        }
        
        allLineList.ForEach(
            (line) =>
            {
                if (line != null && line.lineObject != null)
                {
                    line.lineObject.Abandon();
                }
            });
        Clear();
    }

    /// <summary>
    /// True when every current line has a counterpart in list with the same color and endpoints,
    /// found by PuzzleUtil.FindLine.
    /// </summary>
    public bool IsMatchCompletely(List<Line> list)
    {
        for (int i = 0; i < allLineList.Count; i++)
        {
            Dot dot1 = allLineList[i].dot1;
            Dot dot2 = allLineList[i].dot2;

            Line findLine = PuzzleUtil.FindLine(list, allLineList[i].color, dot1.x, dot1.y, dot2.x, dot2.y);

            if (findLine == null)
            {
                return false;
            }
        }

        // The count check catches extra lines in list that the per-line lookup alone would miss.
        return list.Count == allLineList.Count;
    }

    /// <summary>
    /// Compares the answer lines of both boards' loaded levels, not their current lines. Each side
    /// is split and deduplicated, every segment of this board's answer must IsMatch one of the
    /// other's, and the counts must be equal. Both boards need loadedLevel set, which LoadLevel
    /// does and LoadPreviewOfLevel does not.
    /// </summary>
    public bool IsMatchAnswer(Board board)
    {
        List<Line> periodAnswerList = board.DrawAnswerLine(board.loadedLevel);
        List<Line> periodRemovedList = board.LoadAllSplitLineListAndRemoveOverlaps(periodAnswerList);

        List<Line> answerList = DrawAnswerLine(loadedLevel);
        List<Line> removedList = LoadAllSplitLineListAndRemoveOverlaps(answerList);

        for (int i = 0; i < removedList.Count; ++i)
        {
            Line answer = removedList[i];

            int index = periodRemovedList.FindIndex(current => current.IsMatch(answer));

            if (index < 0)
            {
                return false;
            }
        }
        return periodRemovedList.Count == removedList.Count;
    }
}

using System.Collections.Generic;
using Data;

// The level's hint steps (line between two dots -> onto a dot), in order from its start lines to its answer.
public class Solution
{
    public List<HintData> hintDataList = new List<HintData>();

    public void LoadLevelByBoard(Board board, Level level)
    {
        hintDataList = new List<HintData>(level.hintDataArray ?? new HintData[0]);
    }

    public void Reset()
    {
        hintDataList.Clear();
    }

    // The board shows the answer picture: the same colour strokes between neighbouring dots, however split.
    public bool IsMatchAnswer(Board board)
    {
        return IsSamePicture(board, board.allLineList, board.DrawAnswerLine(board.loadedLevel));
    }

    // Finds the index of the next hint step to play on the board; false if the hints can't lead it to the answer.
    // skipDoneSteps: a hint whose line is gone from the board counts as played (steps taken out of order);
    // otherwise every hint from the index on must play, in order.
    public bool Simulation(Board board, out int hintDataIndex, bool skipDoneSteps = true)
    {
        for (int start = 0; start <= hintDataList.Count; ++start)
        {
            Board copy = Copy(board);
            hintDataIndex = hintDataList.Count;
            int i = start;
            for (; i < hintDataList.Count; ++i)
            {
                HintData hint = hintDataList[i];
                int w = copy.width;
                Line line = copy.FindLine(hint.color, hint.srcDotIndex1 % w, hint.srcDotIndex1 / w, hint.srcDotIndex2 % w, hint.srcDotIndex2 / w);
                if (line == null && skipDoneSteps)
                {
                    continue;
                }
                List<Line> removed, created;
                CommandData commandData;
                BehaviourData behaviourData;
                if (line == null || !copy.Step(line, copy[hint.dstDotIndex % w, hint.dstDotIndex / w], out removed, out created, out commandData, out behaviourData))
                {
                    break;
                }
                hintDataIndex = System.Math.Min(hintDataIndex, i);
            }
            if (i == hintDataList.Count && IsMatchAnswer(copy))
            {
                return true;
            }
            if (skipDoneSteps)
            {
                break;
            }
        }
        hintDataIndex = -1;
        return false;
    }

    static bool IsSamePicture(Board board, List<Line> lineList, List<Line> otherList)
    {
        List<Line> splitList = board.LoadAllSplitLineList(lineList);
        List<Line> otherSplitList = board.LoadAllSplitLineList(otherList);
        return splitList.TrueForAll(line => otherSplitList.Exists(line.IsMatch)) && otherSplitList.TrueForAll(line => splitList.Exists(line.IsMatch));
    }

    static Board Copy(Board board)
    {
        Board copy = new Board();
        copy.LoadLevel(board.loadedLevel);
        copy.allLineList = board.allLineList.ConvertAll(line => new Line(line.color, copy[line.dot1.x, line.dot1.y], copy[line.dot2.x, line.dot2.y], copy));
        return copy;
    }
}

using System.Collections.Generic;
using System.Linq;
using Data;

public class PuzzleTests
{
    static Level MakeLevel(int width, int height, int[][] start, int[][] answer, int color = 1)
    {
        System.Func<int[][], DrawPoint[]> points = lines => lines.Select(line => new DrawPoint { value = color, drawPointArray = line }).ToArray();
        return new Level { width = width, height = height, startPointArray = points(start), answerPointArray = points(answer) };
    }

    static Board Load(Level level, out Solution solution)
    {
        var board = new Board();
        board.LoadLevel(level);
        solution = new Solution();
        solution.LoadLevelByBoard(board, level);
        return board;
    }

    static bool Step(Board board, Line line, int x, int y, out CommandData commandData)
    {
        List<Line> removed, created;
        BehaviourData behaviourData;
        return board.Step(line, board[x, y], out removed, out created, out commandData, out behaviourData);
    }

    static bool Step(Board board, int color, int x1, int y1, int x2, int y2, int x, int y)
    {
        CommandData commandData;
        Line line = board.FindLine(color, x1, y1, x2, y2);
        Assert.NotNull(line);
        return Step(board, line, x, y, out commandData);
    }

    static bool Play(Board board, HintData hint)
    {
        int w = board.width;
        return Step(board, hint.color, hint.srcDotIndex1 % w, hint.srcDotIndex1 / w, hint.srcDotIndex2 % w, hint.srcDotIndex2 / w, hint.dstDotIndex % w, hint.dstDotIndex / w);
    }

    [Fact]
    public void EveryShippedLevelSolvesByItsHintsAndMatchesOnlyAtTheEnd()
    {
        Package[] packages = DataContainer<Root>.Data.packageArray;
        foreach (string name in new[] { "Oak", "Spruce", "Pine", "Maple", "Bamboo" })
        {
            Package package = packages.Single(p => p.packageName == name);
            Assert.Equal(name == "Spruce" ? 31 : 3, package.levelArray.Length);
            Assert.Single(package.levelArray, level => level.canBeReceivedGift);
            Assert.Equal(name == "Bamboo", package.levelArray.All(level => level.IsTwoColor()));
        }
        foreach (Level level in packages.SelectMany(p => p.levelArray))
        {
            Solution solution;
            Board board = Load(level, out solution);
            Assert.NotEmpty(solution.hintDataList);
            for (int k = 0; k < solution.hintDataList.Count; k++)
            {
                int index;
                Assert.False(solution.IsMatchAnswer(board), level.key);
                Assert.True(solution.Simulation(board, out index) && index == k, level.key + " hint " + k);
                Assert.True(solution.Simulation(board, out index, false) && index == k, level.key + " hint " + k);
                Assert.True(Play(board, solution.hintDataList[k]), level.key + " step " + k);
            }
            Assert.True(solution.IsMatchAnswer(board), level.key);
        }
    }

    [Fact]
    public void StepsThatCrossOrOverlapTheirOwnColourAreRefusedOtherColoursMayCross()
    {
        // 5x5: a line across the middle row, a short line on the top row, and one of colour 3 along row 1.
        var level = MakeLevel(5, 5, new[] { new[] { 10, 14 }, new[] { 1, 3 } }, new[] { new[] { 10, 14 } });
        level.startPointArray = level.startPointArray.Append(new DrawPoint { value = 3, drawPointArray = new[] { 5, 9 } }).ToArray();
        Solution solution;
        Board board = Load(level, out solution);
        var before = board.allLineList.ToList();

        Assert.False(Step(board, 1, 1, 0, 3, 0, 3, 0));    // onto its own end
        Assert.False(Step(board, 1, 1, 0, 3, 0, 2, 4));    // the new lines would cross the middle row
        Assert.False(Step(board, 1, 1, 0, 3, 0, 4, 0));    // onto its own extension: the new lines overlap
        Assert.Equal(before, board.allLineList);

        Assert.True(Step(board, 1, 1, 0, 3, 0, 2, 2));     // crosses the colour 3 line only
        Assert.NotNull(board.FindLine(1, 1, 0, 2, 2));
        Assert.NotNull(board.FindLine(3, 0, 1, 4, 1));
    }

    [Fact]
    public void StepSplitsLinesAtNewEndsAndItsCommandUndoesIt()
    {
        // A bottom row line, a short line ending at (1,2), and the top line dragged onto (2,4):
        // (0,0)-(2,4) passes the end (1,2) and splits there; the bottom row splits at (2,4).
        var level = MakeLevel(5, 5, new[] { new[] { 0, 4 }, new[] { 20, 24 }, new[] { 11, 15 } }, new[] { new[] { 0, 4 } });
        Solution solution;
        Board board = Load(level, out solution);
        var before = board.allLineList.ToList();
        Line top = board.FindLine(1, 0, 0, 4, 0), bottom = board.FindLine(1, 0, 4, 4, 4);

        CommandData command;
        Assert.True(Step(board, top, 2, 4, out command));
        foreach (var ends in new[] { new[] { 0, 0, 1, 2 }, new[] { 1, 2, 2, 4 }, new[] { 4, 0, 2, 4 }, new[] { 0, 4, 2, 4 }, new[] { 2, 4, 4, 4 }, new[] { 1, 2, 0, 3 } })
        {
            Assert.NotNull(board.FindLine(1, ends[0], ends[1], ends[2], ends[3]));
        }
        Assert.Equal(6, board.allLineList.Count);
        Assert.Equal(new[] { top, bottom }, command.removedListAtThisTime);
        Assert.Equal(5, command.createdListAtThisTime.Count);
        Assert.True(command.createdListAtThisTime.All(board.allLineList.Contains));

        board.allLineList.RemoveAll(command.createdListAtThisTime.Contains);
        board.allLineList.AddRange(command.removedListAtThisTime);
        Assert.Equal(before.OrderBy(l => l.ToString()), board.allLineList.OrderBy(l => l.ToString()));
    }

    [Fact]
    public void AnswerIsThePictureOfStrokesInTheirColourHoweverSplit()
    {
        // Answer (0,0)-(4,2) passes the dot (2,1): the board's two halves show the same picture.
        var level = MakeLevel(5, 3, new[] { new[] { 0, 7 }, new[] { 7, 14 } }, new[] { new[] { 0, 14 } });
        Solution solution;
        Board board = Load(level, out solution);
        Assert.True(solution.IsMatchAnswer(board));

        board.allLineList.Add(new Line(1, board[0, 2], board[1, 2], board));
        Assert.False(solution.IsMatchAnswer(board));
        board.allLineList.RemoveAt(2);
        board.allLineList.ForEach(line => line.color = 3);
        Assert.False(solution.IsMatchAnswer(board));
    }

    [Fact]
    public void HintFindsTheNextStepAfterStepsOutOfOrderButNotAfterAWrongStep()
    {
        Level level = DataContainer<Root>.Data.FindLevel("Bamboo", 0);
        Solution solution;
        Board board = Load(level, out solution);
        int index;

        // The second hint (the other colour) first: the hint shows the first; undo wants the hints in order.
        Assert.True(Play(board, solution.hintDataList[1]));
        Assert.True(solution.Simulation(board, out index));
        Assert.Equal(0, index);
        Assert.False(solution.Simulation(board, out index, false));

        // A wrong step of the first hint's line: no hint leads on, and no match.
        HintData hint = solution.hintDataList[0];
        int w = board.width;
        Assert.True(Step(board, hint.color, hint.srcDotIndex1 % w, hint.srcDotIndex1 / w, hint.srcDotIndex2 % w, hint.srcDotIndex2 / w, 2, 2));
        Assert.False(solution.Simulation(board, out index));
        Assert.Equal(-1, index);
        Assert.False(solution.Simulation(board, out index, false));
        Assert.False(solution.IsMatchAnswer(board));
    }

    [Fact]
    public void BasicTutorialLevelsTakeTheStepsItGuidesAndOnlyTheLineItAllows()
    {
        Solution solution;
        // Step 0: the line whose middle is (1,1) onto (1,0) clears Lesson 0.
        Board board = Load(DataContainer<Root>.Data.FindLevel("Lesson", 0), out solution);
        Assert.True(Step(board, 1, 0, 1, 2, 1, 1, 0));
        Assert.True(solution.IsMatchAnswer(board));

        // Steps 1 and 2 of Lesson 1: the line found on row 1, then on row 3, each onto (1,2).
        board = Load(DataContainer<Root>.Data.FindLevel("Lesson", 1), out solution);
        Line first = board.allLineList.Find(o => o.dot1.y == 1 || o.dot2.y == 1);
        Line second = board.allLineList.Find(o => o.dot1.y == 3 || o.dot2.y == 3);
        GameConfiguration.AllowDragOnlyOneLine(first);
        Assert.True(GameConfiguration.IsMatchAllowedLine(first));
        Assert.False(GameConfiguration.IsMatchAllowedLine(second));

        CommandData command;
        Assert.True(Step(board, first, 1, 2, out command));
        Assert.False(solution.IsMatchAnswer(board));
        GameConfiguration.AllowDragOnlyOneLine(board.allLineList.Find(o => o.dot1.y == 3 || o.dot2.y == 3));
        Assert.True(GameConfiguration.IsMatchAllowedLine(second));
        Assert.True(Step(board, second, 1, 2, out command));
        Assert.True(solution.IsMatchAnswer(board));

        GameConfiguration.AllowDragOnlyOneLine(null);
        Assert.True(GameConfiguration.IsMatchAllowedLine(first));
    }
}

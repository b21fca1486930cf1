/*
 * Grid helpers: finding a line of a given colour between two points in either order, taking an
 * absolute value, and computing a greatest common divisor.
 */
using System.Collections.Generic;

public static class PuzzleUtil
{
    public static Line FindLine(List<Line> lineList, int color, int x1, int y1, int x2, int y2)
    {
        return lineList.Find(line => line.color == color
            && ((line.dot1.x == x1 && line.dot1.y == y1 && line.dot2.x == x2 && line.dot2.y == y2)
                || (line.dot1.x == x2 && line.dot1.y == y2 && line.dot2.x == x1 && line.dot2.y == y1)));
    }

    public static int ToAbs(int value)
    {
        return value < 0 ? -value : value;
    }

    /// <summary>
    /// Euclid's method: (12, 8) becomes (8, 4), then (4, 0), which gives 4.
    /// </summary>
    public static int CalculateGcd(int a, int b)
    {
        return b == 0 ? a : CalculateGcd(b, a % b);
    }
}

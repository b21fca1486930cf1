/*
 * Models a colored segment between two board dots and the geometry the puzzle needs on it. It
 * matches endpoints with or without color, tests for parallel and crossing lines with integer
 * cross products, and lists the grid dots lying on the segment. SplitToDot walks the lattice
 * points between the ends and hands vertical and horizontal lines to SplitParallelLineToDot. Both
 * SplitToLine overloads cut the segment at those dots. The lineObject field links to the pooled
 * view, and LineObject.Abandon clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Line
{
    /// <summary>
    /// Color index; the matching and crossing tests treat lines with different values as distinct.
    /// </summary>
    public int color;
    public LineObject lineObject;
    public Dot dot1;
    public Dot dot2;

    /// <summary>
    /// The board argument is not stored, and lineObject starts unset.
    /// </summary>
    public Line(int colorIndex, Dot dot1, Dot dot2, Board board)
    {
        this.dot1 = dot1;
        this.dot2 = dot2;
        this.color = colorIndex;
    }

    /// <summary>
    /// True when dx equals dy, so only for slope +1 or zero length: (0,0)-(2,2) gives 2 == 2, while
    /// (0,2)-(2,0) gives 2 against -2 and is false.
    /// </summary>
    public bool SlopeIsOne { get { return dot2.x - dot1.x == dot2.y - dot1.y; } }
    /// <summary>
    /// The squares are summed as int before the float square root; (0,0)-(3,4) gives sqrt(25) = 5.
    /// </summary>
    public float Magnitude { get { return Mathf.Sqrt((dot1.x - dot2.x) * (dot1.x - dot2.x) + (dot1.y - dot2.y) * (dot1.y - dot2.y)); } }

    /// <summary>
    /// Matches the endpoints in either direction and ignores color.
    /// </summary>
    public bool IsMatchWithoutColor(Line other)
    {
        return this.IsMatch(other.dot1, other.dot2);
    }

    public bool IsMatch(Line other)
    {
        if (this.IsMatch(other.dot1, other.dot2) == false)
            return false;

        return this.color == other.color;
    }

    /// <summary>
    /// Compares endpoints with Dot.Equals in both orders, so A-B matches B-A.
    /// </summary>
    bool IsMatch(Dot otherDot1, Dot otherDot2)
    {
        if (dot1.Equals(otherDot1) && dot2.Equals(otherDot2))
            return true;
        if (dot1.Equals(otherDot2) && dot2.Equals(otherDot1))
            return true;

        return false;
    }

    /// <summary>
    /// Returns the grid dots strictly between the ends, plus the ends when includeBound is set;
    /// diagonals come out ordered by increasing x.
    /// </summary>
    public List<Dot> SplitToDot(Board board, bool includeBound = false)
    {
        List<Dot> result = new List<Dot>();
        if (dot1.x == dot2.x || dot1.y == dot2.y)
        {
            return SplitParallelLineToDot(board, includeBound);
        }

        int xAbs = PuzzleUtil.ToAbs(dot1.x - dot2.x);
        int yAbs = PuzzleUtil.ToAbs(dot1.y - dot2.y);
        // With |dx| or |dy| of 1, no lattice point lies strictly between the ends, so only the
        // bounds are returned, and only if requested.
        if (xAbs < 2 || yAbs < 2)
        {
            if (includeBound == true)
            {
                result.Add(dot1);
                result.Add(dot2);
            }

            return result;
        }

        // xDot is the end with the larger x and yDot the end with the smaller x; the walk starts
        // at yDot.
        Dot xDot = dot1.x > dot2.x ? dot1 : dot2;
        Dot yDot = dot1.x < dot2.x ? dot1 : dot2;

        // gcd로 단위길이 구하기
        int gcd = PuzzleUtil.CalculateGcd(xDot.x - yDot.x, PuzzleUtil.ToAbs(xDot.y - yDot.y));
        // Steps by the deltas divided by the gcd. For (0,0)-(4,2) the gcd is 2 and the step is
        // (2,1), so the walk adds board[2,1] and then stops at x = 4. For (0,0)-(3,2) the step is
        // (3,2) and nothing is added.
        int x = yDot.x;
        int y = yDot.y;
        int xOffset = (xDot.x - yDot.x) / gcd;
        int yOffset = (xDot.y - yDot.y) / gcd;

        if (includeBound == true)
        {
            result.Add(yDot);
        }

        while (true)
        {
            x += xOffset;
            y += yOffset;

            // Stops once x reaches xDot.x, so the far end is never added inside the loop.
            if (x > yDot.x + xAbs - 1)
                break;

            result.Add(board[x, y]);
        }

        if (includeBound == true)
        {
            result.Add(xDot);
        }

        return result;
    }

    /// <summary>
    /// A zero cross product of the two direction vectors means the lines are parallel or collinear,
    /// in either direction. For example, (0,0)-(2,1) and (5,5)-(1,3) give 2*(-2) - 1*(-4) = 0. A
    /// zero-length line always counts as equal.
    /// </summary>
    public static bool IsEqualInclination(Line line1, Line line2)
    {
        int pointAX = line1.dot1.x;
        int pointAY = line1.dot1.y;
        int pointBX = line1.dot2.x;
        int pointBY = line1.dot2.y;

        int pointCX = line2.dot1.x;
        int pointCY = line2.dot1.y;
        int pointDX = line2.dot2.x;
        int pointDY = line2.dot2.y;

        int ccw3 = (pointBX - pointAX) * (pointDY - pointCY) - (pointBY - pointAY) * (pointDX - pointCX);

        if (ccw3 == 0)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// True when two same-colored segments cross at a point strictly inside both, or lie on one
    /// line and overlap by more than a shared endpoint.
    /// </summary>
    public static bool IsAcrossOrContains(Line line1, Line line2)
    {
        // 선이름이 다르면 어차피 다른선 이므로 체크하지 않는다.
        if (line1.color != line2.color)
            return false;

        int pointAX = line1.dot1.x;
        int pointAY = line1.dot1.y;
        int pointBX = line1.dot2.x;
        int pointBY = line1.dot2.y;
        int pointCX = line2.dot1.x;
        int pointCY = line2.dot1.y;
        int pointDX = line2.dot2.x;
        int pointDY = line2.dot2.y;

        int ccw3 = (pointBX - pointAX) * (pointDY - pointCY) - (pointBY - pointAY) * (pointDX - pointCX);

        // Parallel case: C must lie on the line through A and B. The extents are then compared on
        // y for a vertical line and on x otherwise.
        if (ccw3 == 0)
        {
            if ((pointBY - pointAY) * (pointCX - pointAX) != (pointCY - pointAY) * (pointBX - pointAX))
                return false;
            if (pointBX == pointAX && pointBX == pointCX)
            {
                int aY1 = Mathf.Min(pointAY, pointBY);
                int aY2 = Mathf.Max(pointAY, pointBY);
                int bY1 = Mathf.Min(pointCY, pointDY);
                int bY2 = Mathf.Max(pointCY, pointDY);

                // Identical ranges, or any endpoint strictly inside the other range, count as
                // overlap; ranges [0,2] and [2,4] only touch, so they return false.
                if (aY1 == bY1 && aY2 == bY2)
                {
                    return true;
                }

                if (aY1 > bY1 && aY1 < bY2)
                {
                    return true;
                }
                if (aY2 > bY1 && aY2 < bY2)
                {
                    return true;
                }
                if (bY1 > aY1 && bY1 < aY2)
                {
                    return true;
                }
                if (bY2 > aY1 && bY2 < aY2)
                {
                    return true;
                }
            }
            else
            {
                int aX1 = Mathf.Min(pointAX, pointBX);
                int aX2 = Mathf.Max(pointAX, pointBX);
                int bX1 = Mathf.Min(pointCX, pointDX);
                int bX2 = Mathf.Max(pointCX, pointDX);

                if (aX1 == bX1 && aX2 == bX2)
                {
                    return true;
                }

                if (aX1 > bX1 && aX1 < bX2)
                {
                    return true;
                }
                if (aX2 > bX1 && aX2 < bX2)
                {
                    return true;
                }
                if (bX1 > aX1 && bX1 < aX2)
                {
                    return true;
                }
                if (bX2 > aX1 && bX2 < aX2)
                {
                    return true;
                }
            }

            return false;
        }

        // ccw1/ccw3 and ccw2/ccw3 give the intersection's position along AB and along CD; both
        // must lie strictly between 0 and 1.
        int ccw1 = (pointCX - pointAX) * (pointDY - pointCY) - (pointCY - pointAY) * (pointDX - pointCX);
        int ccw2 = (pointCX - pointAX) * (pointBY - pointAY) - (pointCY - pointAY) * (pointBX - pointAX);

        // A value of zero or equal to ccw3 puts the crossing exactly at an endpoint, which does
        // not count.
        if (ccw1 == 0 || ccw1 == ccw3)
            return false;
        if (ccw2 == 0 || ccw2 == ccw3)
            return false;

        // A ratio lies in (0,1) when its value has the same sign as ccw3 and a smaller magnitude.
        // For example, (0,0)-(2,2) against (0,2)-(2,0) gives ccw3 = -8 and ccw1 = ccw2 = -4, so
        // both ratios are 0.5 and the result is true.
        bool isReverse = (ccw3 < 0);

        if (ccw1 * ccw3 < 0)
            return false;
        if (isReverse == true && ccw1 < ccw3)
            return false;
        if (isReverse == false && ccw1 > ccw3)
            return false;

        if (ccw2 * ccw3 < 0)
            return false;
        if (isReverse == true && ccw2 < ccw3)
            return false;
        if (isReverse == false && ccw2 > ccw3)
            return false;

        return true;
    }

    /// <summary>
    /// Cuts the line at its interior dots that appear in pivotDotList, in SplitToDot order. It
    /// returns false with an empty list when there is no interior dot or none is a pivot. For the
    /// vertical line (0,0)-(0,4) with pivot (0,2), the result is (0,0)-(0,2) and (0,4)-(0,2); the
    /// last piece has the far end as dot1.
    /// </summary>
    public bool SplitToLine(Board board, List<Dot> pivotDotList, out List<Line> resultList)
    {
        resultList = new List<Line>();
        List<Dot> dotList = SplitToDot(board, true);
        if (dotList.Count < 3)
            return false;

        List<Dot> pivotList = new List<Dot>();
        // Skips the first and last entries so that only interior dots can become pivots.
        for (int i = 1; i < dotList.Count - 1; i++)
        {
            if (pivotDotList.Contains(dotList[i]) == true)
                pivotList.Add(dotList[i]);
        }

        if (pivotList.Count < 1)
            return false;

        for (int i = 0; i < pivotList.Count - 1; i++)
            resultList.Add(new Line(color, pivotList[i], pivotList[i + 1], board));

        resultList.Insert(0, new Line(color, dotList[0], pivotList[0], board));
        resultList.Add(new Line(color, dotList[dotList.Count - 1], pivotList[pivotList.Count - 1], board));
        return true;
    }

    /// <summary>
    /// Joins each consecutive pair of dots. With includeBound these are unit pieces covering the
    /// whole line; without it, only the pieces between interior dots. Fewer than two dots give an
    /// empty list.
    /// </summary>
    public List<Line> SplitToLine(Board board, bool includeBound)
    {
        List<Line> resultList = new List<Line>();
        List<Dot> dotList = this.SplitToDot(board, includeBound);
        for (int i = 0; i < dotList.Count - 1; i++)
            resultList.Add(new Line(color, dotList[i], dotList[i + 1], board));

        return resultList;
    }

    List<Dot> SplitParallelLineToDot(Board board, bool includeBound)
    {
        List<Dot> result = new List<Dot>();
        // Only vertical or horizontal lines are handled here.
        if (dot1.x != dot2.x && dot1.y != dot2.y)
        {
            Debugger.Assert(false, "invalid access : SplitParallelLineToDot");
            return result;
        }

        int fixedValue;
        int a, b;

        // The vertical branch also takes the zero-length case and orders dots by increasing y; the
        // else branch orders horizontal lines by increasing x.
        if (dot1.x == dot2.x)
        {
            fixedValue = dot1.x;
            Dot aDot, bDot;
            if (dot1.y > dot2.y)
            {
                aDot = dot1;
                a = dot1.y;
                bDot = dot2;
                b = dot2.y;
            }
            else
            {
                aDot = dot2;
                a = dot2.y;
                bDot = dot1;
                b = dot1.y;
            }

            if (includeBound == true)
            {
                result.Add(bDot);
            }

            for (int y = b + 1; y < a; y++)
            {
                result.Add(board[fixedValue, y]);
            }

            if (includeBound == true)
            {
                result.Add(aDot);
            }

            return result;
        }
        else
        {
            fixedValue = dot1.y;

            Dot sDot, lDot;
            if (dot1.x < dot2.x)
            {
                sDot = dot1;
                b = dot1.x;
                lDot = dot2;
                a = dot2.x;
            }
            else
            {
                sDot = dot2;
                b = dot2.x;
                lDot = dot1;
                a = dot1.x;
            }

            if (includeBound == true)
            {
                result.Add(sDot);
            }

            for (int x = b + 1; x < a; x++)
            {
                result.Add(board[x, fixedValue]);
            }

            if (includeBound == true)
            {
                result.Add(lDot);
            }

            return result;
        }
    }

    /// <summary>
    /// The board argument is not used; this line becomes line1 in the static test.
    /// </summary>
    public bool IsAcrossOrContains(Board board, Line other)
    {
        return IsAcrossOrContains(this, other);
    }

    public override string ToString()
    {
        // Formats the line as [x1,y1],[x2,y2].
        return "[" + dot1.x + "," + dot1.y + "],[" + dot2.x + "," + dot2.y + "]";
    }
}

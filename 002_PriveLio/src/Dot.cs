/*
 * Grid cell holding coordinates, the DotObject views shown for it and the lines connected to it;
 * two Dots are equal when their coordinates match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dot
{
    public int value;
    public int x;
    public int y;

    public DotObject dotObject;
    public DotObject fixedDotObject;

    public List<Line> connectedLineList = new List<Line>();

    public Dot(int xPos, int yPos)
    {
        this.x = xPos;
        this.y = yPos;
    }

    public override string ToString()
    {
        return x + "," + y;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Dot))
        {
            return false;
        }

        var other = obj as Dot;
        return x == other.x && y == other.y;
    }

    public override int GetHashCode()
    {
        // Consistent with Equals, since equal coordinates give equal hashes; for example (2,3)
        // gives 2051.
        return x * 1024 + y;
    }

}

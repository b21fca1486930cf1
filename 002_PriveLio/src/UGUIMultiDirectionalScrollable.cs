/*
 * Abstract base for components that scroll to a cell by outer and inner index.
 */
using UnityEngine;
using PriveLio;

public abstract class UGUIMultiDirectionalScrollable : CachedMonoBehaviour
{
    public abstract void ScrollCellIndex(int outerIdx, int innerIdx);
}

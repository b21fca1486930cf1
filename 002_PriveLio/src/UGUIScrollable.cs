/*
 * Abstract base for components that scroll to a cell by a single index.
 */
using UnityEngine;
using PriveLio;

public abstract class UGUIScrollable : CachedMonoBehaviour
{
    public abstract void ScrollCellIndex(int idx);
}

/*
 * One option in the line select list, holding a reused line object and the color and index it
 * shows.
 */
using UnityEngine;

public class IngameLineSelectContainer : CachedMonoBehaviour
{
    public PlaySceneHandler playSceneHandler;
    public Transform tfmLineParent;

    LineObject __lineObject;

    public GameObject objCheckMark;

    public int Color { get; set; }

    public int Index { get; set; }

    public void SetItem(int inventoryIndex, int index)
    {

        // The line object is fetched once and reused on later calls.
        if (null == __lineObject)
        {
            __lineObject
                = LineObject.GetOrCreateItem(2, "LineSelect", tfmLineParent);
        }

        __lineObject.TfmCached.localPosition = Vector3.zero;
        __lineObject.SetItemInfo(inventoryIndex);
        Color = inventoryIndex;
        Index = index;
    }

    public void HandleOnClickContainer()
    {
        // Closes the list, checks this option by its index, then asks the scene to change color.
        playSceneHandler.ingameLineSelectRoot.HandleOnClickBackground();
        playSceneHandler.ingameLineSelectRoot.Value = Index;
        playSceneHandler.HandleOnClickChangeColorButton();
    }
}

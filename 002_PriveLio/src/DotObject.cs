/*
 * Displays one board dot as a pooled UI item. GetOrCreateItem takes an instance from PrefabRoot
 * under the "DotObject" key and resets its per-use state, and SetItemInfo picks the color sprites.
 * Each Show method turns on exactly one of four child objects, and Hide turns all four off.
 * Abandon returns the item through the base class and unlinks it from its Dot, and ClearAll
 * abandons every item under the same key.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DotObject : RecycledPrefab
{
    [Header("")]
    public Dot dot;

    public TextMeshProUGUI lblCount;

    public GameObject objDot;

    public GameObject objFixed;

    public Image sprFixed;

    public GameObject objMiniMap;


    public GameObject objDotEmpty;

    public Image sprEmpty;

    public RectTransform rtfmDot;

    [Header("Link Directly")]
    public Sprite[] emptyDotSpriteArray;

    public Sprite[] fixedDotSpriteArray;

    [System.NonSerialized]
    public Vector3 cachedScreenSpacePos;
    
    [System.NonSerialized]
    public bool allowSearchCursorTarget = true;

    public static DotObject GetOrCreateItem(string alias, Transform tfmParent)
    {
        bool showLabel = true;
        DotObject dotObject = PrefabRoot.GetItem("DotObject", alias, tfmParent) as DotObject;
        
        // The count label shows only when GameConfiguration.IsDebugMode is true.
        CBUtility.SetActiveOptimizely(dotObject.lblCount.gameObject, GameConfiguration.IsDebugMode == showLabel);

        // PrefabRoot may hand back a reused item, so cursor search and scale are reset here.
        dotObject.allowSearchCursorTarget = true;
        dotObject.TfmCached.localScale = Vector3.one;

        return dotObject;
    }

    protected override void InitializeOnLoad()
    {
        base.InitializeOnLoad();
    }

    public void CachingScreenSpacePosition(Camera targetCamera)
    {
        // cachedScreenSpacePos is only as current as the last call to this method.
        cachedScreenSpacePos = CBUtility.RectTransformToScreenSpace(RtfmCached, targetCamera);
    }

    public void SetItemInfo(int color)
    {
        // color indexes both sprite arrays, so it must be below each array's length.
        sprEmpty.sprite = emptyDotSpriteArray[color];
        sprFixed.sprite = fixedDotSpriteArray[color];
    }

    public void ShowDot()
    {
        CBUtility.SetActiveOptimizely(objDot, true);
        CBUtility.SetActiveOptimizely(objFixed, false);
        CBUtility.SetActiveOptimizely(objMiniMap, false);
        CBUtility.SetActiveOptimizely(objDotEmpty, false);
    }

    public void ShowFixedDot()
    {
        CBUtility.SetActiveOptimizely(objDot, false);
        CBUtility.SetActiveOptimizely(objFixed, true);
        CBUtility.SetActiveOptimizely(objMiniMap, false);
        CBUtility.SetActiveOptimizely(objDotEmpty, false);
    }

    public void ShowMinimapDot()
    {
        CBUtility.SetActiveOptimizely(objDot, false);
        CBUtility.SetActiveOptimizely(objFixed, false);
        CBUtility.SetActiveOptimizely(objMiniMap, true);
        CBUtility.SetActiveOptimizely(objDotEmpty, false);
    }

    public void ShowEmptyDot()
    {
        CBUtility.SetActiveOptimizely(objDot, false);
        CBUtility.SetActiveOptimizely(objFixed, false);
        CBUtility.SetActiveOptimizely(objMiniMap, false);
        CBUtility.SetActiveOptimizely(objDotEmpty, true);
    }

    public void Hide()
    {
        CBUtility.SetActiveOptimizely(objDot, false);
        CBUtility.SetActiveOptimizely(objFixed, false);
        CBUtility.SetActiveOptimizely(objMiniMap, false);
        CBUtility.SetActiveOptimizely(objDotEmpty, false);
    }

    public override void Abandon(bool disappear = true)
    {
        base.Abandon(disappear);

        if (dot == null)
        {
            return;
        }

        // Only the field of the Dot that points to this object is cleared; the link to the Dot is
        // dropped only when neither field still holds a view.
        if (dot.dotObject == this)
        {
            dot.dotObject = null;
        }
        else if (dot.fixedDotObject == this)
        {
            dot.fixedDotObject = null;
        }

        if (dot.dotObject == null && dot.fixedDotObject == null)
        {
            dot = null;
        }

    }

    public static void ClearAll(bool removeAllItems)
    {
        // removeAllItems is passed through to PrefabRoot.AbandonAll.
        PrefabRoot.AbandonAll("DotObject", removeAllItems);
    }
}

/*
 * Pooled UI view for a Line, fetched through PrefabRoot under the key "LineObject" plus a pool
 * number and released with Abandon. It shows one of three looks: a colored line with one child per
 * color index, a minimap line, or a shadow. Hide turns all three off. SetItemInfo picks the
 * colored child and records its index, which RtfmCenter then uses, and RtfmItemArray caches the
 * children's RectTransforms on first use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LineObject : RecycledPrefab
{
    public Line line;
    public GameObject objLineParent;
    public RectTransform rtfmMinimapCenter;
    public Image sprMinimapLine;
    public RectTransform rtfmShadow;
    public LineEvent eventTrigger;

    public const string ITEM_KEY = "LineObject";

    public GameObject[] objItemArray;
    public Image[] sprItemArray;

    /// <summary>
    /// Index of the last color passed to SetItemInfo; it stays 0 until then.
    /// </summary>
    int __lastSetIndex = 0;
    RectTransform[] __rtfmItemArray = null;

    #region Property
    public RectTransform RtfmCenter
    {
        get
        {
            return this.RtfmItemArray[__lastSetIndex];
        }
    }

    public RectTransform[] RtfmItemArray
    {
        get
        {
            // Built once from objItemArray on first access and reused afterwards.
            if (this.__rtfmItemArray != null)
                return this.__rtfmItemArray;

            this.__rtfmItemArray = new RectTransform[objItemArray.Length];
            for (int i = 0; i < objItemArray.Length; i++)
            {
                this.__rtfmItemArray[i] = objItemArray[i].GetComponent<RectTransform>();
            }

            return this.__rtfmItemArray;
        }
    }
    #endregion

    public static LineObject GetOrCreateItem(int pool, string alias, Transform tfmParent)
    {
        string key = ITEM_KEY + pool;
        LineObject item = PrefabRoot.GetItem(key, alias, tfmParent) as LineObject;

        // Resets rotation, scale and each colored child's size to 30x20 on every fetch; the
        // minimap and shadow sizes are not reset here.
        item.TfmCached.localRotation = Quaternion.Euler(0, 0, 0);
        item.TfmCached.localScale = Vector3.one;

        Array.ForEach(item.objItemArray, (objItem) =>
        {
            RectTransform rtfm = objItem.GetComponent<RectTransform>();
            rtfm.sizeDelta = new Vector2(30, 20);
        });

        return item;
    }

    protected override void InitializeOnLoad()
    {
        base.InitializeOnLoad();
    }

    /// <summary>
    /// Applies one width to every colored child, the minimap line and the shadow.
    /// </summary>
    public void SetSizeDeltaX(float width)
    {
        CBUtility.SafeArrayForEach(RtfmItemArray, (rtfmItem) =>
        {
            rtfmItem.sizeDelta = CBUtility.SetX(rtfmItem.sizeDelta, width);
        });

        rtfmMinimapCenter.sizeDelta = CBUtility.SetX(rtfmMinimapCenter.sizeDelta, width);
        rtfmShadow.sizeDelta = CBUtility.SetX(rtfmShadow.sizeDelta, width);
    }

    public void ShowColorLine()
    {
        CBUtility.SetActiveOptimizely(sprMinimapLine.gameObject, false);
        CBUtility.SetActiveOptimizely(this.objLineParent, true);
        CBUtility.SetActiveOptimizely(rtfmShadow.gameObject, false);
    }

    public void ShowMinimapLine()
    {
        CBUtility.SetActiveOptimizely(sprMinimapLine.gameObject, true);
        CBUtility.SetActiveOptimizely(this.objLineParent, false);
        CBUtility.SetActiveOptimizely(rtfmShadow.gameObject, false);
    }

    public void ShowShadowLine()
    {
        CBUtility.SetActiveOptimizely(sprMinimapLine.gameObject, false);
        CBUtility.SetActiveOptimizely(this.objLineParent, false);
        CBUtility.SetActiveOptimizely(rtfmShadow.gameObject, true);
    }

    public void Hide()
    {
        CBUtility.SetActiveOptimizely(sprMinimapLine.gameObject, false);
        CBUtility.SetActiveOptimizely(this.objLineParent, false);
        CBUtility.SetActiveOptimizely(rtfmShadow.gameObject, false);
    }

    public void SetItemInfo(int color)
    {
        // An out-of-range color changes nothing, not even the display mode.
        if (color < 0 || color >= objItemArray.Length)
            return;

        this.__lastSetIndex = color;

        ShowColorLine();
        // Only the child at the color index stays active; for color 2 of four, RtfmCenter then
        // returns the third child's RectTransform.
        for (int i = 0; i < objItemArray.Length; i++)
        {
            CBUtility.SetActiveOptimizely(objItemArray[i], color == i);
        }
    }

    public override void Abandon(bool disappear = true)
    {
        base.Abandon(disappear);

        // Clears the link on both sides, so the Line no longer points at a pooled view.
        if (this.line == null)
            return;

        this.line.lineObject = null;
        this.line = null;
    }

    public static void ClearAll(bool removeAllItems = false)
    {
        // Covers pool numbers 0 through 3.
        PrefabRoot.AbandonAll(ITEM_KEY + 0, removeAllItems);
        PrefabRoot.AbandonAll(ITEM_KEY + 1, removeAllItems);
        PrefabRoot.AbandonAll(ITEM_KEY + 2, removeAllItems);
        PrefabRoot.AbandonAll(ITEM_KEY + 3, removeAllItems);
    }
}

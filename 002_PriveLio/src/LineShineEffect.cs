/*
 * Pooled shine effect fetched from and released to PrefabRoot under one key.
 */
using UnityEngine;

public class LineShineEffect : RecycledPrefab
{
    public static LineShineEffect GetOrCreateItem(string alias, Transform tfmParent)
    {
        LineShineEffect effect = PrefabRoot.GetItem("LineShineEffect", alias, tfmParent) as LineShineEffect;

        // Scale is reset so that every caller gets unit scale.
        effect.TfmCached.localScale = Vector3.one;

        return effect;

    }
    public static void ClearAll(bool removeAllItems = false)
    {
        PrefabRoot.AbandonAll("LineShineEffect", removeAllItems);
    }
}

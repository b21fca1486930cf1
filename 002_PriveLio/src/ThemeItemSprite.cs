/*
 * Theme entry that adds the sprite collection and an optional sprite name to switch to.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemeItemSprite : ThemeItem {
    public tk2dSpriteCollectionData collection = null;
    public string spriteName = string.Empty;
}

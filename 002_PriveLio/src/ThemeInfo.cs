/*
 * Names one theme and lists its sprite collections, which GetCollection pairs across themes by
 * array position.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemeInfo {
    public string themeName;
    public tk2dSpriteCollectionData[] collections;
}

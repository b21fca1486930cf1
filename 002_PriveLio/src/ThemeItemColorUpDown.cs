/*
 * Theme entry that adds a pressed colour for the up/down colour element.
 */
using System;
using UnityEngine;

[Serializable]
public class ThemeItemColorUpDown : ThemeItem {
    public Color downColor = Color.white;
}

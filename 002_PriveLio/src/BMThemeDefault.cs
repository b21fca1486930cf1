/*
 * Theme element with no renderer: only visibility and, with useOffset, position follow the theme.
 */
using UnityEngine;

public class BMThemeDefault : BMThemeBase {

    [HideInInspector]
    public ThemeItem[] themeItems;

    public override ThemeItem[] ThemeItems {
        get {
            return themeItems;
        }
        set {
            themeItems = value;
        }
    }
}

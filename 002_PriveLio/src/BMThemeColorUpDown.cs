/*
 * Applies themes to a tk2dUIColorUpDown. The entry's colour becomes its up colour and downColor
 * becomes its pressed colour. The base Change handles visibility and offset first. The Color
 * override does nothing, so colour reaches the component only through this path.
 */
using System;
using UnityEngine;
/// <summary>
/// BMTheme implementation for tk2dUIColorUpDown
/// </summary>
[RequireComponent(typeof( tk2dUIColorUpDown ))]
public class BMThemeColorUpDown : BMThemeBase {
    #region Theme datas
    [HideInInspector]
    public ThemeItemColorUpDown[] themeItems;
    #endregion

    private tk2dUIColorUpDown colorUpDown;

    public override Color Color {
        get {
            return default( Color );
        }
        set {
        }
    }

    public override ThemeItem[] ThemeItems {
        get {
            if (themeItems == null) return null;
            return Array.ConvertAll( themeItems, item => item as ThemeItem );
        }
        set {
            if (value == null) {
                themeItems = null;
            } else {
                // Entries that are not ThemeItemColorUpDown become null here, and GetThemeItem
                // then skips them.
                themeItems = Array.ConvertAll( value, item => {
                    return item as ThemeItemColorUpDown;
                } );
            }
        }
    }

    #region MonoBehaviour

    protected override void Awake() {
        base.Awake();
        colorUpDown = GetComponent<tk2dUIColorUpDown>();
    }

    #endregion

    #region BMThemeBase

    public override bool Change( string themeName ) {
        if (!base.Change( themeName )) return false;

        var themeItem = GetThemeItem( themeName ) as ThemeItemColorUpDown;

        // Returns false when the matching entry is a plain ThemeItem rather than the up/down type.
        if (themeItem == null) return false;

        colorUpDown.UpColor = themeItem.color;
        colorUpDown.downColor = themeItem.downColor;
        // Tells the other components on this object that the theme changed; nothing fails if none
        // of them listens.
        colorUpDown.SendMessage( "OnChangeTheme", null, SendMessageOptions.DontRequireReceiver );

        return true;
    }

    #endregion
}

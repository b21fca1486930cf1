/*
 * Applies themes to a tk2d sprite. The base Change sets visibility, colour and offset, then the
 * sprite moves to the theme's collection. With dontChangeSprite set, the sprite stays as it is,
 * but everything else is still applied.
 */
using System;
using UnityEngine;

[RequireComponent(typeof( tk2dBaseSprite ))]
public class BMThemeSprite : BMThemeBase {

    #region Theme datas

    [HideInInspector]
    public bool dontChangeSprite = false;

    [HideInInspector]
    public ThemeItemSprite[] themeItems;

    #endregion

    tk2dBaseSprite sprite;

    public override Color Color {
        get {
            return sprite.color;
        }
        set {
            sprite.color = value;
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
                // Entries that are not ThemeItemSprite become null and are skipped when a theme is
                // looked up.
                themeItems = Array.ConvertAll( value, item => {
                    return item as ThemeItemSprite;
                } );
            }
        }
    }

    #region MonoBehaviour

    protected override void Awake() {
        base.Awake();
        sprite = GetComponent<tk2dBaseSprite>();
    }

    #endregion

    #region BMThemeBase

    public override bool Change( string themeName ) {
        if (!base.Change( themeName )) return false;

        var themeItem = GetThemeItem( themeName ) as ThemeItemSprite;

        if (themeItem == null) return false;

        if (!dontChangeSprite) {
            // By default the current sprite's name is kept, read from its present collection
            // before the swap. That way the sprite with the same name is picked in the new
            // collection, unless the entry names a different one.
            var spriteName = sprite.Collection.spriteDefinitions[sprite.spriteId].name;
            if (!string.IsNullOrEmpty( themeItem.spriteName )) {
                spriteName = themeItem.spriteName;
            }
            sprite.SetSprite( themeItem.collection, spriteName );
        }

        return true;
    }

    #endregion
}

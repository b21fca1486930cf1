/*
 * Defines the per-theme settings an element holds and the base component that applies them. While
 * enabled, each element registers with BMTheme. On Change it finds the entry whose name matches,
 * shows or hides its GameObject, sets its colour and, if useOffset is on, shifts it from its
 * position at Awake.
 */
using System;
using UnityEngine;

#region Class

[Serializable]
public class ThemeItem {
    public string themeName;
    public Vector2 offset;
    public bool enabled = true;
    public Color color = Color.white;
}

public abstract class BMThemeBase : MonoBehaviour {
    #region Theme control

    public string ThemeName {
        get;
        private set;
    }

    /// <summary>
    /// In the base class the colour is a no-op: reading gives the default and writes are dropped.
    /// Only subclasses that override it show a colour.
    /// </summary>
    public virtual Color Color {
        get {
            return default(Color);
        }
        set {
        }
    }

    public bool useOffset = false;

    public abstract ThemeItem[] ThemeItems {
        get;
        set;
    }
    #endregion

    protected Vector3 orgPos;

    protected virtual void Awake() {
        orgPos = transform.localPosition;
    }

    void OnEnable() {
        BMTheme.Instance.Register( this );
    }

    void OnDestroy() {
        BMTheme.Instance.Unregister( this );
    }

    public virtual bool Change( string themeName ) {
        // The name is stored even when no entry matches, so ResetTheme can reapply it later.
        ThemeName = themeName;

        var themeItem = GetThemeItem( themeName );
        if (themeItem == null) return false;

        gameObject.SetActive( themeItem.enabled );

        // A hidden element skips the rest and returns false, so subclass overrides stop too.
        if (!gameObject.activeSelf) return false;

        Color = themeItem.color;
        if (useOffset) {
            // The offset is added to orgPos rather than the current position, so it never builds
            // up: orgPos (10, 5) with offset (2, -1) gives (12, 4) on every call.
            Vector3 pos = orgPos;
            pos.x += themeItem.offset.x;
            pos.y += themeItem.offset.y;
            transform.localPosition = pos;
        }
        return true;
    }

    public virtual void ResetTheme() {
        if (ThemeName == null) {
            Debug.Log( "ThemeName is null." );
            return;
        }
        Change( ThemeName );
    }

    protected ThemeItem GetThemeItem( string themeName ) {
        if (ThemeItems == null) return null;

        foreach (var item in ThemeItems) {
            if (item == null) continue;
            if (item.themeName == themeName) {
                return item;
            }
        }

        return null;
    }
}

#endregion

/*
 * Applies themes to a Unity TextMesh. The base class handles visibility and offset, and the Color
 * override passes the theme colour to the mesh.
 */
using UnityEngine;
/// <summary>
/// BMTheme implementation for UnityEngine.TextMesh
/// </summary>
[RequireComponent(typeof( UnityEngine.TextMesh ))]
public class BMThemeText : BMThemeBase {

    UnityEngine.TextMesh textMesh;

    #region Theme datas

    [HideInInspector]
    public ThemeItem[] themeItems;

    #endregion

    public override ThemeItem[] ThemeItems {
        get {
            return themeItems;
        }
        set {
            themeItems = value;
        }
    }

    public override Color Color {
        get {
            return textMesh.color;
        }
        set {
            textMesh.color = value;
        }
    }

    /// <summary>
    /// Fetched in Awake, which runs before OnEnable registers the element and triggers the first
    /// Change.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        textMesh = GetComponent<UnityEngine.TextMesh>();
    }
}

/*
 * Applies themes to a tk2dTextMesh. The base Change sets visibility and offset, and the Color
 * override sends the theme colour to the text mesh.
 */
using UnityEngine;
/// <summary>
/// BMTheme implementation for tk2dTextMesh
/// </summary>
[RequireComponent(typeof( tk2dTextMesh ))]
public class BMThemeTK2DText : BMThemeBase {

    tk2dTextMesh textMesh;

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
    /// Awake runs before OnEnable registers this element, so textMesh is set before the first
    /// Change uses Color.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        textMesh = GetComponent<tk2dTextMesh>();
    }
}

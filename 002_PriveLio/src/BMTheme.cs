/*
 * Keeps the theme list and the active theme name in one shared settings asset, and pushes theme
 * changes to every registered element. Elements add themselves through Register and take the
 * current theme at once. Setting ThemeName to a new value then calls Change on each element in
 * registration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BMTheme : ScriptableObject {
    #region Asset file

    private const string themeSettingsAssetName = "BMThemeSettings";
    private const string themeSettingsPath = "Resources";
    private const string themeSettingsAssetExtension = ".asset";

    private static BMTheme instance;

    #endregion

    private string currentThemeName;

    /// <summary>
    /// Elements to notify on a theme change; Register keeps each element in the list at most once.
    /// </summary>
    List<BMThemeBase> themeItems = new List<BMThemeBase>();

    public ThemeInfo[] themeInfos;

    public static BMTheme Instance {
        get {
            if (instance == null) {
                // Loads the asset named BMThemeSettings from a Resources folder. If there is none,
                // an empty instance with no themes is made, so Instance never returns null.
                instance = Resources.Load(themeSettingsAssetName) as BMTheme;

                if (instance == null) {
                    instance = CreateInstance<BMTheme>();
                }
            }
            return instance;
        }
    }

    #region Theme control

    public string ThemeName {
        get {
            return currentThemeName;
        }
        set {
            // Setting the same name again does nothing, so elements are not reapplied.
            if (currentThemeName == value) {
                return;
            }

            currentThemeName = value;

            Change( currentThemeName );
        }
    }

    #endregion

    void OnEnable() {
        DontDestroyOnLoad( this );
        // Defaults to the first listed theme when no name has been set yet.
        if (currentThemeName == null && themeInfos != null && themeInfos.Length > 0) {
            currentThemeName = themeInfos[0].themeName;
        }

    }

    public void Register( BMThemeBase themeItem ) {
        if (!themeItems.Contains( themeItem )) {
            themeItems.Add( themeItem );
        }
        // A newly registered element takes the current theme immediately, unless no theme is set
        // yet.
        if (!string.IsNullOrEmpty( ThemeName )) themeItem.Change( ThemeName );
    }

    public void Unregister( BMThemeBase themeItem ) {
        themeItems.Remove( themeItem );
    }

    public bool ContainsTheme( string themeName ) {
        bool ret = false;
        if (themeInfos == null) return ret;

        foreach (var info in themeInfos) {
            if (info == null) continue;
            if (info.themeName == themeName) {
                ret = true;
                break;
            }
        }
        return ret;
    }

    public tk2dSpriteCollectionData GetCollection( string themeName, tk2dSpriteCollectionData currentCollection ) {
        tk2dSpriteCollectionData ret = currentCollection;
        if (themeInfos == null) {
            Debug.LogWarning( "Can't find theme item." );
            return ret;
        }

        // Finds the slot of currentCollection in the first theme that contains it. Example: if it
        // is collections[1] of one theme, index becomes 1 and the result is collections[1] of the
        // theme named themeName.
        int index = -1;
        for (int i = 0, length = themeInfos.Length; i < length; i++) {
            var themeInfo = themeInfos[i];
            for (int j = 0, jLength = themeInfo.collections.Length; j < jLength; j++) {
                if (currentCollection == themeInfo.collections[j]) {
                    index = j;
                    break;
                }
            }
            if (index != -1) break;
        }

        // When no theme holds the collection, or no theme is named themeName, currentCollection is
        // returned unchanged.
        if (index == -1) {
            Debug.LogWarning( "Can't find pair theme collection." );
            return ret;
        }

        foreach (var info in themeInfos) {
            if (info.themeName == themeName) {
                ret = info.collections[index];
                break;
            }
        }

        return ret;
    }

    void Change( string themeName ) {
        foreach (var themeItem in themeItems.ToArray()) {
            themeItem.Change( themeName );
        }
    }
}

public static class BMThemeHelper {

    #region Theme control

    public static string ThemeName {
        get { return BMTheme.Instance.ThemeName; }
        set { BMTheme.Instance.ThemeName = value; }
    }

    public static bool ContainsTheme( string themeName ) {
        return BMTheme.Instance.ContainsTheme( themeName );
    }

    #endregion
}

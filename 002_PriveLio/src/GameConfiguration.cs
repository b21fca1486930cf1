// What the player may do on the board; the basic tutorial narrows it step by step.
public static class GameConfiguration
{
    public static bool IsDebugMode = false;
    public static bool allowDragLine = true;
    public static bool allowPressDot = true;

    static Line __onlyLine;

    public static bool IsMatchAllowedLine(Line line)
    {
        return __onlyLine == null || __onlyLine.IsMatch(line);
    }

    // null lets every line be dragged again.
    public static void AllowDragOnlyOneLine(Line line)
    {
        __onlyLine = line;
    }
}

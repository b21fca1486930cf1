/*
 * Logs the given action and stores it under the Crashlytics key "lastAction", replacing the
 * earlier value.
 */
using Fabric.Crashlytics;

public class ActionRecorder
{
    public const string ACTION_EVENT_NAME = "lastAction";

    public static void SetEntryPoint(string action)
    {
        Debugger.Log(action);
        Crashlytics.SetKeyValue(ACTION_EVENT_NAME, action);
    }
}

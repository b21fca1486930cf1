/*
 * Ties the analytics session to the Unity app lifecycle and gives the game static calls that go
 * straight to the Android wrapper. Awake stores this object on Context.Flurry, sets the user id,
 * then initializes with a key chosen by device type. Start opens a session, pausing ends it,
 * resuming opens a new one, and quitting ends it.
 */
using System.Collections.Generic;
using PriveLio;
using UnityEngine;

public class FlurryHelper : MonoBehaviour
{
    [SerializeField] public string API_KEY;
    [SerializeField] public string API_KEY_tablet;
    
    void Awake()
    {
        Context.Flurry = this;

        // The user id is set from Profile.ADID before init runs.
        setUserID(Profile.ADID);
        // Both keys are checked on every device, even though only one of them is used.
        Debugger.Assert(!string.IsNullOrEmpty(API_KEY_tablet), "FlurryHelper.onStartSession API_KEY_tablet not set");
        Debugger.Assert(!string.IsNullOrEmpty(API_KEY), "FlurryHelper.onStartSession API_KEY not set");
        if (NativeInterface.IsTablet())
        {
            FlurryAgentAndroid.init(API_KEY_tablet);
        }
        else
        {
            FlurryAgentAndroid.init(API_KEY);
        }
    }

    void onStartSession()
    {
        // The key choice must match the one in Awake, so a tablet always starts sessions with the
        // key it was initialized with.
        if (NativeInterface.IsTablet())
        {
            FlurryAgentAndroid.startSession(API_KEY_tablet);
        }
        else
        {
            FlurryAgentAndroid.startSession(API_KEY);
        }
    }

    void onEndSession()
    {
        FlurryAgentAndroid.endSession();
    }


    void Start()
    {
        onStartSession();
    }
    
    void OnApplicationPause(bool pause)
    {
        if (pause)
            onEndSession();
        else
            onStartSession();
    }

	void OnApplicationQuit()
	{
        onEndSession();
	}

    public static void setVersionName(string versionName)
    {
		FlurryAgentAndroid.setVersionName (versionName);
    }

    public static int getAgentVersion()
    {
		return FlurryAgentAndroid.getAgentVersion ();
    }
    
    public static void setLogEnabled(bool enabled)
    {
		FlurryAgentAndroid.setLogEnabled (enabled);
    }

    public static void setReportLocation(bool reportLocation)
    {
		FlurryAgentAndroid.setReportLocation (reportLocation);
    }

    public static void setSessionContinueSeconds(int sec)
    {
		FlurryAgentAndroid.setSessionContinueSeconds (sec);
    }

    /// <summary>
    /// Left out, the optional arguments mean no parameters and an untimed event.
    /// </summary>
    public static void logEvent(string eventId, Dictionary<string, string> parameters = null, bool timed = false)
    {
		FlurryAgentAndroid.logEvent (eventId, parameters, timed);
    }

    public static void endTimedEvent(string eventId, Dictionary<string, string> parameters = null)
    {
		FlurryAgentAndroid.endTimedEvent (eventId, parameters);
    }

    public static void logError(string errorId, string message)
    {
		FlurryAgentAndroid.logError (errorId, message);
    }

    public static void setUserID(string userId)
    {
		FlurryAgentAndroid.setUserID (userId);
    }
}

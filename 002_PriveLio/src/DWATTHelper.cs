/*
 * Measures play sessions and stages and reports them as query-string GET requests to two analytics
 * endpoints, passing each event to FirebaseAnalyticsHelper as well. Awake fills the shared static
 * app and device fields that SendLog puts into every request and starts a loop that drains reports
 * queued while offline. Pause and resume end and start sessions; a session end updates Profile's
 * stored time and counts and sends a session report, which is queued in PlayerPrefs when there is
 * no network. Stage events must come in start/end pairs, and a stage still open at a pause is
 * saved and reported as abandoned by the next startStageEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using static PriveLio.Context;
using PriveLio;

public class DWATTHelper : MonoBehaviour
{

    /// <summary>
    /// Name of the stage in progress; endStageEvent clears it.
    /// </summary>
    private static string stageName = "";
    private static string prefix = "";

    private static string adRevision = "";
    private static string appID;
    private static string version;

    private static string OS;
    private static string deviceModel;

    private static string analyticsLogURL = "https://a.analytics.example/";
    private static string analytics2LogURL = "https://a2.analytics.example/";

    private static string formatVersion;

    /// <summary>
    /// Time.time at which the current stage started.
    /// </summary>
    private static float startTime;

    private static string storeType;

    /// <summary>
    /// Time.time at session start, reset on Start and on every resume.
    /// </summary>
    public static float sessionStartTime = 0;	//seconds



    /// <summary>
    /// True between startStageEvent and endStageEvent; guards against nested stages and tells the
    /// pause handler whether a stage is open.
    /// </summary>
    private static bool loggingStageEvent = false;

    public static string StageName
    {
        get
        {
            return stageName;
        }
    }

    public static string AdRevision
    {
        set
        {
            adRevision = value;
        }
    }

    public static string Prefix
    {
        set
        {
            prefix = value;
        }
    }

    public static float ElapseTime
    {
        get
        {
            return Time.time - sessionStartTime;
        }
    }

    public static string Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    void Awake()
    {
        formatVersion = "2";
        appID = BMPlatform.appID;
        version = NativeInterface.GetBundleVersion();

        // Escaped once here because these values go straight into every query string.
        OS = WWW.EscapeURL(SystemInfo.operatingSystem);
        deviceModel = WWW.EscapeURL(SystemInfo.deviceModel);

        storeType = BMPlatform.storeType.ToString();

        // The drain loop runs for as long as this object lives.
        StartCoroutine(SendLogQueue());
    }

    private void onStartSession()
    {
        Debugger.Log("DWATTHelper.onStartSession", "[DEBUG]");
        sessionStartTime = Time.time;
    }

    /// <summary>
    /// All totals are read before anything is written: DailySessionTime saves its new total itself,
    /// while AccumSessionTime only returns stored plus elapsed, so it is written back next. The
    /// report carries session seconds, today's total, memory in MB and average FPS as v1 to v4, and
    /// is sent with queueing on so it is kept while offline. The count increments run the getters
    /// first, so on a new UTC day the daily count restarts at 1.
    /// </summary>
    private IEnumerator onEndSession()
    {
        Debugger.Log("DWATTHelper.onEndSession", "[DEBUG]");
        float elapseTime = ElapseTime;
        float dailySessionTime = Profile.DailySessionTime;
        float accumSessionTime = Profile.AccumSessionTime;

        Profile.AccumSessionTime = accumSessionTime;
        string param = "&e=session&v1=" + elapseTime.ToString() + "&v2=" + dailySessionTime.ToString() + "&v3=" + Profile.UsedMemory.ToString() + "&v4=" + Profile.FPS.ToString();

        Profile.AccumSessionCount += 1;
        Profile.DailySessionCount += 1;

        PlayerPrefs.Save();
        yield return StartCoroutine(SendLog(analyticsLogURL, param, true));
    }

    void Start()
    {
        Debugger.Log("DWATTHelper.Start", "[DEBUG]");
        onStartSession();
    }

    IEnumerator OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saves how long the open stage has run, so the next startStageEvent can report it as
            // abandoned.
            if (loggingStageEvent)
            {
                PlayerPrefs.SetFloat("DWATT.cielp", Time.time - startTime);
            }
            yield return StartCoroutine(onEndSession());
        }
        else
        {
            // Resuming starts a new session clock.
            onStartSession();
        }
    }

    void OnApplicationQuit()
    {
        StartCoroutine(onEndSession());
    }

    /// <summary>
    /// Does nothing for EU users. Otherwise each argument becomes v1, v2 and so on in order,
    /// URL-escaped, with null sent as an empty value. Example: logEvent("clearinfo", "1", "12.5",
    /// "s1") builds "&amp;e=clearinfo&amp;v1=1&amp;v2=12.5&amp;v3=s1". These events are sent with
    /// queueing off, so they are not saved while offline.
    /// </summary>
    public static void logEvent(string eventName, params object[] ps)
    {
        if (Platform.IsEU())
        {
            Debugger.Log("DWATTHelper.logEvent - Can't send log to EU users", "[DEBUG]");
            return;
        }

        string queryString = "&e=" + WWW.EscapeURL(eventName);
        string logASString = "DWATTHelper.logEvent:" + eventName;

        for (int ii = 0; ii < ps.Length; ++ii)
        {
            queryString += string.Format("&v{0}={1}", ii + 1, ps[ii] == null ? string.Empty : WWW.EscapeURL(ps[ii].ToString()));
            logASString += string.Format(" v{0}:{1}", ii + 1, ps[ii] == null ? string.Empty : ps[ii].ToString());
        }

        // Only "impression" events go to the second endpoint.
        string uri = eventName == "impression" ? analytics2LogURL : analyticsLogURL;
        TaskManager.StartCoroutine(SendLog(uri, queryString, false));

        // Firebase로 Event 전송
        FirebaseAnalyticsHelper.logEvent(eventName, ps);

        Debugger.Log(logASString, "[DEBUG]");
    }

    public static void startStageEvent(string stage)
    {
        // 시작하지 않으면 초기화가 되지 않으니 초기화는 시작에 수행
        if (PlayerPrefs.HasKey("DWATT.cielp"))
        {
            // Reports the stage left open at the last pause with state -1, its saved run time and
            // LastStageName, which still holds that stage; the key is then deleted so the stage is
            // reported only once.
            logEvent("clearinfo", "-1", PlayerPrefs.GetFloat("DWATT.cielp").ToString(), Profile.LastStageName, "-1");
            PlayerPrefs.DeleteKey("DWATT.cielp");
        }

        Debugger.Log("DWATTHelper.startStageEvent: " + stage + " T:" + Time.time, "[DEBUG]");
        Debugger.Assert(!loggingStageEvent, "stageEvent can only one at a time! : " + stageName + ":" + stage);

        loggingStageEvent = true;

        stageName = stage;

        // Kept in PlayerPrefs so the name survives a restart and is available to the
        // abandoned-stage report.
        Profile.LastStageName = stageName;

        startTime = Time.time;
    }

    /// <summary>
    /// Returns after the assert if no stage is open. A failed stage always reports -1 stars. Sends
    /// clearinfo with v1 as 1 or 0, v2 elapsed seconds, v3 stage name, v4 stars and v5 narrowness.
    /// </summary>
    public static void endStageEvent(bool state, int starCount = -1, float narrowness = 0.0f)
    {
        Debugger.Log("DWATTHelper.endStageEvent : " + stageName + " T:" + Time.time + "(" + (Time.time - startTime) + ")", "[DEBUG]");

        Debugger.Assert(loggingStageEvent, "First, call startStageEvent ");

        if (!loggingStageEvent)
        {
            return;
        }

        loggingStageEvent = false;

        float elapseTime = Time.time - startTime;
        if (!state)
            starCount = -1;



        logEvent("clearinfo", state ? "1" : "0", elapseTime.ToString(), stageName, (starCount).ToString(), narrowness.ToString());

        stageName = String.Empty;
        // Clears any time saved by a pause during this stage, because the stage has now been
        // reported as finished.
        PlayerPrefs.DeleteKey("DWATT.cielp");
    }

    static private string EncodeWithKey(string text, string key)
    {
        byte[] result = new byte[text.Length];

        for (int ii = 0; ii < text.Length; ++ii)
        {
            result[ii] = (byte)(text[ii] ^ key[ii % key.Length]);
        }

        return System.Convert.ToBase64String(result, 0, result.Length);
    }

    /// <summary>
    /// Runs only on iPhone and Android players. With no network, a report with writeQueue set is
    /// appended to the "|"-separated PlayerPrefs queue and any other report is dropped. Online, it
    /// builds the shared identity fields, appends the caller's "&amp;e=..." parameters and a UTC
    /// timestamp, and sends one GET request.
    /// </summary>
    static IEnumerator SendLog(string URL, string param, bool writeQueue)
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer &&
           Application.platform != RuntimePlatform.Android)
        {
            yield break;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debugger.Log("DWATTHelper.SendLog NetworkReachability.NotReachable", "[DEBUG]");

            // 최대 100 개의 로그를 보관하자.
            if (writeQueue)
            {
                string saved_queue = PlayerPrefs.GetString("DWATTLogQueue");
                if (saved_queue != null && saved_queue != "")
                {
                    // A leading separator is stripped before counting, so it does not add an empty
                    // piece to the split.
                    if (saved_queue[0].ToString() == "|")
                    {
                        saved_queue = saved_queue.Remove(0, 1);
                    }
                }
                string[] saved_queue_arr = saved_queue.Split('|');

                // The new entry is dropped when the split already yields 100 or more pieces.
                if (saved_queue_arr.Length < 100)
                {
                    PlayerPrefs.SetString("DWATTLogQueue", saved_queue + param + "|");
                    PlayerPrefs.Save();
                }
            }
            yield break;
        }

        string appsFlyerId = "none";

        string ua_campaign_name = "none";

        appsFlyerId = AppsFlyer.getAppsFlyerId();
        ua_campaign_name = WWW.EscapeURL(AppsFlyerManager.CampaignName);

        string logParam = "log.xlg?a=" + appID +
            "&u=" + Profile.UUID +
            "&aid=" + Profile.ADID +
            "&v=" + version + prefix +
            "&f=" + formatVersion +
            "&s=" + storeType +
            "&o=" + OS +
            "&d=" + deviceModel +
            "&it=" + Profile.InstallTimeStr +
            "&iv=" + Profile.InstallVersion + prefix +
            "&ar=" + adRevision +
            "&afid=" + appsFlyerId +
            "&c=" + ua_campaign_name;

        Debugger.Log("DWATTHelper.SendLog logParam : " + logParam + " Param : " + param, "[DEBUG]");

        WWW wwwLog = new WWW(URL + logParam + param + "&ts=" + WWW.EscapeURL(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT"));
        yield return wwwLog;
        Debugger.Log("DWATTHelper.SendLog result : " + wwwLog.error, "[DEBUG]");
    }




    /// <summary>
    /// Every 1.5 seconds while online, sends the oldest queued report. The entry is removed before
    /// sending and sent with queueing on, so if the network drops again it is appended back at the
    /// end. Example: queue "A|B|" sends A and leaves "B|".
    /// </summary>
    static IEnumerator SendLogQueue()
    {
        while (true)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                string log = PopLogQueue();
                if (log != null && log != "")
                {
                    // 지우고 전송.
                    DeleteLogQueue(log);
                    TaskManager.StartCoroutine(SendLog(analyticsLogURL, log, true));
                }
            }

            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Returns the text before the first "|", or null when the queue is empty; the queue itself is
    /// left unchanged.
    /// </summary>
    static string PopLogQueue()
    {
        string saved_queue = PlayerPrefs.GetString("DWATTLogQueue");

        if (saved_queue.Length > 0)
        {
            Debugger.Log("DWATTLogQueue:" + saved_queue, "[DEBUG]");
        }

        if (saved_queue != "")
        {
            return saved_queue.Split('|')[0];
        }

        return null;
    }

    static void DeleteLogQueue(string log)
    {
        string saved_queue = PlayerPrefs.GetString("DWATTLogQueue");
        if (saved_queue != "")
        {
            // Removes the entry together with its trailing separator.
            string new_queue = saved_queue.Replace(log + "|", "");
            PlayerPrefs.SetString("DWATTLogQueue", new_queue);
        }
    }


    #region Game Specific log
    /// <summary>
    /// The item logs send item, count, total, the last stage name and the place as v1 to v5.
    /// </summary>
    public static void logItemUse(string item, int count, int total, string where)
    {
        logEvent("UncleBill.Use", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
    }

    public static void logItemBuy(string item, int count, int total, string where)
    {
        logEvent("UncleBill.Buy", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
    }

    public static void logItemEarn(string item, int count, int total, string where)
    {
        logEvent("UncleBill.Earn", item, count.ToString(), total.ToString(), Profile.LastStageName, where);
    }

    #endregion
}

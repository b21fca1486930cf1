/*
 * Holds the player's persistent profile as static properties stored in PlayerPrefs, plus one
 * packed integer of debug, test and purchase flags. The static constructor loads that integer and
 * SetUserLv applies it, so the first touch of the class already sets local logging and the Play
 * Games logger flag. Identifiers, the install version and the install time are created on first
 * read and stored, so later launches return the first value. The session time and count properties
 * add the running session's seconds from DWATTHelper.ElapseTime, and DWATTHelper reads them and
 * writes them back when a session ends. Init must be called at start-up to detect an app version
 * change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using System.Text;
using GooglePlayGames;



namespace PriveLio
{
    public static class Profile
    {
        /// <summary>
        /// The user level packs flags into one int: single-bit switches in bits 22 to 30 and 13 to
        /// 14, and a 4-bit ad frequency field in bits 8 to 11. Bit 31 is never usable, because a
        /// value with it set is negative and SetUserLv replaces it with the default.
        /// </summary>
        public const int SUPERUSER = 1 << 30;   // 0x40000000
        public const int LOG_LOCAL = 1 << 29;   // 0x20000000
        public const int LOG_REMOTE = 1 << 28;   // 0x10000000
        public const int ENABLE_CHEAT = 1 << 27;   // 0x8000000
        public const int AD_TEST = 1 << 26;   // 0x4000000
        public const int DUMMY_IAP = 1 << 25;   // 0x2000000
        public const int DUMMY_AD = 1 << 24;   // 0x1000000
        public const int ECHO_INPUT = 1 << 23;   // 0x800000
        public const int BIG_MOUTH = 1 << 22;   // 0x400000

        public const int IAP_WHALE = 1 << 14;
        public const int IAP_CRACKER = 1 << 13;
        /// <summary>
        /// The F_ values below are raw values of this 4-bit field, not shifted into place, and
        /// GetFloat4Bit reads them in quarter steps.
        /// </summary>
        public const int AD_FREQ = 0xf00;  // MASK 4bit
        public const int F_ONE = 4;        // x1.0
        public const int F_TWO = 4 * 2;    // x2.0
        public const int F_THREE = 4 * 3;  // x3.0
        public const int F_HALF = 2;           // /2
        public const int F_QUARTER = 1;           // /4

        /// <summary>
        /// The default level sets no flag bits and puts 4 in the ad frequency field, which
        /// AdFrequency reads as 1.0.
        /// </summary>
        public const int DEFAULT_USER_LV = 0x400;

        static int userLv = DEFAULT_USER_LV;

        public static int UserLv
        {
            get
            {
                return userLv;
            }
        }

        /// <summary>
        /// Turns a 4-bit field value into a multiplier in quarter steps, so 0 to 15 maps to 0 to
        /// 3.75; 4 gives 1.0 and 2 gives 0.5.
        /// </summary>
        static float GetFloat4Bit(int iv)
        {
            return (float)iv / 4;
        }

        public static bool IsSuperUser
        {
            get
            {
                return ((UserLv & SUPERUSER) != 0);
            }
        }

        public static bool IsLogLocal
        {
            get
            {
                return ((UserLv & LOG_LOCAL) != 0);
            }
        }

        public static bool IsLogRemote
        {
            get
            {
                return ((UserLv & LOG_REMOTE) != 0);
            }
        }

        public static bool IsEnableCheat
        {
            get
            {
                return ((UserLv & ENABLE_CHEAT) != 0);
            }
        }

        public static bool IsAdTest
        {
            get
            {
                return ((UserLv & AD_TEST) != 0);
            }
        }

        public static bool IsDummyIAP
        {
            get
            {
                return ((UserLv & DUMMY_IAP) != 0);
            }
        }

        public static bool IsDummyAD
        {
            get
            {
                return ((UserLv & DUMMY_AD) != 0);
            }
        }

        public static bool IsEchoInput
        {
            get
            {
                return ((UserLv & ECHO_INPUT) != 0);
            }
        }

        public static bool IsBigMouth
        {
            get
            {
                return ((UserLv & BIG_MOUTH) != 0);
            }
        }

        public static bool IsIapWhale
        {
            get
            {
                return ((UserLv & IAP_WHALE) != 0);
            }
        }

        public static bool IsIapCracker
        {
            get
            {
                return ((UserLv & IAP_CRACKER) != 0);
            }
        }

        /// <summary>
        /// Masks the field and shifts it down by 8 before scaling: with 0x400, (0x400 &amp; 0xf00)
        /// &gt;&gt; 8 is 4, so the result is 1.0.
        /// </summary>
        public static float AdFrequency
        {
            get
            {
                return GetFloat4Bit((UserLv & AD_FREQ) >> 8);
            }
        }

        /// <summary>
        /// Cached for the life of the process after first read; null means not loaded yet.
        /// </summary>
        static string _UUID = null;
        static string _ADID = null;

        /// <summary>
        /// Created once per install: a new GUID with a "_GUID" suffix is saved on first read, and
        /// later launches read it back from PlayerPrefs, so it stays the same until the stored
        /// preferences are cleared.
        /// </summary>
        public static string UUID
        {
            get
            {
                if (_UUID == null)
                {
                    if (PlayerPrefs.HasKey("UUID"))
                    {
                        _UUID = PlayerPrefs.GetString("UUID");
                    }
                    else
                    {
                        var guid = System.Guid.NewGuid();
                        _UUID = guid.ToString() + "_GUID";

                        PlayerPrefs.SetString("UUID", _UUID);
                        PlayerPrefs.Save();
                    }
                }

                return _UUID;
            }
        }

        public static string ADID
        {
            get
            {
                if (_ADID == null)
                {
                    // The native advertiser id is asked for only once; an empty or null answer
                    // falls back to UUID, and that fallback is cached too, so the native id is not
                    // asked for again in this process.
                    _ADID = NativeInterface.StaticAdvertiserIdentifier();

                    if (string.IsNullOrEmpty(_ADID))
                    {
                        Debugger.LogWarning("Profile.ADID not found using UUID", "[DEBUG]");
                        _ADID = UUID;
                    }
                }

                return _ADID;
            }
        }

        static string installVersion = null;

        public static string InstallVersion
        {
            get
            {
                if (installVersion == null)
                {
                    if (PlayerPrefs.HasKey("InstallVersion"))
                    {
                        installVersion = PlayerPrefs.GetString("InstallVersion");
                    }
                    else
                    {
                        // Goes through the setter, so the bundle version seen at first read is
                        // saved and returned on every later launch, even after updates.
                        InstallVersion = NativeInterface.GetBundleVersion();
                    }
                }
                return installVersion;
            }
            set
            {
                installVersion = value;
                PlayerPrefs.SetString("InstallVersion", installVersion);
                PlayerPrefs.Save();
            }
        }

        static bool isVersionChanged = false;
        public static bool IsVersionChanged
        {
            get
            {
                return isVersionChanged;
            }
        }

        static string oldVersion;
        static string currentVersion;

        public static string OldVersion
        {
            get
            {
                return oldVersion;
            }
        }
        public static string CurrentVersion
        {
            get
            {
                return currentVersion;
            }
        }

        public static void CheckCurrentVersion()
        {
            // With no stored current version the install version stands in as the old one, so the
            // first launch after install compares equal and reports no change.
            oldVersion = PlayerPrefs.GetString("CurrentVersion", InstallVersion);
            currentVersion = NativeInterface.GetBundleVersion();
            if (oldVersion != currentVersion)
            {
                Debug.Log("Profile.OnAppVersionChanged " + oldVersion + " => " + currentVersion);
                // Listeners receive OnAppVersionChanged with the old and new version strings;
                // IsVersionChanged then stays true for the rest of the process because nothing
                // resets it.
                Platform.BroadcastMessage("OnAppVersionChanged", new string[2] { oldVersion, currentVersion });
                isVersionChanged = true; ;
            }
            // Written on every launch, so the next launch compares against this version.
            PlayerPrefs.SetString("CurrentVersion", currentVersion);
        }

        /// <summary>
        /// MinValue marks that the value has not been loaded yet.
        /// </summary>
        static DateTime installTime = DateTime.MinValue;

        public static DateTime InstallTime
        {
            get
            {
                if (installTime == DateTime.MinValue)
                {
                    // The stored form is the URL-escaped UTC text ending in " GMT" that the setter
                    // writes through InstallTimeStr, so it is unescaped before the exact parse.
                    string dateTimeStr = PlayerPrefs.GetString("InstallTime", string.Empty);
                    if (dateTimeStr == string.Empty)
                    {
                        // No stored value means a first run: the current time becomes the install
                        // time and is saved.
                        InstallTime = DateTime.Now;
                    }
                    else
                    {
                        dateTimeStr = WWW.UnEscapeURL(dateTimeStr);
                        if (!DateTime.TryParseExact(dateTimeStr, "yyyy-MM-dd HH:mm:ss GMT", CultureInfo.InvariantCulture, DateTimeStyles.None, out installTime))
                        {
                            Debug.LogError("Profile.InstallTime parse Error : " + dateTimeStr);
                            // An unreadable stored value is replaced with now and saved, so the
                            // parse error is logged only once.
                            InstallTime = DateTime.Now;
                        }
                    }
                }
                return installTime;
            }
            set
            {
                // Assigned before InstallTimeStr is read, because that property reads the getter,
                // which then returns this value instead of loading the stored one.
                installTime = value;

                Debugger.Log("Profile.InstallTime is set to " + installTime.ToString(), "[DEBUG]");
                string data = InstallTimeStr;

                PlayerPrefs.SetString("InstallTime", data);

                PlayerPrefs.Save();
            }
        }

        public static string InstallTimeStr
        {
            get
            {
                // Converted to UTC, suffixed " GMT" and URL-escaped, because the same text is kept
                // in PlayerPrefs and sent as a query value by DWATTHelper.SendLog.
                return WWW.EscapeURL(InstallTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss") + " GMT");
            }
        }

        public static string LastStageName
        {
            get
            {
                // Returns "initial" until a stage has been started.
                return PlayerPrefs.GetString("DWATT.LastStage", "initial");
            }
            set
            {
                PlayerPrefs.SetString("DWATT.LastStage", value);
                // DWATTHelper 없이 PlayerPrefs.Save 할 경우를 대비. FirebaseAnalyticsHelper 에서 직접 사용하도록.
                PlayerPrefs.SetString("FirebaseAnalytics.LastStage", value);
                PlayerPrefs.Save();
            }
        }


        static float ElapseTime
        {
            get
            {
                return DWATTHelper.ElapseTime;
            }
        }


        /// <summary>
        /// Reading this property changes stored state: on the same UTC day it adds the running
        /// session's seconds to the stored total and saves the sum; on a new UTC day, or with no
        /// stored date, the total starts over at the running session's seconds. Example: stored 300
        /// with ElapseTime 60 returns 360 and stores 360. DWATTHelper.onEndSession reads it once
        /// per session end.
        /// </summary>
        public static float DailySessionTime
        {
            get
            {
                float dailySessionTime = 0;

                if (PlayerPrefs.HasKey("DailySessionDate"))
                {
                    string date = PlayerPrefs.GetString("DailySessionDate");
                    // Days are compared as UTC "yyyy-MM-dd" strings, so the daily total rolls over
                    // at UTC midnight, not local midnight.
                    if (date == DateTime.UtcNow.ToString("yyyy-MM-dd"))
                    {
                        dailySessionTime = PlayerPrefs.HasKey("DailySessionTime") ?
                            PlayerPrefs.GetFloat("DailySessionTime") + ElapseTime : ElapseTime;
                        PlayerPrefs.SetFloat("DailySessionTime", dailySessionTime);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        PlayerPrefs.SetString("DailySessionDate", DateTime.UtcNow.ToString("yyyy-MM-dd"));
                        PlayerPrefs.SetFloat("DailySessionTime", ElapseTime);
                        PlayerPrefs.Save();
                        dailySessionTime = ElapseTime;
                    }
                }
                else
                {
                    PlayerPrefs.SetString("DailySessionDate", DateTime.UtcNow.ToString("yyyy-MM-dd"));
                    PlayerPrefs.SetFloat("DailySessionTime", ElapseTime);
                    PlayerPrefs.Save();
                    dailySessionTime = ElapseTime;
                }

                return dailySessionTime;
            }
        }

        /// <summary>
        /// The getter also rolls the day: if the stored UTC date is missing or not today, it stores
        /// today's date with a count of 0 and returns 0. The setter writes only the count, so
        /// DailySessionCount += 1 first rolls the day and then stores 1 on a new day, or the stored
        /// count plus 1 on the same day.
        /// </summary>
        public static int DailySessionCount
        {
            get
            {
                int sessionCount = 0;

                if (PlayerPrefs.HasKey("DailySessionCountDate"))
                {
                    string date = PlayerPrefs.GetString("DailySessionCountDate");
                    if (date == DateTime.UtcNow.ToString("yyyy-MM-dd"))
                    {
                        sessionCount = PlayerPrefs.HasKey("DailySessionCount") ?
                            PlayerPrefs.GetInt("DailySessionCount") : 0;
                    }
                    else
                    {
                        PlayerPrefs.SetString("DailySessionCountDate", DateTime.UtcNow.ToString("yyyy-MM-dd"));
                        PlayerPrefs.SetInt("DailySessionCount", 0);
                        PlayerPrefs.Save();
                    }
                }
                else
                {
                    PlayerPrefs.SetString("DailySessionCountDate", DateTime.UtcNow.ToString("yyyy-MM-dd"));
                    PlayerPrefs.SetInt("DailySessionCount", 0);
                    PlayerPrefs.Save();
                }
                return sessionCount;
            }
            set
            {
                PlayerPrefs.SetInt("DailySessionCount", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// The getter returns the stored total plus the running session's seconds without saving;
        /// onEndSession writes the sum back through the setter. Example: stored 1000 with
        /// ElapseTime 60 reads 1060, and setting that stores 1060.
        /// </summary>
        public static float AccumSessionTime
        {
            get
            {
                if (PlayerPrefs.HasKey("AccumSessionTime"))
                {
                    return PlayerPrefs.GetFloat("AccumSessionTime") + ElapseTime;
                }
                else
                {
                    return ElapseTime;
                }
            }
            set
            {
                PlayerPrefs.SetFloat("AccumSessionTime", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Returns 0 until the first session end has been counted.
        /// </summary>
        public static int AccumSessionCount
        {
            get
            {
                if (PlayerPrefs.HasKey("AccumSessionCount"))
                {
                    return PlayerPrefs.GetInt("AccumSessionCount");
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                PlayerPrefs.SetInt("AccumSessionCount", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// True when no report time is stored, when the local time is past the stored one, or when
        /// the stored text can't be parsed, since the catch block falls through to the final
        /// return.
        /// </summary>
        public static bool IsServerReportDate
        {
            get
            {
                if (PlayerPrefs.HasKey("UserStaticsReportTime"))
                {
                    try
                    {
                        // DateTime.Parse reads the text under the current culture.
                        DateTime checkTime = DateTime.Parse(PlayerPrefs.GetString("UserStaticsReportTime"));
                        return (DateTime.Compare(DateTime.Now, checkTime) > 0);
                    }
                    catch (Exception e)
                    {
                        Debugger.LogError("Profile.IsServerReportDate DateTime Parse error" + PlayerPrefs.GetString("UserStaticsReportTime") + ", error message : " + e.ToString());
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Counts whole days from the install's UTC calendar date, taken at midnight, up to now in
        /// UTC. Example: installed at 23:00 UTC and read at 01:00 UTC the next day gives 1, not 0.
        /// </summary>
        public static Int16 DaysAfterInstall
        {
            get
            {
                // Round-tripping through the date-only string drops the time of day.
                DateTime installDate = Convert.ToDateTime(InstallTime.ToUniversalTime().ToString("yyyy-MM-dd"));
                DateTime utcTime = DateTime.UtcNow;
                return Convert.ToInt16((utcTime - installDate).Days);
            }
        }

        public static string IntegrityCheckKey
        {
            get
            {
                // Reads as an empty string when never set.
                return PlayerPrefs.GetString("UserStatics.ICK", string.Empty);
            }
            set
            {
                PlayerPrefs.SetString("UserStatics.ICK", value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Stores the level and applies it: local logging and the Play Games logger follow the
        /// LOG_LOCAL bit, and in play mode with the AD_TEST bit an AppiumServer object carrying
        /// HCP.Server is added. Values of zero or below are logged and replaced by DEFAULT_USER_LV.
        /// </summary>
        public static void SetUserLv(int lv)
        {
            if (lv == 0 || lv < 0)
            {
                Debugger.LogError("Profile.SetUserLv out of range set to default : " + lv);
                lv = DEFAULT_USER_LV;
            }

            userLv = lv;

            PlayerPrefs.SetInt("Profile.userLv", userLv);

            Debugger.EnableLocalLog = IsLogLocal;
            Debugger.Log("Profile.SetUserLv: " + lv + "  " + Profile.ToString(), "[DEBUG]");

            if (Application.isPlaying && IsAdTest)
            {
                // The lookup by name keeps repeated calls from adding a second host, and
                // DontDestroyOnLoad keeps the host across scene loads.
                if (GameObject.Find("AppiumServer") == null)
                {
                    GameObject host = new GameObject();
                    host.name = "AppiumServer";
                    host.AddComponent<HCP.Server>();
                    GameObject.DontDestroyOnLoad(host);
                }
            }

            GooglePlayGames.OurUtils.Logger.DebugLogEnabled = IsLogLocal;
        }

        /// <summary>
        /// Field initializers run before this body, so a missing stored level reads as
        /// DEFAULT_USER_LV, and SetUserLv runs on first use of the class.
        /// </summary>
        static Profile()
        {
            int default_lv = PlayerPrefs.GetInt("Profile.userLv", userLv);
            SetUserLv(default_lv);
        }

        /// <summary>
        /// Called once at start-up to detect and broadcast an app version change.
        /// </summary>
        public static void Init()
        {
            CheckCurrentVersion();
        }

        /// <summary>
        /// Short labels for each flag and the ad frequency, used in the SetUserLv debug log.
        /// </summary>
        public static string ToString()
        {
            return
                "SU(" + IsSuperUser + ") " +
                "LL(" + IsLogLocal + ") " +
                "LR(" + IsLogRemote + ") " +
                "EC(" + IsEnableCheat + ") " +
                "AT(" + IsAdTest + ") " +
                "DI(" + IsDummyIAP + ") " +
                "DA(" + IsDummyAD + ") " +
                "EI(" + IsEchoInput + ") " +
                "IW(" + IsIapWhale + ") " +
                "IC(" + IsIapCracker + ") " +
                "FQ(" + AdFrequency + ")";
        }

        public static float UsedMemory
        {
            get
            {
                return NativeInterface.GetUsedMemoryByMegabytes();
            }
        }

        static float usedMaxMemory = 0;
        /// <summary>
        /// Plain mean of the samples kept by UpdateFPSHistory, which holds at most the last 120.
        /// </summary>
        public static float FPS
        {
            get
            {
                float avgFPS = 0;
                foreach (var fps  in fpsHistory)
                {
                    avgFPS += fps;
                }
                return avgFPS / fpsHistory.Count;
                
            }
        }

        static Queue<float> fpsHistory = new Queue<float>();
        /// <summary>
        /// Keeps a sliding window: once the queue passes 120 samples the oldest is dropped, so it
        /// never holds more than 120.
        /// </summary>
        public static void UpdateFPSHistory(float fps)
        {
            fpsHistory.Enqueue(fps);
            if (fpsHistory.Count > 120)
                fpsHistory.Dequeue();

        }

        /// <summary>
        /// Stored as "yyyy-MM-dd"; with no stored value the default is DateTime.MinValue's date, so
        /// an unset birthday reads as year 1.
        /// </summary>
        public static DateTime Birthday
        {
            get
            {
                string birth_key = "BirthDay";
                DateTime birth = DateTime.MinValue;
                return Convert.ToDateTime(PlayerPrefs.GetString(birth_key, birth.ToString("yyyy-MM-dd")));
            }
            set
            {
                // MinValue is ignored, so an unset value never overwrites a stored birthday.
                if (value == DateTime.MinValue)
                {
                    return;
                }
                PlayerPrefs.SetString("BirthDay", value.ToString("yyyy-MM-dd"));
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// Subtracts the birth year from this year, then takes one off if this year's birthday is
        /// still ahead. Example: a year difference of 24 with the birthday later in the year than
        /// today gives 23.
        /// </summary>
        public static int Age
        {
            get
            {
                DateTime today = DateTime.Today;
                int age = today.Year - Birthday.Year;
                if (Birthday.Date > today.AddYears(-age))
                {
                    age--;
                }
                return age;
            }
        }
    }

}

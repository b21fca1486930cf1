/*
 * Holds one shared instance of each helper service, created when the class is first used, so every
 * caller reaches the same objects through these static fields. Attendance sets the shared
 * PriveLio.DailyReward settings and then asks DailyReward whether today earns a reward.
 * NextPlayLevel keeps a pointer to the level to resume as a '#'-joined string in
 * PlayerPrefsHelper.strValue and parses it back on Load.
 */
using UnityEngine;
using System;

// 이런 애들은 자기만의 로컬 퍼시스턴스가 있는 애들이라서 항상 이 데이터 센터를 통해 접근을 해야 한다.

public static class LocalDataCenter
{    
    /// <summary>
    /// All instances are created in the static initializer, so any state they keep is shared across
    /// the whole app.
    /// </summary>
    public static LocalizationByUI localizationByUI = new LocalizationByUI();
    public static LocalizationGeneral localizationGeneral = new LocalizationGeneral();

    public static Attendance attendance = new Attendance();
    public static DailyPuzzle dailyPuzzle = new DailyPuzzle();
    public static NextPlayLevel nextPlayLevel = new NextPlayLevel();

    public static PackageUnlocker packageUnlocker = new PackageUnlocker();
    public static LevelUnlocker levelUnlocker = new LevelUnlocker();
    public static KeepAssertPoint assertPoint = new KeepAssertPoint();

    public static TutorialManager tutorialManager = new TutorialManager();

    public static RealtimeDB realtimeDB = new RealtimeDB();
    public static FacebookAuthWithFirebase facebookAuthWithFirebase = new FacebookAuthWithFirebase();

    public static AFLogSender afLogSender = new AFLogSender();

    public static NotifyByMark notifyByMark = new NotifyByMark();

    public static AchievementReporter achievementReporter = new AchievementReporter();
    public static LeaderboardReporter leaderboardReporter = new LeaderboardReporter();

    public class Attendance
    {
        public int willBeReceived = -1;

        public Attendance() { }

        /// <summary>
        /// Sets a non-repeating, non-progressive cycle of 7 rewards on a 24-hour basis in the
        /// static DailyReward settings.
        /// </summary>
        public void Initialize ( )
        {
            PriveLio.DailyReward.isRepeatDailyReward = false;
            PriveLio.DailyReward.isProgressive = false;
            PriveLio.DailyReward.timeType = PriveLio.DailyReward.TIME_TYPE.HOUR_24;
            PriveLio.DailyReward.limit = 7;
        }
       
        /// <summary>
        /// today stays 0 unless DailyReward reports a reward day; in that case the day number is
        /// read before the day is marked as rewarded.
        /// </summary>
        public bool Visit ( out int today )
        {
            today = 0;
            bool result = PriveLio.DailyReward.IsRewardDay();

            PriveLio.Diagnostics.Debugger.Log("Attendance.Visit:" + result);
            if (result)
            {
                today = PriveLio.DailyReward.GetRewardDay();
                PriveLio.DailyReward.MarkTodayReward();
            }

            return result;
        }

        public bool HasRecivedReward(int day)
        {
            return PriveLio.DailyReward.HasRecivedReward(day);
        }

        /// <summary>
        /// Scans from day 7 down, so the highest stored reward key wins: with keys for days 1 to 3
        /// it returns 4, and with no keys it returns -1. A stored day 7 gives 8.
        /// </summary>
        public int GetNextDay()
        {
            int ret = -1;
            for (int day = 7; day >= 1; day--)
            {
                string key = string.Format("PriveLioDailyReward{0}", day);
                if( PlayerPrefsHelper.HasKey(key))
                {
                    // 오늘 넥스트 데이는 들어있는 키 +1이다.
                    ret = day + 1;
                    break;
                }
            }

            return ret;
        }
    }

    public class NextPlayLevel
    {
        // isExist = false : go to home lobby
        // isExist = true : go to package name and stage index.
        public bool isExist;
        public string packageName;
        public int levelIndex;

        public NextPlayLevel() {    }

        /// <summary>
        /// With enable false, package and level are not read and the stored value becomes
        /// "False#empty#0"; with enable true, both must be non-null.
        /// </summary>
        public void SetNextLevel(bool enable, Data.Package package, Data.Level level)
        {
            if ( enable == false )
            {
                isExist = false;
                packageName = "empty";
                levelIndex = 0;
                Save();
            }
            else
            //! isExist = true
            {
                isExist = true;
                packageName = package.packageName;
                levelIndex = level.levelIndex;
                Save();
            }
        }

        /// <summary>
        /// Builds the value as isExist#packageName#levelIndex, for example "True#forest#3", and
        /// writes it into the strValue dictionary under a fixed key.
        /// </summary>
        public void Save ( )
        {
            string key = "key.nextplaylevel";

            if(PlayerPrefsHelper.strValue.ContainsKey(key) == false )
            {
                PlayerPrefsHelper.strValue[key] = string.Format("{0}#{1}#{2}", isExist, packageName, levelIndex);
            }
            else
            {
                PlayerPrefsHelper.strValue[key] = string.Format("{0}#{1}#{2}", isExist, packageName, levelIndex);
            }
        }

        /// <summary>
        /// Fills this instance's fields in place and returns this; it returns null when the key is
        /// absent or a field fails to parse.
        /// </summary>
        public NextPlayLevel Load ( )
        {
            string key = "key.nextplaylevel";
            if(PlayerPrefsHelper.HasKey(key) == false ) { return null; }

            string datastring = PlayerPrefsHelper.strValue[key];
            string[] fields = datastring.Split('#');

            // bool.TryParse accepts the "True" and "False" text written by Save, ignoring case.
            if( bool.TryParse(fields[0], out isExist) == false )
            {
                PriveLio.Diagnostics.Debugger.Assert(false, "nextlevel.parse.failed.bool");
                return null;
            }

            packageName = fields[1];
            
            if( int.TryParse(fields[2], out levelIndex) == false )
            {
                PriveLio.Diagnostics.Debugger.Assert(false, "nextlevel.parse.failed.int");
                return null;
            }
            return this;
        }
    }
}

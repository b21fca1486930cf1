/*
 * Grants attendance rewards tied to rewarded videos: a day counts as attended once the player has
 * watched LIMIT_VIDEO_COUNT videos that day. The Context (attended days, last install day seen,
 * today's video count) is stored as JSON in PlayerPrefs and loaded lazily by InappRewardContext.
 * Process shows a video and, on success, calls DataCenter.UpdateRewardContext. Check grants
 * rewards that are due from the reward table and records the granted item keys, which
 * CheckRewardPopup consumes once to choose a popup.
 */
using System.Collections.Generic;

public class RewardedInAppBinder
{
    public const int LIMIT_VIDEO_COUNT = 3;

    RewardedInAppBinder.Context __inappRewardContext;

    public RewardedInAppBinder.Context InappRewardContext {
        // Loads once, then serves the cached object. A saved context goes through
        // UpdateContext(false), so a day change since the last save is applied before use.
        get {
            if (__inappRewardContext != null)
                return __inappRewardContext;

            var contextStr = UnityEngine.PlayerPrefs.GetString("key.attendance.rewardday", string.Empty);
            if (string.IsNullOrEmpty(contextStr))
            {
                __inappRewardContext = new RewardedInAppBinder.Context();
                return __inappRewardContext;
            }

            __inappRewardContext = UnityEngine.JsonUtility.FromJson<RewardedInAppBinder.Context>(contextStr).UpdateContext(false);

            return __inappRewardContext;
        }
    }

    public bool IsAvailable()
    {
        // Available while any reward is still unreceived and today's video count is below the
        // limit.
        var targets = System.Array.FindAll(DataContainer<Data.Root>.Data.rewardArray, item => !item.@record.received);
        if (targets.Length < 1)
        {
            return false;
        }

        if (InappRewardContext.todayShowVideoCount >= LIMIT_VIDEO_COUNT)
        {
            return false;
        }

        return true;
    }

    public static int PriveLioProfileDaysAfterInstall {
        get { return PriveLio.Profile.DaysAfterInstall; }
    }

    public bool Check()
    {
        bool isUpdated = false;

        // Attended days are compared with each reward's attendedDay. Rewards for earlier days are
        // granted in full; the reward for exactly this day is granted only once today's video
        // count reaches the limit.
        var today = InappRewardContext.attendedDays;

        Debugger.Log("RewardedInAppBinder.Check.today:" + today, "[DEBUG]", false);

        var targets = System.Array.FindAll(DataContainer<Data.Root>.Data.rewardArray, item => today >= item.attendedDay && !item.@record.received);
        if (targets.Length < 1) return false;

        for (int i = 0; i < targets.Length; i++)
        {
            var item = targets[i];

            if (today < item.attendedDay) continue;

            // Example: with attendedDays 4 and rewards for days 2 and 4 unreceived, day 2 is
            // granted outright and day 4 waits for the video limit.
            if (today > item.attendedDay)
            {
                for (int j = 0; j < item.reward.Length; j++)
                {
                    string itemKey = item.reward[j].str;
                    int itemValue = item.reward[j].v;

                    CBUtility.Gain(itemKey, itemValue, $"{typeof(RewardedInAppBinder).Name}");

                    // lastReceivedItemMap counts the granted keys for CheckRewardPopup.
                    if(!lastReceivedItemMap.ContainsKey(itemKey))
                    {
                        lastReceivedItemMap.Add(itemKey, 0);
                    }

                    lastReceivedItemMap[itemKey] += 1;
                }
                isUpdated = true;

                item.@record.received = true;
                item.SaveContext();
   
            }
            else if (InappRewardContext.todayShowVideoCount >= LIMIT_VIDEO_COUNT)
            {
                for (int j = 0; j < item.reward.Length; j++)
                {
                    string itemKey = item.reward[j].str;
                    int itemValue = item.reward[j].v;

                    // On the current day, each item is granted only if the wallet holds none of
                    // it. The reward is marked received either way.
                    if (PriveLio.Wallet.GetItemCount(itemKey) < 1)
                    {
                        CBUtility.Gain(itemKey, itemValue, $"{typeof(RewardedInAppBinder).Name}");
                        if (!lastReceivedItemMap.ContainsKey(itemKey))
                        {
                            lastReceivedItemMap.Add(itemKey, 0);
                        }

                        lastReceivedItemMap[itemKey] += 1;
                    }
                }
                isUpdated = true;

                item.@record.received = true;
                item.SaveContext();
            }
        }

        return isUpdated;

    }

    public void Process(System.Action<bool> callback = null)
    {
        System.Action<bool> completed = (success) => 
        {
            if(success)
            {
                DataCenter.UpdateRewardContext();
            }

            if (callback != null)
            {
                callback.Invoke(success);
            }
        };

        CBUtility.ShowVideo("rewardedInAppItem", completed);
    }

    public Dictionary<string, int> lastReceivedItemMap = new Dictionary<string, int>();

    public string CheckRewardPopup()
    {
        if(lastReceivedItemMap.Keys.Count < 1)
        {
            return string.Empty;
        }

        // The map is copied and then cleared, so each batch of grants drives at most one popup.
        var lastReceivedItemMapCopy = new Dictionary<string, int>(lastReceivedItemMap);

        lastReceivedItemMap.Clear();

        // Any of the three christmas items selects the christmasSkinPackage popup. Otherwise the
        // result is whichever key the dictionary enumerates first.
        if (lastReceivedItemMapCopy.ContainsKey("dot_christmas1") 
            || lastReceivedItemMapCopy.ContainsKey("line_christmas1")
            || lastReceivedItemMapCopy.ContainsKey("board_christmas1"))
        {
            return "christmasSkinPackage";
        }

        foreach(var kv in lastReceivedItemMapCopy)
        {
            return kv.Key;
        }

        return string.Empty;
    }

    [System.Serializable]
    public class Context
    {
        public int attendedDays;
        public int lastDaysAfterInstall;
        public int todayShowVideoCount;

        /// <summary>
        /// byShowVideo marks a video that was just watched, and it adds to the count before the day
        /// check. On the same or an earlier day, the counts are saved unchanged. On a later day,
        /// the previous day counts as attended only if its count reached the limit. Example:
        /// loading with count 3 and last day 6 on day 7 adds one attended day, sets the last day to
        /// 7 and sets the count to 0.
        /// </summary>
        public RewardedInAppBinder.Context UpdateContext(bool byShowVideo = true)
        {
            if (byShowVideo)
            {
                todayShowVideoCount++;
            }
            var daysAfterInstall = RewardedInAppBinder.PriveLioProfileDaysAfterInstall;
            if (daysAfterInstall <= lastDaysAfterInstall)
            {
                ApplyChanges();
                Debugger.Log($"att:{attendedDays},day:{daysAfterInstall},video:{todayShowVideoCount}","rewarded", false);
                return this;
            }

            if (todayShowVideoCount >= LIMIT_VIDEO_COUNT) attendedDays++;

            lastDaysAfterInstall = daysAfterInstall;
            todayShowVideoCount = byShowVideo ? 1 : 0;

            ApplyChanges();

            Debugger.Log($"att:{attendedDays},day:{lastDaysAfterInstall},video:{todayShowVideoCount}","rewarded", false);
            return this;
        }

        public void ApplyChanges()
        {
            UnityEngine.PlayerPrefs.SetString("key.attendance.rewardday", UnityEngine.JsonUtility.ToJson(this));
        }
    }
}

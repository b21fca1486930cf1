/*
 * Shows the seven-day attendance reward popup. The static entry reads the pending attendance day,
 * clears it, gathers each day's received flag and opens the popup with a zero-based today. On the
 * way in, the popup builds one item per parent slot once and previews them as plain day labels.
 * When the show animation starts, it applies today, past and future states from the stored
 * parameters.
 */
using PriveLio.Extension;
using Data;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SevenDayRewardPopupHandler : UGUIPopup
{
    public const int REWARD_DAY_COUNT = 7;

    private bool __isInitialized;

    public DayRewardItem objItemSource;
    public Transform[] tfmItemParentArray;

    [System.NonSerialized]
    public List<DayRewardItem> objItemList;

    /// <summary>
    /// Returns false and opens nothing when the pending day is outside 1 to 7; the pending value is
    /// reset to -1 before that check, so it is consumed either way. On success onClose is handed to
    /// the popup as its close callback.
    /// </summary>
    public static bool ShowSevenDayRewardPopup(System.Action onClose)
    {
        List<bool> rewardedList = new List<bool>();

        int today = DataCenter.attendance.willBeReceived;
        DataCenter.attendance.willBeReceived = -1;

        for (int day = 1; day <= REWARD_DAY_COUNT; day++)
        {
            bool rewarded = DataCenter.attendance.HasRecivedReward(day);
            rewardedList.Add(rewarded);
        }

        if (today < 1 || today > REWARD_DAY_COUNT)
        {
            Debugger.Log("SevenDayRewardPopupHandler.Attendance.InvalidToday : " + today, "[DEBUG]", true);
            return false;
        }

        Debugger.Log("SevenDayRewardPopupHandler.Attendance.Success:" + today, "[DEBUG]", true);
        // Attendance days count from 1 while items count from 0, so day 3 becomes index 2.
        today--;
        ShowPopup("SevenDayRewardPopup",
                new UGUIRoot.Parameter()
                    .Set("rewarded", rewardedList)
                    .Set("today", today),
                delegate (UGUIRoot.Parameter parameter)
                {
                    onClose();
                });

        return true;
    }

    /// <summary>
    /// Runs once per popup instance: one hidden copy of objItemSource per parent slot, and the
    /// source itself is hidden.
    /// </summary>
    private void Initialize()
    {
        if (__isInitialized)
            return;
        __isInitialized = true;

        objItemList = new List<DayRewardItem>();
        for (int i = 0; i < tfmItemParentArray.Length; i++)
        {
            DayRewardItem newItem = Instantiate(objItemSource, tfmItemParentArray[i]);
            newItem.TfmCached.localPosition = Vector3.zero;
            objItemList.Add(newItem);

            newItem.ObjCached.SetActiveOptimizely(false);
        }
        objItemSource.ObjCached.SetActiveOptimizely(false);
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);
        Initialize();

        // Needs at least REWARD_DAY_COUNT parent slots, since items are indexed up to 6.
        for (int i = 0; i < REWARD_DAY_COUNT; i++)
        {
            objItemList[i].Preview(i + 1);
        }
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {

    }

    /// <summary>
    /// today must index rewardArray, which the assert checks.
    /// </summary>
    private void ProcessReceive(int today)
    {
        Debugger.Assert(today > -1 && today < DataContainer<Root>.Data.sevenDayReward.rewardArray.Length,
                            "SevenDayRewardPopup.ProcessReceive.today : " + today);

        SevenDayRewardPerDay reward = DataContainer<Root>.Data.sevenDayReward.rewardArray[today];
    }

    [ContextMenu("Test")]
    public void Test()
    {
        Initialize();
        // With today 3: index 0 shows NOT_REWARDED, 1 and 2 REWARDED, 3 TODAY, and 4 to 6 HIDE;
        // the eighth flag is never read.
        Set(new List<bool>() { false, true, true, true, false, true, false, false }, 3);
    }

    /// <summary>
    /// Days before today show received or missed, today gets TODAY, and later days stay hidden as
    /// gifts; the reward key and count come from rewardArray at the same index.
    /// </summary>
    public void Set(List<bool> rewardedList, int today)
    {
        for (int i = 0; i < REWARD_DAY_COUNT; i++)
        {
            DayRewardItem.ItemType itemType = DayRewardItem.ItemType.NONE;
            if (i == today)
            {
                itemType |= DayRewardItem.ItemType.TODAY;
            }
            else if (i > today)
            {
                itemType |= DayRewardItem.ItemType.HIDE;
            }
            else if (rewardedList[i])
            {
                itemType |= DayRewardItem.ItemType.REWARDED;
            }
            else
            {
                itemType |= DayRewardItem.ItemType.NOT_REWARDED;
            }

            objItemList[i].Set(i + 1, itemType, DataContainer<Root>.Data.sevenDayReward.rewardArray[i].itemKey, DataContainer<Root>.Data.sevenDayReward.rewardArray[i].itemCount);
        }
    }

    public override void DoDataExchange()
    {

    }

    /// <summary>
    /// Escape behaves like the get button and closes the popup.
    /// </summary>
    public override void OnEscape()
    {
        HandleOnClickGetButton();
    }

    /// <summary>
    /// Hidden items are shown again by the next Preview.
    /// </summary>
    public override void OnLeaveView()
    {
        objItemList.ForEach(item => item.ObjCached.SetActiveOptimizely(false));
    }

    public override void OnShowAnim()
    {
        var rewarded = _storedOpenParameter["rewarded"] as List<bool>;
        var today = (int)_storedOpenParameter["today"];

        ProcessReceive(today);

        Set(rewarded, today);
    }

    public override void OnHideAnim()
    {

    }

    public void HandleOnClickGetButton()
    {
        Close(null, null);
    }
}

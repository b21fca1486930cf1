/*
 * Shows one day of the attendance reward row: Preview fills in only the day label, and Set turns a
 * combination of ItemType flags into which child objects are visible and which animation plays.
 */
using System;
using TMPro;
using UnityEngine;

public class DayRewardItem : CachedMonoBehaviour
{
    /// <summary>
    /// Each value is a separate bit, so values can be combined and each is tested on its own with a
    /// mask.
    /// </summary>
    [Flags]
    public enum ItemType
    {
        NONE = 0,
        HIDE = 1,
        TODAY = 2,
        REWARDED = 4,
        NOT_REWARDED = 8
    }

    public TextMeshProUGUI lblDay;
    public GameObject objHintParent;
    public TextMeshProUGUI lblHintCount;
    public GameObject objGift;
    public GameObject objRewarded;
    public GameObject objNotRewarded;
    public GameObject objBlank;
    public GameObject objToday;

    public Animator rewardAnimator;

    /// <summary>
    /// Disables the animator and clears the hint count, leaving just "Day n" on screen.
    /// </summary>
    public void Preview(int index)
    {
        rewardAnimator.enabled = false;
        lblHintCount.text = string.Empty;
        lblDay.text = string.Format("Day {0}", index);
        ObjCached.SetActiveOptimizely(true);
    }

    public void Set(int index, ItemType itemType, string itemKey, int hintCount)
    {
        ObjCached.SetActiveOptimizely(true);
        lblHintCount.text = hintCount.ToString();

        Debugger.Assert(itemKey.Equals("hint"), "item is not hint");

        // HIDE shows the gift and hides the hint count; without it the count is shown.
        objGift.SetActiveOptimizely((itemType & ItemType.HIDE) != 0);
        if((itemType & ItemType.HIDE) != 0)
        {
            objGift.transform.localScale = Vector3.one;
        }
        objHintParent.SetActiveOptimizely((itemType & ItemType.HIDE) == 0);
        objToday.SetActiveOptimizely((itemType & ItemType.TODAY) != 0);
        objRewarded.SetActiveOptimizely((itemType & ItemType.REWARDED) != 0);
        objNotRewarded.SetActiveOptimizely((itemType & ItemType.NOT_REWARDED) != 0);
        // The blank overlay marks past days, rewarded or not.
        objBlank.SetActiveOptimizely((itemType & ItemType.REWARDED) != 0 || (itemType & ItemType.NOT_REWARDED) != 0);

        // REWARDED wins over TODAY: an item with both flags plays "check", not "appear".
        if ((itemType & ItemType.REWARDED) != 0)
        {
            rewardAnimator.enabled = true;
            rewardAnimator.Play("check", 0, 0.0f);
        }
        else if ((itemType & ItemType.TODAY) != 0)
        {
            rewardAnimator.enabled = true;
            rewardAnimator.Play("appear", 0, 0.0f);
        }
        else
        {
            rewardAnimator.enabled = false;
            rewardAnimator.StopPlayback();
        }
    }
}

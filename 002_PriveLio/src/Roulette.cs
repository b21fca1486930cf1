/*
 * Picks a weighted random roulette reward and tracks a star gauge and a run counter in
 * PlayerPrefs. Progress adds one to the gauge, up to GAUGE_MAX, and Use empties it. Both increment
 * ExecutedCount and set prevGaugeValue to the gauge value before the change. PickReward rolls
 * against the weights and hands the chosen entry to ProcessReceiveReward, which grants stars or
 * the line item and records the outcome in lastReceivedReward.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Roulette
{
    const string STAR = "star";

    /// <summary>
    /// Each entry holds an item key, an amount, a weight (item3) and item4, which is only logged
    /// here. The weights total 104.
    /// </summary>
    public static readonly List<QuadruplePoint<string, int, float, int>> rewardList = new List<QuadruplePoint<string, int, float, int>>()
    {
        new QuadruplePoint<string, int, float, int>("star",1, 17.5f, 0),
        new QuadruplePoint<string, int, float, int>("star",1, 17.5f, 2),
        new QuadruplePoint<string, int, float, int>("star",1, 17.5f, 4),
        new QuadruplePoint<string, int, float, int>("star",1, 17.5f, 6),
        new QuadruplePoint<string, int, float, int>("star",3, 20.5f, 3),
        new QuadruplePoint<string, int, float, int>("star",5, 10f, 5),
        new QuadruplePoint<string, int, float, int>("star",10, 3f, 7),
        new QuadruplePoint<string, int, float, int>("line_christmas3",1, 0.5f, 1)
    };

    public QuadruplePoint<string, int, float, int> lastReceivedReward;

    public const int GAUGE_MAX = 5;

    public int prevGaugeValue;

    public int GaugeValue {
        get {
            return PlayerPrefs.GetInt("key.rouleete.gauge.star", 0);
        }
        set {
            PlayerPrefs.SetInt("key.rouleete.gauge.star", value);
        }
    }

    public int ExecutedCount {
        get {
            return PlayerPrefs.GetInt("key.roulette.executed", 0);
        }
        set {
            PlayerPrefs.SetInt("key.roulette.executed", value);
        }
    }
    public void Use()
    {
        ExecutedCount++;

        prevGaugeValue = 0;

        GaugeValue = 0;
    }

    public void Progress()
    {
        ExecutedCount++;

        int current = this.GaugeValue;

        prevGaugeValue = current;

        current = Mathf.Clamp(current + 1, 0, GAUGE_MAX);

        this.GaugeValue = current;
    }

    public void PickReward()
    {
        // Example: a roll of 75 passes the cumulative sums 17.5, 35, 52.5 and 70, then stops at
        // 90.5, giving 3 stars. The first entry is kept if no sum exceeds the roll.
        var roll = UnityEngine.Random.Range(0f, rewardList.Sum(reward => reward.item3));

        float currentProbability = 0f;

        var pickedReward = rewardList[0];

        for (int i = 0; i < rewardList.Count; i++)
        {
            currentProbability += rewardList[i].item3;
            if (roll < currentProbability)
            {
                Debugger.Log("reward:" + rewardList[i].item1 + "," + rewardList[i].item2, "[DEBUG]", true);
                pickedReward = rewardList[i];
                break;
            }
        }

        ProcessReceiveReward(pickedReward);
    }

    void ProcessReceiveReward(QuadruplePoint<string, int, float, int> reward )
    {
        lastReceivedReward = reward;

        Debugger.Log(
            "Roulette.Reward:" +
            reward.item1 + "," +
            reward.item2 + "," +
            reward.item3 + "," +
            reward.item4,
            "[DEBUG]", true
            );

        if (reward.item1.Equals(STAR))
        {
            DataCenter.star.Gain(reward.item2, $"roulette");
        }
        else
        {
            // A player who already owns line_christmas3 gets the largest star amount in the list
            // (10) instead. lastReceivedReward is switched to that entry so it shows what was
            // actually given.
            if( HasBlueLine() )
            {
                int max = -1;

                QuadruplePoint<string, int, float, int> find = rewardList[0];

                rewardList.ForEach(item =>
                {
                    if (item.item1.Equals(STAR) && item.item2 > max)
                    {
                        max = item.item2;
                        find = item;
                    }
                });

                DataCenter.star.Gain(max, $"roulette");

                lastReceivedReward = find;
            }
            else
            {
                CBUtility.Gain("line_christmas3", 1, $"RewardRoulette");
            }
        }
    }

    bool HasBlueLine()
    {
        return PriveLio.Wallet.GetItemCount("line_christmas3") > 0;
    }

}

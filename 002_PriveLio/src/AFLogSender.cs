/*
 * Sends AppsFlyer events for install-day milestones and for two specific levels. Each static entry
 * point forwards to the instance held in DataCenter.afLogSender. SendDayEvent writes a PlayerPrefs
 * marker for the day number before it forwards, so each day is handled at most once per device.
 * Only days 0 to 2 reach AppsFlyer. The start and clear events are sent only for one package and
 * level pair each.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using TTLight = DWATTLight;

public class AFLogSender
{
    public static void SendDayEvent()
    {
        int todayNumber = Profile.DaysAfterInstall;
        string key = "AppsFlyer.DayEvent." + todayNumber;
        // The marker is written before SendDayEventInternal filters by day, so days past 2 are
        // also marked and never handled again.
        if (PlayerPrefs.HasKey(key)) return;
        PlayerPrefs.SetInt(key, 1);
        DataCenter.afLogSender.SendDayEventInternal(todayNumber);
    }

    void SendDayEventInternal(int day)
    {
        string eventName = string.Format("af_d{0}", day);

        // 디버닝용으로 처리합니다.
        if (DefineHelper.IsEditor)
        {
            string logRecord = "apssflyer log" + string.Format("[dayevent.eventName:{0}]", eventName);
            Debugger.Log(logRecord, "[DEBUG]", true);
        }


        // Only install days 0, 1 and 2 are tracked. Day 3 builds "af_d3" and still logs it in the
        // editor, but then returns here.
        switch (day)
        {
            case 0:
            case 1:
            case 2:
                break;
            default:
                return;
        }

        // The payload has a single entry, keyed by the event name itself, with the value "1".
        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>() { { eventName, "1" } });

        
    }

    public static void SendStartEvent(string packageName, int levelIndex)
    {
        DataCenter.afLogSender.SendStartEventInternal(packageName, levelIndex);
    }

    public static void SendClearEvent(string packageName, int levelIndex)
    {
        DataCenter.afLogSender.SendClearEventInternal(packageName, levelIndex);
    }

    public void SendStartEventInternal(string packageName, int levelIndex)
    {
        string eventName = string.Format("af_level{0}_open", levelIndex);

        // The joined text must equal "Lesson_1", which means package "Lesson" at level 1. Any
        // other pair returns without sending anything.
        if (packageName + "_" + levelIndex == "Lesson_1") { }
        else return;

        // 디버닝용으로 처리합니다.
        if (DefineHelper.IsEditor)
        {
            string logRecord = "apssflyer log. start level lesson.1 : " + eventName;
            Debugger.Log(logRecord, "[DEBUG]", true);
        }

        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>() { { eventName, "1" } });

    }

    public void SendClearEventInternal(string packageName, int levelIndex)
    {
        string eventName = string.Format("af_level{0}_clear", levelIndex);

        // Likewise, only package "Oak" at level 30 gets through, and it sends "af_level30_clear".
        if (packageName + "_" + levelIndex == "Oak_30") { }
        else return;

        // 디버닝용으로 처리합니다.
        if (DefineHelper.IsEditor)
        {
            string logRecord = "apssflyer log. clear level oak.30 : " + eventName;
            Debugger.Log(logRecord, "[DEBUG]", true);
        }

        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>() { { eventName, "1" } });
    }
}

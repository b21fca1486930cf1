/*
 * Mirrors the calls of the Android notification wrapper. Each call only writes a fixed label to
 * the Unity log and schedules or cancels nothing, and Init does nothing at all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
    public static class AlarmDummy
    {
        public static void Init()
        {
        }
        public static void Register(int index, string title, string message, DateTime date, bool isSoundEnabled = false)
        {
            Debug.Log("PriveLio.Alarm - Register");
        }
        public static void Unregister(List<Alarm.Entry> unregisterEntrys, int index)
        {
            Debug.Log("PriveLio.Alarm - Unregister");
        }
        public static void AllUnregister(List<Alarm.Entry> entrys)
        {
            Debug.Log("PriveLio.Alarm - AllUnregister");
        }
    }
}

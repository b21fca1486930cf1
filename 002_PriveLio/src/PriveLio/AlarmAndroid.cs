/*
 * Schedules and cancels local device notifications through a singleton returned by instance() on a
 * Java class of the app. Each method gets a fresh wrapper of that singleton and disposes it when
 * done. Failures reported by the Java side are only logged, never thrown. Init does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
    public static class AlarmAndroid
    {
        public static void Init()
        {

        }
        public static void Register(int index, string title, string message, DateTime date, bool isSoundEnabled = false)
        {
            string java_title = title;
            string java_message = message;
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.privelio.LocalNotification"))
            {
                using (AndroidJavaObject javaObject = javaClass.CallStatic<AndroidJavaObject>("instance"))
                {
                    // The Java call receives message before title, then the date as text, the
                    // sound flag and the index. The text comes from DateTime.ToString, so its
                    // format follows the current culture.
                    bool result = javaObject.Call<bool>("registNotification",
                        new object[] { java_message, java_title, date.ToString(), isSoundEnabled, index });
                    if (result == false)
                    {
                        Debug.Log("AlarmRegister Fail");
                    }
                }
            }
        }

        public static void Unregister(List<Alarm.Entry> unregisterEntrys, int index)
        {
            int failCnt = 0;
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.privelio.LocalNotification"))
            {
                using (AndroidJavaObject javaObject = javaClass.CallStatic<AndroidJavaObject>("instance"))
                {
                    // Each entry's own index is sent, and the int parameter is not read. An empty
                    // list makes no calls and logs nothing.
                    foreach (Alarm.Entry entry in unregisterEntrys)
                    {
                        bool result = javaObject.Call<bool>("unregistNotification",
                        new object[] { entry.index });
                        if (result == false)
                        {
                            failCnt++;
                        }
                    }

                }
            }

            // Failures are counted instead of stopping the loop, so one failed entry does not
            // leave later ones registered.
            if (failCnt > 0)
            {
                Debug.Log("AlarmUnregister failCnt : " + failCnt);
            }
        }

        public static void AllUnregister(List<Alarm.Entry> entrys)
        {
            int failCnt = 0;
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.privelio.LocalNotification"))
            {
                using (AndroidJavaObject javaObject = javaClass.CallStatic<AndroidJavaObject>("instance"))
                {
                    // Works the same as Unregister, with a different log label: every listed entry
                    // is cancelled by its index.
                    foreach (Alarm.Entry entry in entrys)
                    {
                        bool result = javaObject.Call<bool>("unregistNotification",
                        new object[] { entry.index });
                        if (result == false)
                        {
                            failCnt++;
                        }
                    }

                }
            }

            if (failCnt > 0)
            {
                Debug.Log("AllUnregister failCnt : " + failCnt);
            }
        }
    }
}

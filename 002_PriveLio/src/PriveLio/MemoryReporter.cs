/*
 * Lets Android call back into C# when the system trims memory, and logs each call. StartReporting
 * builds one Java-interface proxy, keeps it in a static field and passes it to the application
 * object through SetListener; any later call only logs a warning.
 */
using UnityEngine;

namespace PriveLio
{
    public class MemoryReporter : AndroidJavaProxy
    {
        /// <summary>
        /// Holds the single registered proxy; being non-null marks reporting as already started.
        /// </summary>
        private static MemoryReporter mr;

        public MemoryReporter() : base("com.privelio.privelioext.MemoryListener")
        {

        }

        public static void StartReporting()
        {
            if (mr != null)
            {
                Debug.LogWarning("MemoryReporter aleady running...");
            }
            else
            {
                mr = new MemoryReporter();
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject appContext = currentActivity.Call<AndroidJavaObject>("getApplication");
                appContext.Call("SetListener", mr);
            }
        }

        /// <summary>
        /// Java calls this through the proxy; pss is printed as given, before SystemInfo's total
        /// memory size.
        /// </summary>
        public void onTrimMemory(int level, string pss)
        {
            string memo = string.Format("{0}/{1}", pss, SystemInfo.systemMemorySize);

            Debug.Log(string.Format("MemoryReporter.OnTrimMemory({0}) : {1}mb", level, memo));
        }
    }
}

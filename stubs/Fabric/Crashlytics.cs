// Stand-in for Fabric's Crashlytics plug-in (Fabric.Crashlytics): keys are written to the log
// ("[Crashlytics] ..."); Crash, which ends the app on a device, throws an exception instead.
using System;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void SetKeyValue(string key, string value) { UnityEngine.Debug.Log("[Crashlytics] " + key + " = " + value); }

		public static void Crash()
		{
			UnityEngine.Debug.Log("[Crashlytics] crash requested");
			throw new InvalidOperationException("Crashlytics.Crash: deliberate crash");
		}
	}
}

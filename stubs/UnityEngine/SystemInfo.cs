// Stand-in for Unity's SystemInfo: plain values for this machine (the operating system's description and its
// memory in MB); there is no device model or graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return "Console host"; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}

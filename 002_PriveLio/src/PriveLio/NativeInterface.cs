/*
 * The device queries the game asks of the native side, answered from the engine's Application,
 * Screen and process data. The share sheet has no device here: it is logged and reported done.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace PriveLio
{
	public static class NativeInterface
	{
		public static string GetBundleVersion()
		{
			return Application.version;
		}

		public static string GetBundleIdentifier()
		{
			return Application.identifier;
		}

		// No advertising id on this machine; Profile.ADID then falls back to its UUID.
		public static string StaticAdvertiserIdentifier()
		{
			return string.Empty;
		}

		public static void ApplicationQuit()
		{
			Application.Quit();
		}

		// A screen of 7 inches or more across is a tablet.
		public static bool IsTablet()
		{
			float dpi = GetScreenDPI();
			return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi >= 7f;
		}

		public static float GetScreenDPI()
		{
			return Screen.dpi > 0 ? Screen.dpi : 160f;
		}

		// A smart banner (no fixed height) is 32, 50 or 90 dp high by the screen height in dp.
		public static int GetBannerHeightInPixel(AdSize size)
		{
			float density = GetScreenDPI() / 160f;
			float screenDp = Screen.height / density;
			int dp = size.Height > 0 ? size.Height : (screenDp <= 400 ? 32 : screenDp <= 720 ? 50 : 90);
			return (int)(dp * density);
		}

		public static float GetUsedMemoryByMegabytes()
		{
			return System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / (1024f * 1024f);
		}

		public static void ShowShare(string title, string message, Texture2D image, Action<bool> callback)
		{
			Debug.Log("[Share] " + title + ": " + message);
			Platform.SafeCallback(callback, true);
		}
	}
}

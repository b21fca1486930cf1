// Stand-in for Unity's Application, Time, Screen, Handheld and UnityEngine.SceneManagement: paths, platform and
// editor flag from Engine's setting, network reachability from HOST_OFFLINE, scene loads through Engine, and a
// fixed frame clock of 1/60 s.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxEditor = 16, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Application
	{
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static bool isEditor { get { return Engine.IsEditor; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return Engine.IsEditor ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android; } }
		public static string companyName { get { return "DefaultCompany"; } }
		public static string productName { get { return "Game"; } }
		public static string identifier { get { return "com.DefaultCompany.Game"; } }
		public static string version { get { return "1.5.0"; } }
		public static NetworkReachability internetReachability
		{
			get { return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HOST_OFFLINE")) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>
		/// Only prints the URL; Unity opens it in the system's browser or handling app.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Engine.Quit(); }
		public static void LoadLevel(string name) { Engine.LoadScene(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadSceneAsync(levelName); }
	}

	public static class Time
	{
		const double Step = 1.0 / 60.0;
		internal static double timeAsDouble, unscaledTimeAsDouble;

		public static float time { get { return (float)timeAsDouble; } }
		/// <summary>
		/// A fixed 1/60 s step times timeScale, where Unity measures the last frame's real
		/// duration.
		/// </summary>
		public static float deltaTime { get { return (float)(Step * timeScale); } }
		public static float unscaledDeltaTime { get { return (float)Step; } }
		/// <summary>
		/// Steps 1/60 s per frame, not by the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledTimeAsDouble; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			frameCount++;
			timeAsDouble += Step * timeScale;
			unscaledTimeAsDouble += Step;
		}

		internal static void Restart()
		{
			frameCount = 0;
			timeAsDouble = unscaledTimeAsDouble = 0;
			timeScale = 1f;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values here; Unity reports the device's display.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 440f; } }
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName }; }
	}
}

// Stand-in for the parts of the Google Play Games plug-in that the game's own copies of its files
// (GooglePlayGames/**) and Profile.cs use: OurUtils.Logger's switch, PlayGamesHelperObject's
// hand-over to the main thread (run in the next frame), PlayGamesUserProfile and ResponseStatus.
using System;
using PluginSupport;

namespace GooglePlayGames
{
	// Only constructed (by the copy's multiplayer Player); nothing reads it.
	public class PlayGamesUserProfile
	{
		public PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) { }
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Logger
	{
		public static bool DebugLogEnabled { get; set; }
	}

	public static class PlayGamesHelperObject
	{
		public static void RunOnGameThread(Action action) { PluginCallbacks.NextFrame(action); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		LicenseCheckFailed = -1,
		InternalError = -2,
		NotAuthorized = -3,
		VersionUpdateRequired = -4,
		Timeout = -5
	}
}

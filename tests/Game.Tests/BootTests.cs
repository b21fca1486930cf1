/*
 * Each test feeds input lines to a HostRun and checks, from the text it prints, which named views
 * came up and in what order. The second test plays the first-run lines on the same run before its
 * own, so its lines meet what that run left behind.
 */
using System.Linq;
using System.Text.RegularExpressions;

public class BootTests
{
	internal static readonly string[] FirstRun = { "2000-01-01", "back", "tap Exit" };

	// The views the host printed, one after each line, by name.
	internal static string[] Views(string output)
	{
		// A line such as "[ExitPopup] ..." yields ExitPopup; tags not ending in Scene, Popup or
		// Picker, such as [Social], are skipped.
		return Regex.Matches(output, @"^\[(\w+(?:Scene|Popup|Picker))\]", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void FirstRunAsksTheBirthdayAndSkippingTheTutorialStartsTheFirstLevel()
	{
		using (var run = new HostRun())
		{
			string output = run.Play(FirstRun);
			Assert.Equal(new[] { "BdayPicker", "BasicTutorialScene", "ExitPopup", "PlayScene" }, Views(output));
			Assert.Contains("level is loaded : packages.Oak.levels.0", output);
		}
	}

	[Fact]
	public void NextRunShowsTheMainScreenAfterItsEntryPopupsAndBackAsksToExit()
	{
		using (var run = new HostRun())
		{
			run.Play(FirstRun);
			string output = run.Play("back", "back", "back", "back", "tap Stay");
			Assert.Equal(new[] { "EventPopup", "SpecialOfferPopup", "SevenDayRewardPopup", "MainScene", "ExitPopup", "MainScene" }, Views(output));
			Assert.Contains("[MainScene] <size=40>Play</size>\n(Oak 1)", output);
		}
	}
}

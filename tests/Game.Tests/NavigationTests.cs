/*
 * Each test starts a fresh HostRun, plays BootTests.FirstRun in it, then starts the host again on
 * the same saved data and checks the screens it reached, in order through BootTests.Views and by
 * their printed lines. The folder is deleted as soon as the second run ends, so no test sees
 * another's progress.
 */
using System.Linq;

// The main, package and level screens from the host, after a first run that skipped the tutorial.
public class NavigationTests
{
	static string Play(params string[] lines)
	{
		using (var run = new HostRun())
		{
			run.Play(BootTests.FirstRun);
			// The three backs close the entry popups of a later start (event gift, special offer,
			// seven-day reward), which is why every expected view list opens with those three
			// before MainScene.
			return run.Play(new[] { "back", "back", "back" }.Concat(lines).ToArray());
		}
	}

	[Fact]
	public void NewPlayerGoesFromTheMainScreenToTheFirstLevelAndBack()
	{
		string output = Play("tap BasicPackageButton", "tap Package 0", "tap LevelButton 1", "tap LevelButton 2", "tap LevelButton 0",
			"back", "tap Exit", "back", "back", "back", "back", "tap Exit", "back");
		// Each LevelScene entry is one LevelButton tap; the last, level 0, opens PlayScene, whose
		// back gives the ExitPopup.
		Assert.Equal(new[] { "EventPopup", "SpecialOfferPopup", "SevenDayRewardPopup", "MainScene", "PackageScene", "LevelScene", "LevelScene", "LevelScene",
			"PlayScene", "ExitPopup", "LevelScene", "PackageScene", "SpecialOfferPopup", "MainScene", "ExitPopup", "ExitPopup" }, BootTests.Views(output));
		Assert.Contains("[PackageScene] Oak | 0/3 | First steps | Spruce | 0/31 | Clear Oak to open | locked | 0 | Basic", output);
		Assert.Contains("[LevelScene] 01 | locked | last | Oak | 0", output);
		Assert.Contains("level is loaded : packages.Oak.levels.0", output);
	}

	[Fact]
	public void PageButtonsOpenTheirPageAndALockedPackageOffersItsUnlock()
	{
		string output = Play("tap TwoColorPackageButton", "back", "back", "tap PremiumPackageButton", "tap Package 0");
		Assert.Contains("[PackageScene] Bamboo | 0/3 | Two colours | locked | 0 | 2 Color Mode", output);
		Assert.Contains("[PackageScene] Pine | 0/3 | Premium pictures | locked | 0 | Premium", output);
		Assert.Equal("UnlockPackagePopup", BootTests.Views(output).Last());
	}

	[Fact]
	public void PlayContinuesTheNextLevelAndTheDailyBadgeGoesOnceTapped()
	{
		string output = Play("tap DailyPuzzleButton", "back", "tap PlayButton");
		Assert.Contains("(Oak 1) | new daily puzzle | new special offer", output);
		Assert.Contains("[MainScene] <size=40>Play</size>\n(Oak 1) | new special offer", output);
		// Skip(4) drops the three entry popups and the first MainScene.
		Assert.Equal(new[] { "DailyPuzzlePopup", "MainScene", "PlayScene" }, BootTests.Views(output).Skip(4));
	}
}

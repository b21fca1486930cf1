/*
 * Rewards, daily reward dates, the special offer, settings and the review, played two ways. Most
 * tests feed the host process lines that start with ToSpecialOffer or ToMain and rerun it on the
 * same saved data; between runs Prefs and SavePrefs edit PlayerPrefs.json to move a reward date or
 * set a flag first. Others run the game in this process from StartFresh, drive it with Host.Do and
 * must end with Forget. Drags turns a level's hints into the drag lines a player would type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class RewardsTests
{
	// A new user: birthday, leaves the tutorial for the first level, clears it and goes home, where the
	// event gift and the special offer open; then the seven-day reward (day 1) and the main screen.
	static readonly string[] ToSpecialOffer = { "2000-01-01", "back", "tap Exit", "drag 1 0 1 2", "wait 200", "tap HomeButton", "tap OK" };
	/// <summary>
	/// ToMain closes the special offer and takes the seven-day reward, leaving the main screen.
	/// </summary>
	static readonly string[] ToMain = ToSpecialOffer.Concat(new[] { "tap CloseButton", "tap GetButton" }).ToArray();

	static string[] Then(string[] start, params string[] lines) { return start.Concat(lines).ToArray(); }

	// The hint counts the play screen showed, in order.
	static int[] HintCounts(string output)
	{
		// The hint count is the second field: "[PlayScene] 1 | 3 | level" gives 3.
		return Regex.Matches(output, @"\[PlayScene\] \d+ \| (\d+) \|").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
	}

	/// <summary>
	/// Reads what the last run saved; the file must already exist.
	/// </summary>
	static JObject Prefs(HostRun run) { return JObject.Parse(File.ReadAllText(Path.Combine(run.folder, "PlayerPrefs.json"))); }

	static void SavePrefs(HostRun run, JObject prefs)
	{
		// The folder is created so prefs can be written before the host has run once.
		Directory.CreateDirectory(run.folder);
		File.WriteAllText(Path.Combine(run.folder, "PlayerPrefs.json"), prefs.ToString());
	}

	// The player's drags for a level: each hint's line, from its middle, onto its dot.
	static IEnumerable<string> Drags(Level level)
	{
		// Each drag starts at the midpoint of the hint's line and ends on its dot. In a 3-wide
		// board, indices 0 and 2 give x (0 + 2) / 2f = 1 and y 0, so "drag 1 0 …". Odd sums give
		// halves such as 1.5, printed with a dot whatever the culture because of Invariant.
		var board = new Board();
		board.LoadLevel(level);
		var solution = new Solution();
		solution.LoadLevelByBoard(board, level);
		int w = board.width;
		return solution.hintDataList.Select(h => FormattableString.Invariant(
			$"drag {(h.srcDotIndex1 % w + h.srcDotIndex2 % w) / 2f} {(h.srcDotIndex1 / w + h.srcDotIndex2 / w) / 2f} {h.dstDotIndex % w} {h.dstDotIndex / w}"));
	}

	[Fact]
	public void FiveClearsSpinTheRouletteAndItsStarsStayAfterARestart()
	{
		using (var run = new HostRun())
		{
			var lines = new List<string> { "2000-01-01", "back", "tap Exit" };
			// The first four clears are replayed; after the fifth the test only waits, for the
			// roulette to open.
			for (int i = 0; i < 5; i++)
				lines.AddRange(new[] { "drag 1 0 1 2", "wait 200", i < 4 ? "tap ReplayButton" : "wait 60" });
			lines.AddRange(new[] { "tap HandleClickedStartSpinButton", "wait 300", "tap HandleClickedClaimButton" });
			string output = run.Play(lines.ToArray());
			Assert.Contains("[ClearPopup] level 1 clear! | 4/5", output);
			Assert.Contains("[RoulettePopup] 1", output);
			Assert.Contains("[ClearPopup] level 1 clear! | 5/5", output);

			string next = run.Play("tap OK", "tap CloseButton", "tap GetButton", "tap PlayButton");
			// The star count in the next run's first play screen must exceed 1.
			int stars = int.Parse(Regex.Match(next, @"\[PlayScene\] (\d+) \|").Groups[1].Value);
			Assert.True(stars > 1);
		}
	}

	[Fact]
	public void TheRouletteLandsOnEverySlot()
	{
		StartFresh();
		try
		{
			// Only each pick's slot is kept. After 1000 picks, the set must be exactly 0 to
			// rewardList.Count - 1, no slot missing.
			var slots = new HashSet<int>();
			for (int i = 0; i < 1000; i++)
			{
				DataCenter.roulette.PickReward();
				slots.Add(DataCenter.roulette.lastReceivedReward.item4);
			}
			Assert.Equal(Enumerable.Range(0, Roulette.rewardList.Count), slots.OrderBy(slot => slot));
		}
		finally
		{
			Forget();
		}
	}

	[Fact]
	public void ClearingTheEasiestDailyPuzzleGivesAHintAndReturnsToTheDailyPopup()
	{
		// The easiest puzzle is chosen in this process so that Drags can read its level below; the
		// host picks its puzzle by its own tap.
		DataCenter.dailyPuzzle.Select(0);
		using (var run = new HostRun())
		{
			string output = run.Play(Then(ToMain, "tap DailyPuzzleButton", "tap PlayButton originalItem(Clone)")
				.Concat(Drags(DataCenter.dailyPuzzle.currentLevel))
				.Concat(new[] { "wait 200", "tap OKButton", "tap CancelButton", "tap CloseButton", "tap PlayButton" }).ToArray());
			Assert.Contains("[DailyPuzzlePopup] Easy | A light start | 0 / 1", output);
			// The hint count on the daily puzzle's play screen; after the clear the last play
			// screen must show one more.
			int hints = int.Parse(Regex.Match(output, @"\[PlayScene\] \d+ \| (\d+) \| Easy").Groups[1].Value);
			Assert.Contains("[DailyPuzzleClearPopup] Easy Clear!", output);
			Assert.Contains("[DailyPuzzlePopup] Easy | A light start | 1 / 1", output);
			Assert.Equal(hints + 1, HintCounts(output).Last());
		}
	}

	[Fact]
	public void AVisitOnTheNextDayGrantsDayTwoOnceAndTheEventGiftOnlyOnce()
	{
		using (var run = new HostRun())
		{
			int hints = HintCounts(run.Play(Then(ToMain, "tap PlayButton"))).Last();
			JObject prefs = Prefs(run);
			// The date of the last claim is moved back a day, in the format the game saves, so the
			// next start counts as a new day.
			prefs["PriveLioDailyRewardDateTime"] = DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss");
			SavePrefs(run, prefs);

			string next = run.Play("tap CloseButton", "tap GetButton", "tap PlayButton");
			Assert.DoesNotContain("[EventPopup]", next);
			Assert.Contains("[SevenDayRewardPopup]", next);
			Assert.Equal(1, (int)Prefs(run)["PriveLioDailyReward2"]);
			Assert.Equal(hints + 1, HintCounts(next).Last());
			// A third start on the same day offers no reward.
			Assert.DoesNotContain("[SevenDayRewardPopup]", run.Play("tap CloseButton"));

			prefs = Prefs(run);
			prefs["PriveLioDailyRewardDateTime"] = DateTime.Today.AddSeconds(-1).ToString("yyyy/MM/dd HH:mm:ss");  // day 2 claimed at 23:59:59
			SavePrefs(run, prefs);
			Assert.Contains("[SevenDayRewardPopup]", run.Play("tap CloseButton", "tap GetButton"));
			Assert.Equal(1, (int)Prefs(run)["PriveLioDailyReward3"]);
		}
	}

	[Fact]
	public void ThreeVideosInADayGrantTheDaysSkinAndAHintEach()
	{
		using (var run = new HostRun())
		{
			// Three rounds of watching a video and closing its popup, then the gauge check.
			string output = run.Play(Then(ToSpecialOffer,
				"tap HandleClickedRewardVideoButton", "tap OkButton",
				"tap HandleClickedOKButton", "tap OkButton",
				"tap HandleClickedOKButton", "tap OkButton",
				"tap HandleClickedCheckGaugeButton", "tap CloseButton", "tap PlayButton"));
			Assert.Contains("[SpecialOfferWatchMorePopup] You need to watch\n[1]times more", output);
			Assert.Contains("[SpecialOfferRewardPopup] You got some new skin items!", output);
			Assert.Contains("wallet.Gain : line_christmas1", output);
			int[] hints = HintCounts(output);
			Assert.Equal(hints.First() + 3 + 3, hints.Last()); // the event gift's 3, then one a video
		}
	}

	[Fact]
	public void LeavingTheSpecialOfferForTheStoreGoesOnToTheSevenDayReward()
	{
		using (var run = new HostRun())
		{
			string output = run.Play(Then(ToSpecialOffer, "tap PurchaseButton", "tap StoreItemHandler[5].BuyButton", "tap Close"));
			Assert.Contains("[SpecialOfferPopup] 2.99", output);
			Assert.Contains(" | Remove Ads | 2.99 | Christmas Skins\n", output);
			Assert.Contains("purchase com.DefaultCompany.Game.iap.christmaspackage: unpaid", output);
			Assert.DoesNotContain("wallet.Gain : christmasSkinPackage", output);
			// The last line starting with "[" is the last screen printed, so the offer led on to
			// the reward and not back into the store.
			Assert.StartsWith("[SevenDayRewardPopup]", output.Split('\n').Last(l => l.StartsWith("[")));
		}
	}

	[Fact]
	public void MusicTurnedOffStaysOffAfterARestartAndMutesTheAds()
	{
		using (var run = new HostRun())
		{
			// The options are saved as a JSON string inside PlayerPrefs, so they are parsed a
			// second time.
			Assert.Contains("[Ads] muted True", run.Play(Then(ToMain, "tap SettingButton", "tap Music false")));
			Assert.False((bool)JObject.Parse((string)Prefs(run)["gameOption"])["bgm"]);
			string next = run.Play("tap CloseButton", "tap PlayButton");
			Assert.Contains("[PlayScene]", next);
			Assert.DoesNotContain("[Sound] bgm", next);
		}
	}

	[Fact]
	public void HoldingAboutUsWithTheCheatOnClearsEveryLevel()
	{
		using (var run = new HostRun())
		{
			// Written before the first run, so the game starts with the ENABLE_CHEAT flag already
			// in userLv.
			SavePrefs(run, new JObject { ["Profile.userLv"] = 0x400 | PriveLio.Profile.ENABLE_CHEAT });
			string output = run.Play(Then(ToMain, "tap SettingButton", "tap HandleOnPointerDownAboutUs", "wait 360", "tap CloseButton", "tap PlayButton"));
			Assert.Contains("[PlayScene] 43 |", output);
		}
	}

	// The in-process game on fresh saved data with the tutorial done, its birthday answered; Forget drops it.
	static void StartFresh()
	{
		// Engine.Reset drops the game this process ran before. Then a new data folder is set
		// before the data is reloaded, so it reads nothing saved by an earlier test. The tutorial
		// flag and the birthday answer let Host.Start go straight to the main screen.
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "rewards-tests-" + Guid.NewGuid());
		DataContainer<Root>.SetPostfix(null);
		DataContainer<Root>.Reload();
		PlayerPrefs.SetInt("key.tutorial.executed", 1);
		BdayPicker.Input = new StringReader("2000-01-01");
	}

	static void Forget()
	{
		// Clears the birthday input and deletes this test's data folder.
		BdayPicker.Input = null;
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	[Fact]
	public void AboutUsShowsTheClearedLevels()
	{
		StartFresh();
		// Both levels are marked cleared and saved before Host.Start, so About Us reads them as
		// cleared.
		foreach (Level level in new[] { DataContainer<Root>.Data.FindLevel("Oak", 0), DataContainer<Root>.Data.FindLevel("Maple", 2) })
		{
			level.record.isCleared = true;
			level.SaveContext();
		}
		try
		{
			Host.Start();
			foreach (string line in new[] { "tap OK", "tap CloseButton", "tap GetButton", "tap SettingButton", "tap AboutUs", "wait 60" })
				Host.Do(line);
			Assert.Equal("AboutUsPopup", Host.Top.name);
			// Each board is identified by its dot count: 9 for a 3x3 board, 36 for a 6x6.
			var boards = Host.Top.GetComponentsInChildren<ClearedPuzzleCtrl>().Select(c => c.board.width * c.board.height);
			Assert.Equal(new[] { 9, 36 }, boards.OrderBy(n => n));
		}
		finally
		{
			Forget();
		}
	}

	[Fact]
	public void ClearingSprucesThirtiethLevelOffersTheReviewWhoseRateOpensTheStorePage()
	{
		StartFresh();
		PlayerPrefs.SetString("key.nextplaylevel", "True#Spruce#29");  // Play goes on at Spruce level 30
		// Console output is captured to see the OpenURL line; the writer is restored in finally.
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Host.Start();
			foreach (string line in new[] { "tap OK", "tap CloseButton", "tap GetButton", "tap PlayButton" })
				Host.Do(line);
			// At most ten clears; the loop ends as soon as a clear opens the review.
			for (int i = 0; i < 10 && Host.Top.name != "ReviewPopup"; i++)  // the review comes half the time: replay until it does
			{
				foreach (string line in Drags(DataContainer<Root>.Data.FindLevel("Spruce", 29)).Append("wait 200"))
					Host.Do(line);
				// A clear can open the roulette first; it is closed so that the clear popup is on
				// top.
				if (Host.Top.name == "RoulettePopup")
					Host.Do("tap HandleClickedCloseButton");
				Assert.StartsWith("[ClearPopup] level 30 clear!", Host.Screen());
				Host.Do("tap ReplayButton");
			}
			Host.Do("tap RateButton");
			Assert.Contains("OpenURL: market://details?id=", output.ToString());
			// Once rated, the review no longer offers itself, and the player is back on the play
			// screen.
			Assert.False(ReviewPopupHandler.IsAvailable);
			Assert.Equal("PlayScene", Host.Top.name);
		}
		finally
		{
			Console.SetOut(console);
			Forget();
		}
	}
}

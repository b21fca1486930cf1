using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Data;
using UnityEngine;

// Playing levels from the host. A first run leaves the basic tutorial (back, Exit) for Oak level 1 with the
// three hints the tutorial gives. The play screen shows "<stars> | <hints> | level\n<n>". Oak level 1: the top
// line (0,0)-(2,0) dragged onto (1,2) is the answer; onto (1,1) it is a wrong step.
public class PlayTests
{
	static readonly string[] FirstRun = { "2000-01-01", "back", "tap Exit" };

	static string Play(HostRun run, params string[] lines) { return run.Play(FirstRun.Concat(lines).ToArray()); }

	[Fact]
	public void LevelOneDraggedToItsAnswerIsClearedAndTheNextRunGoesOnAtLevelTwo()
	{
		using (var run = new HostRun())
		{
			string output = Play(run, "tap ZoomInButton", "drag 1 0 1 2", "wait 100", "tap NextButton");
			Assert.Contains("[ClearPopup] level 1 clear!", output);
			Assert.Contains("[PlayScene] 1 | 3 | level\n2", output);

			// Home's popups on entry first: the event gift, the special offer, the seven-day reward.
			output = run.Play("tap OK", "tap CloseButton", "tap GetButton", "tap PlayButton", "back", "tap Exit");
			Assert.Contains("(Oak 2)", output);
			Assert.Matches(@"\[PlayScene\] 1 \| \d+ \| level\n2", output);
			Assert.Contains("[ExitPopup]", output);
			Assert.Contains("[LevelScene] 01 | cleared | 02 |", output);
		}
	}

	[Fact]
	public void AWrongStepIsTakenBackByUndoByHoldingItsDotOrByReplay()
	{
		foreach (string takeBack in new[] { null, "tap UndoButton", "drag 1 1 1 1 60", "tap ReplayButton" })
		{
			using (var run = new HostRun())
			{
				var lines = new[] { "drag 1 0 1 1", takeBack, "drag 1 0 1 2", "wait 100" }.Where(line => line != null).ToArray();
				Assert.Equal(takeBack != null, Play(run, lines).Contains("[ClearPopup] level 1 clear!"));
			}
		}
	}

	[Fact]
	public void ThePackagesLastLevelGivesItsGiftThenOpensTheNewlyUnlockedPackage()
	{
		using (var run = new HostRun())
		{
			string output = Play(run, "drag 1 0 1 2", "wait 100", "tap NextButton", "drag 1 1 2 2", "drag 1 2 0 0", "wait 100",
				"tap NextButton", "drag 2 0 3 4", "drag 1.5 2 2 1", "drag 1 0.5 1 4", "wait 100", "tap OkButton", "wait 100",
				"tap NextButton", "tap MoveNextPackageButton",
				// Oak level 3 replayed, Next, and Maple's popup declined: on into Spruce.
				"back", "tap Exit", "back", "tap Package 0", "tap LevelButton 2", "drag 2 0 3 4", "drag 1.5 2 2 1", "drag 1 0.5 1 4",
				"wait 100", "tap NextButton", "tap MovePackageSceneButton");
			Assert.Contains("[HintPopup] Congrats! | You got the 1 Bonus Hint", output);
			Assert.Contains("[UnlockedPackagePlayPopup] 3 | Basic Spruce", output);
			Assert.Equal(2, Regex.Matches(output, @"event LevelEnd\(v1=Oak_3, v2=Oak,").Count);
			Assert.Contains("[PlayScene] 3 | 4 | level\n1", output);
		}
	}

	// In the test process, as the hint's pointer and shadow are not in the printout. Oak level 1 from the first run.
	[Fact]
	public void HintWithNoneOpensTheStoreElseUsesOneAndShowsTheStepFromWhereTheBoardCanStillBeSolved()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "play-tests-" + Guid.NewGuid());
		DataContainer<Root>.Reload();
		BdayPicker.Input = new StringReader("2000-01-01");
		try
		{
			Host.Start();
			Host.Do("back");
			Host.Do("tap Exit");
			var play = (PlaySceneHandler)Host.Top;
			PriveLio.Wallet.Use("hint", PriveLio.Wallet.GetItemCount("hint"));

			Host.Do("tap HintButton");
			Assert.Equal("StorePopup", Host.Top.name);
			Host.Do("back");
			CBUtility.Gain("hint", 2, "test");

			Host.Do("drag 1 0 1 1");
			Host.Do("tap HintButton");
			Assert.Equal(1, PriveLio.Wallet.GetItemCount("hint"));
			Assert.Equal("[0,0],[2,0]", string.Join(" ", play.puzzleCtrl.board.allLineList));
			Assert.Equal("[0,0],[1,2] [2,0],[1,2]", string.Join(" ", play.hintShadow.GetComponentsInChildren<LineObject>().Select(o => o.line)));
		}
		finally
		{
			BdayPicker.Input = null;
			Directory.Delete(Application.persistentDataPath, true);
		}
	}
}

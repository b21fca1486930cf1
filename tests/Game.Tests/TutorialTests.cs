/*
 * Plays the game through HostRun, where each Play call is one start of the game on the same saved
 * folder, and checks the screen output and the saved PlayerPrefs.json. Prefs reads that file, and
 * Seed rewrites one key between starts so the next start sees changed saved data. A first start
 * answers the birthday prompt with a date, and later starts close the main screen's entry popups
 * with ToMain. Order is checked by comparing where screen markers appear in the output.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

// The basic tutorial, two-colour levels and skins from the host. The Lesson levels: the line (0,1)-(2,1) onto
// (1,0); then the row-1 line onto (1,2) and the row-3 line onto (1,2). Bamboo level 1 (two colours): the colour-1
// line (0,0)-(4,0) belongs on (2,4), the colour-3 line (0,4)-(4,4) on (2,0); colour 1 is drawn first.
public class TutorialTests
{
	/// <summary>
	/// Each drag goes from a point on a line to its target, as the class comment lays out: "drag 1
	/// 1 1 0" takes the line (0,1)-(2,1) by (1,1) onto (1,0).
	/// </summary>
	static readonly string[] Lessons = { "drag 1 1 1 0", "drag 1 1 1 2", "drag 1 3 1 2", "wait 100", "tap NextButton" };
	// A later start: the main screen's entry popups (event gift, special offer, seven-day reward) closed where shown.
	static readonly string[] ToMain = { "tap OK", "tap CloseButton", "tap GetButton" };

	static string PrefsFile(HostRun run) { return Path.Combine(run.folder, "PlayerPrefs.json"); }

	static JObject Prefs(HostRun run) { return JObject.Parse(File.ReadAllText(PrefsFile(run))); }

	/// <summary>
	/// Reads the saved file, so it can only follow a start that has already written
	/// PlayerPrefs.json.
	/// </summary>
	static void Seed(HostRun run, string key, JToken value)
	{
		JObject prefs = Prefs(run);
		prefs[key] = value;
		File.WriteAllText(PrefsFile(run), prefs.ToString());
	}

	[Fact]
	public void FirstRunTeachesBothLessonLevelsThenPlaysAndTheNextStartShowsTheMainScreen()
	{
		using (var run = new HostRun())
		{
			// The date answers the birthday prompt on the first start, and the lessons follow it.
			string output = run.Play(new[] { "2000-01-01" }.Concat(Lessons).ToArray());
			Assert.Contains("[BasicTutorialScene] Drag the line to the point.", output);
			Assert.DoesNotContain("Exception", output);  // the guide's pointer moves with its trail
			Assert.Contains("[BasicTutorialScene] Drag lines to make", output);
			Assert.Contains("[ClearPopup] level -1 clear!", output);
			Assert.Contains("[PlayScene] 0 | 3 | level\n1", output);
			Assert.Equal(-2, (int)Prefs(run)["key.tutorial.intro"]);
			Assert.NotNull(Prefs(run)["key.tutorial.executed"]);

			output = run.Play(ToMain);
			Assert.Contains("[MainScene]", output);
			Assert.DoesNotContain("[BasicTutorialScene]", output);
		}
	}

	[Fact]
	public void BackOffersTheExitPopupAndSettingsRunsTheTutorialAgainBackToTheMainScreen()
	{
		using (var run = new HostRun())
		{
			string output = run.Play("2000-01-01", "back", "tap Exit");
			// Tapping Exit on the exit popup leads on to the play screen, so PlayScene has to
			// appear after ExitPopup.
			Assert.True(output.IndexOf("[PlayScene]") > output.IndexOf("[ExitPopup]"));

			output = run.Play(ToMain.Concat(new[] { "tap SettingButton", "tap Tutorial" }).Concat(Lessons).Concat(ToMain).ToArray());
			Assert.Contains("[BasicTutorialScene] Drag lines to make", output);
			Assert.True(output.LastIndexOf("[MainScene]") > output.LastIndexOf("[ClearPopup] level -1 clear!"));
		}
	}

	[Fact]
	public void FirstTwoColourLevelTeachesColourSwitchingAndTheSelectorAndADoubleTapSwitchIt()
	{
		using (var run = new HostRun())
		{
			run.Play("2000-01-01", "back", "tap Exit");
			// Seeding happens between the two starts, and the level the second start plays is read
			// from this key.
			Seed(run, "key.nextplaylevel", "True#Bamboo#0");
			// The level is cleared twice: first by the tutorial's colour button and a double tap,
			// then after a replay by choosing each colour in the selector.
			string output = run.Play(ToMain.Concat(new[] { "tap PlayButton", "tap IngameLineSelectRoot.Root", "tap ChangeColorInTutorial",
				"drag 1 4 2 0", "doubletap 0 2", "drag 1 0 2 4", "wait 100", "tap ReplayButton",
				"tap IngameLineSelectRoot.Root", "tap IngameLineSelectContainer[1].Container", "drag 1 4 2 0",
				"tap IngameLineSelectRoot.Root", "tap IngameLineSelectContainer[0].Container", "drag 1 0 2 4", "wait 100" }).ToArray());
			// Splitting on the marker gives one more piece than it has occurrences, so 2 means two
			// clears.
			Assert.Equal(2, output.Split("[ClearPopup] level 1 clear!").Length - 1);
			Assert.Equal(1, (int)Prefs(run)["key.tutorial.twocolor"]);
		}
	}

	// Skins menu: lines 0-3 (the 3rd is "line_christmas2", colour 7), dots 4-6, boards 7-8 ("board_christmas1").
	[Fact]
	public void ALockedSkinOpensTheSpecialOfferAnOwnedOneIsChosenAndStaysAfterARestart()
	{
		using (var run = new HostRun())
		{
			string output = run.Play("2000-01-01", "back", "tap Exit", "tap IngameItemRoot.Root", "tap IngameItemElement[2].Item");
			Assert.Contains("[SpecialOfferPopup]", output);

			string wallet = (string)Prefs(run)["wallet_inventory"];
			// Raising both Christmas skin counts from 0 to 1 in the saved wallet makes them owned
			// for the next start.
			Seed(run, "wallet_inventory", wallet.Replace("\"line_christmas2\",0", "\"line_christmas2\",1").Replace("\"board_christmas1\",0", "\"board_christmas1\",1"));
			output = run.Play(ToMain.Concat(new[] { "tap PlayButton", "tap IngameItemRoot.Root", "tap IngameItemElement[2].Item",
				"tap IngameItemRoot.Root", "tap IngameItemElement[8].Item" }).ToArray());
			Assert.True(output.LastIndexOf("[PlayScene]") > output.LastIndexOf("[SpecialOfferPopup]"));
			// A further start shows whether the chosen line and board stayed saved across a
			// restart.
			run.Play(ToMain.Concat(new[] { "tap PlayButton" }).ToArray());
			Assert.Equal(7, (int)Prefs(run)["key.inventory.line"]);
			Assert.Equal(1, (int)Prefs(run)["key.inventory.board"]);
		}
	}
}

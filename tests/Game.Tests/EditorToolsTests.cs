/*
 * A clean start is set up in a fixed order before Host.Start: copies of the files the tests
 * rewrite, a reset Engine and view-controller start flag, editor mode, a new temporary save
 * folder, the base data, the tutorial marked done and the birthday answer. The entry popups are
 * then closed. Tests send host command lines through Host.Do and check Host.Top, the edit board or
 * the reloaded data, and Dispose undoes each setting.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Data;
using UnityEngine;

// The editor tools, in process: the host started in editor mode on the main screen (tutorial done), driven by
// the host's commands. Files the tools write under the build output's Assets are put back after each test.
public class EditorToolsTests : IDisposable
{
	readonly string text = Application.dataPath + "/Data/text/";
	/// <summary>
	/// keptText holds each file's text at the same index as its name here, and Dispose writes them
	/// back by that pairing.
	/// </summary>
	readonly string[] kept = { "packages.txt", "SprucePackage.txt" };
	readonly string[] keptText;

	public EditorToolsTests()
	{
		keptText = kept.Select(name => File.ReadAllText(text + name)).ToArray();
		Engine.Reset();
		typeof(UGUIViewController).GetField("__isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);    // a fresh start
		// Set before Host.Start, so the main screen is built in editor mode, as the first test
		// expects.
		Engine.IsEditor = true;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid());
		DataContainer<Root>.SetPostfix(null);
		DataContainer<Root>.Reload();
		// Set before Host.Start; without it a first start goes to the tutorial, as BootTests
		// shows.
		PlayerPrefs.SetInt("key.tutorial.executed", 1);
		BdayPicker.Input = new StringReader("2000-01-01");
		Host.Start();
		ClosePopups();
	}

	public void Dispose()
	{
		for (int i = 0; i < kept.Length; i++)
			File.WriteAllText(text + kept[i], keptText[i]);
		DataContainer<Root>.Reload();
		Engine.IsEditor = false;
		BdayPicker.Input = null;
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	// The popups the main screen shows on entry.
	static void ClosePopups()
	{
		// At most five backs, stopping as soon as no popup is current; the bound ends the loop
		// even if a popup keeps coming back.
		for (int i = 0; i < 5 && UGUIPopup.currentPopup != null; i++)
			Host.Do("back");
	}

	static void ToMainScreen()
	{
		UGUIScene.ChangeTo("MainScene");
		Do("wait 60");
		ClosePopups();
	}

	static EditCtrl Edit { get { return ((EditSceneHandler)Host.Top).editCtrl; } }

	static string Lines(Board board, int color)
	{
		// Keeps one colour's lines and sorts their texts, so the result does not depend on drawing
		// order; two lines give "[0,0],[2,0] [2,0],[2,2]".
		return string.Join(" ", board.allLineList.Where(l => l.color == color).Select(l => l.ToString()).OrderBy(s => s));
	}

	static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Host.Do(line);
	}

	[Fact]
	public void MainScreenShowsItsEditorObjectsAndButtonsInEditorModeOnly()
	{
		var main = (MainSceneHandler)Host.Top;
		Assert.True(UGUIRoot.Instance.objEditorOnlyArray.Single().activeSelf);
		Assert.Equal(2, main.objEditorArray.Count(o => o.activeSelf));
		Do("tap ChangeSceneButton");
		Assert.Equal("EditScene", Host.Top.name);
		ToMainScreen();
		Do("tap PackageEditScene");
		Assert.Equal("PackageEditScene", Host.Top.name);

		Engine.IsEditor = false;
		ToMainScreen();
		Do("tap ChangeSceneButton", "tap PackageEditScene");
		Assert.Equal("MainScene", Host.Top.name);
		Assert.DoesNotContain(main.objEditorArray, o => o.activeSelf);
	}

	[Fact]
	public void BuildsA3x3LevelWithTwoLinesComputesItsStartAndPlaysItToTheClear()
	{
		Do("tap ChangeSceneButton", "edit 3 3", "edit start");  // no lines yet: no start and no hints
		Assert.Empty(Edit.editInfo.autoCreatedLevel.hintDataArray);

		// A drag that starts and ends on the same dot acts as a click, and clicks pair into lines:
		// these four give [0,0]-[2,0] and [2,0]-[2,2].
		Do("edit 3 3", "drag 0 0 0 0", "drag 2 0 2 0", "drag 2 0 2 0", "drag 2 2 2 2");
		Assert.Equal("[0,0],[2,0] [2,0],[2,2]", Lines(Edit.board, 1));

		Do("edit start");
		Level level = Edit.editInfo.autoCreatedLevel;
		Assert.Equal(new[] { 0, 2, 2, 8 }, level.answerPointArray.SelectMany(p => p.drawPointArray));
		Assert.Equal(new[] { 0, 8 }, level.startPointArray.Single().drawPointArray);
		// The start is one line joining the path's two ends, 0 and 8, and the single hint pairs
		// those ends with dot 2, the corner between them.
		HintData hint = level.hintDataArray.Single();
		Assert.Equal(new[] { 0, 8, 2 }, new[] { hint.srcDotIndex1, hint.srcDotIndex2, hint.dstDotIndex });
		Assert.False(Edit.solution.IsMatchAnswer(Edit.board));

		// (1,1) is the middle of the start line from (0,0) to (2,2); dragging it onto dot (2,0)
		// turns that line into the answer.
		Do("drag 1 1 2 0");
		Assert.True(Edit.solution.IsMatchAnswer(Edit.board));
	}

	[Fact]
	public void TwoColourLevelDrawsInTheDropdownColourGetsHintsPerColourAndUndoes()
	{
		Do("tap ChangeSceneButton", "edit 3 3", "drag 0 0 0 0", "drag 2 0 2 0", "drag 2 0 2 0", "drag 2 2 2 2");
		Do("edit colour 1", "drag 0 1 0 1", "drag 0 2 0 2", "drag 0 2 0 2", "drag 1 2 1 2");
		Do("drag 1 1 1 1", "drag 1 1 1 1", "drag 0 0 0 0", "drag 0 2 0 2");    // a click taken back; a line over its own colour's
		Assert.Equal("[0,0],[2,0] [2,0],[2,2]", Lines(Edit.board, 1));
		Assert.Equal("[0,1],[0,2] [0,2],[1,2]", Lines(Edit.board, 2));

		Do("edit start");
		Level level = Edit.editInfo.autoCreatedLevel;
		Assert.Equal(new[] { 1, 2 }, level.hintDataArray.Select(h => h.color).OrderBy(c => c));
		string start = Lines(Edit.board, 1) + " " + Lines(Edit.board, 2);

		Do("edit colour 1", "drag 0.5 1.5 0 2");
		Assert.Contains("[0,1],[0,2]", Lines(Edit.board, 2));
		Do("tap UndoButton");
		Assert.Equal(start, Lines(Edit.board, 1) + " " + Lines(Edit.board, 2));
	}

	[Fact]
	public void PackageEditorInsertsACopyOfTheSourceLevelIntoTheDestinationAndSavesIt()
	{
		Do("tap PackageEditScene", "set sourcePackageName Oak", "set destinationPackageName Spruce");
		Do("tap PackageEditContainer[1].HandleOnClickLevel", "tap PackageEditContainer[3].HandleOnClickLevel", "key DownArrow");

		Level oak = DataContainer<Root>.Data.FindLevel("Oak", 1);
		Assert.Equal("packages.Oak.levels.1", oak.key);
		Assert.Equal(1, oak.levelIndex);
		// Reloading reads the saved files, so the checks below see what the editor wrote rather
		// than its in-memory state.
		DataContainer<Root>.Reload();
		Level[] spruce = DataContainer<Root>.Data.FindPackage("Spruce").levelArray;
		Assert.Equal(32, spruce.Length);
		// After the insert the keys run 0 to 31 with no gap, and the copy sits at index 1 in the
		// destination.
		Assert.Equal(Enumerable.Range(0, 32).Select(i => "packages.Spruce.levels." + i), spruce.Select(l => l.key));
		Assert.Equal(oak.answerPointArray.SelectMany(p => p.drawPointArray), spruce[1].answerPointArray.SelectMany(p => p.drawPointArray));
		Assert.Equal(1, spruce[1].levelIndex);
	}

	[Fact]
	public void PackageSettingRewritesPackagesWritesTheBinaryDataAndReloads()
	{
		Do("apply Spruce page 2");
		Assert.Equal(2, DataContainer<Root>.Data.FindPackage("Spruce").page);
		Assert.Contains("\"page\": 2", File.ReadAllText(text + "packages.txt"));
		using (var stream = File.OpenRead(Application.persistentDataPath + "/levelData.bin.bytes"))
		{
			var root = (Root)new DataBuilder().Deserialize(stream, null, typeof(Root));
			Assert.Equal(2, root.FindPackage("Spruce").page);
			Assert.Equal(DataContainer<Root>.Data.packageArray.Select(p => p.key), root.packageArray.Select(p => p.key));
		}

		DataContainer<Root>.Data.FindPackage("Spruce").unlockCondition = null;  // none in the loaded data
		Do("apply");
		Assert.Equal(0, DataContainer<Root>.Data.FindPackage("Spruce").unlockCondition.starCount);
	}

	[Fact]
	public void ValidatorPassesTheShippedDataExportsTheIAPListsAndRefusesANumericKeyOrAHintOffTheBoard()
	{
		Assert.True(Validator.Validate());
		foreach (string platform in new[] { "android", "ios" })
		{
			var list = JsonFx.Json.JsonReader.Deserialize<Validator.IAPInfo[]>(File.ReadAllText(Application.dataPath + "/../keys/iap." + platform + ".json"));
			// Skip(16) passes over the first sixteen entries; the rest must be the five package
			// products in this order.
			Assert.Equal(new[] { "oakpackage", "sprucepackage", "pinepackage", "maplepackage", "bamboopackage" }, list.Skip(16).Select(i => i.key));
		}

		string bad = text + "numeric.txt";
		File.WriteAllText(bad, "[{\"key\": \"12\"}]");
		try { Assert.False(Validator.Validate()); }
		finally { File.Delete(bad); Directory.Delete(Application.dataPath + "/../keys", true); }

		// A 5x5 board has dots 0 to 24, so 20 is on it and 99 is not; if the exact text is
		// missing, Replace changes nothing and the check below fails.
		File.WriteAllText(text + "SprucePackage.txt", keptText[1].Replace("\"dstDotIndex\":20,", "\"dstDotIndex\":99,"));    // a hint to a dot off the 5x5 board
		DataContainer<Root>.Reload();
		Assert.False(Validator.ValidateLevels());
	}
}

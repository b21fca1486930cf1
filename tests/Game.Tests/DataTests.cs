/*
 * Each test reads the game's level data through the static DataContainer<Root>, starting from a
 * reset Engine, a fresh temporary save folder and the base data with no postfix. The tests cover
 * loading, a postfix folder, a saved record surviving a reload and a DataBuilder binary round
 * trip; Dispose puts the base data back and removes the save folder.
 */
using System;
using System.IO;
using System.Linq;
using Data;
using UnityEngine;

public class DataTests : IDisposable
{
	public DataTests()
	{
		Engine.Reset();
		// A new folder per test keeps records saved by one test out of the next.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid());
		DataContainer<Root>.SetPostfix(null);
		DataContainer<Root>.Reload();
	}

	public void Dispose()
	{
		// DataContainer<Root> is static, so without this reload a test that switched to postfix B
		// would hand its data to the next test.
		DataContainer<Root>.SetPostfix(null);
		DataContainer<Root>.Reload();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	[Fact]
	public void LoadsPackagesWithTheirLevelFiles()
	{
		Root root = DataContainer<Root>.Data;
		Assert.Equal(new[] { "Oak", "Spruce" }, root.GetPackageByPage(0).Select(p => p.packageName));
		Assert.Equal(4, root.GetPackagePageCount());
		Assert.Equal(new[] { "packages.Oak.levels.0", "packages.Oak.levels.1", "packages.Oak.levels.2" }, root.FindPackage("Oak").levelArray.Select(l => l.key));
		Assert.True(root.FindLevel("Bamboo", 0).IsTwoColor());
		Assert.Equal(3f, root.formulaBalance.GetValue(1013));
		// Each daily puzzle's first package name must lead to a package with at least one level.
		Assert.All(root.dailyPuzzle, c => Assert.NotEmpty(root.FindPackage(c.packageNameArray[0].str).levelArray));
	}

	[Fact]
	public void PostfixReadsItsFolderAndFallsBackToTheBase()
	{
		DataContainer<Root>.SetPostfix("B");
		DataContainer<Root>.Reload();
		Package spruce = DataContainer<Root>.Data.FindPackage("Spruce");
		Assert.Equal("", spruce.unlockCondition.unlockPackageName);
		Assert.Equal(31, spruce.levelArray.Length);
		Assert.Equal("B", DataContainer<Root>.GetPostfix());
	}

	[Fact]
	public void RecordSurvivesAReload()
	{
		Level level = DataContainer<Root>.Data.FindLevel("Oak", 1);
		Assert.True(level.record.isLocked);
		level.record.isCleared = true;
		level.SaveContext();
		PlayerPrefs.Save();
		// Engine.Reset between saving and reloading means the cleared flag can only come back from
		// what was saved, and the test expects this one clear to give a total of one star.
		Engine.Reset();
		DataContainer<Root>.Reload();
		Assert.True(DataContainer<Root>.Data.FindLevel("Oak", 1).record.isCleared);
		Assert.Equal(1, DataContainer<Root>.Data.GetTotalStarCount());
	}

	[Fact]
	public void DataBuilderRoundTripKeepsTheData()
	{
		Root root = DataContainer<Root>.Data;
		var stream = new MemoryStream();
		new DataBuilder().Serialize(stream, root);
		stream.Position = 0;
		var copy = (Root)new DataBuilder().Deserialize(stream, null, typeof(Root));
		// Key, page and star count are joined into one string per package, so one sequence
		// comparison covers all three; page 0 with 5 stars gives the key followed by 05.
		Assert.Equal(root.packageArray.Select(p => p.key + p.page + p.unlockCondition.starCount), copy.packageArray.Select(p => p.key + p.page + p.unlockCondition.starCount));
		Level level = root.FindLevel("Maple", 2), copied = copy.FindLevel("Maple", 2);
		Assert.Equal(level.answerPointArray.SelectMany(p => p.drawPointArray), copied.answerPointArray.SelectMany(p => p.drawPointArray));
		Assert.Equal(level.hintDataArray.Length, copied.hintDataArray.Length);
		Assert.Equal(root.formulaBalance.GetValue(1001), copy.formulaBalance.GetValue(1001));
		Assert.Equal(root.sevenDayReward.rewardArray.Select(r => r.itemCount), copy.sevenDayReward.rewardArray.Select(r => r.itemCount));
		Assert.Equal("Daily3", copy.dailyPuzzle[3].packageNameArray[0].str);
	}
}

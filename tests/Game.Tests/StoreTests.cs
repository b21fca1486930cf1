using System;
using System.IO;
using System.Linq;
using Data;
using PriveLio;
using UnityEngine;

// The store, purchases and package unlocks, played through the host's commands in this process (the billing's paid
// switch and the Apple store are set only from here); a restart is a host run on the same saved data.
public class StoreTests : IDisposable
{
	readonly HostRun run = new HostRun();

	public StoreTests()
	{
		Engine.Reset();
		Application.persistentDataPath = run.folder;
		Wallet.current = null;  // the last test's wallet saves itself on replacement: let it save here, then forget it
		PlayerPrefs.DeleteAll();
		DataContainer<Root>.SetPostfix(null);
		DataContainer<Root>.Reload();
		PlayerPrefs.SetInt("key.tutorial.executed", 1);
		BdayPicker.Input = new StringReader("2000-01-01");
	}

	public void Dispose()
	{
		GoogleIAB.testPaid = false;
		Context.BMPlatform.storeType = PlatformContext.StoreType.GoogleStore;
		BdayPicker.Input = null;
		AlertDialog.Input = null;
		run.Dispose();
	}

	static void StartAtTheMainScreen()
	{
		Host.Start();
		for (int i = 0; i < 5 && UGUIPopup.IsOpen(); i++)
			Host.Do("back");  // the popups the main screen opens on entry
	}

	static StorePopupHandler OpenStore()
	{
		StartAtTheMainScreen();
		Host.Do("tap StoreButton");
		return UnityEngine.Object.FindObjectOfType<StorePopupHandler>();
	}

	// The buy button of the store's row for the item, as the player taps it.
	static void Buy(string itemKey)
	{
		int row = Array.FindIndex(DataContainer<Root>.Data.storePopupItemArray, item => item.itemKey == itemKey);
		Host.Do("tap StoreItemHandler[" + row + "].BuyButton");
	}

	[Fact]
	public void StoreListsTheDataRowsAndAnUnpaidHintPackIsRefused()
	{
		StorePopupHandler store = OpenStore();
		int hints = Wallet.GetItemCount("hint");
		Assert.Equal("[StorePopup] " + hints + " | 1 Hint | 0.99 | 10 Hints | 4.99 | 55 Hints | 9.99 | 110 Hints | 1.99 | Remove Ads | 2.99 | Christmas Skins", Host.Screen());
		Assert.False(store.restoreButton.activeSelf);

		Buy("hint10");
		Assert.Equal(hints, Wallet.GetItemCount("hint"));
		Assert.StartsWith("[StorePopup] " + hints + " |", Host.Screen());
		Assert.False(store.IsLocked());
	}

	[Fact]
	public void VideoRowGivesOneHintKeptAfterARestart()
	{
		OpenStore();
		int hints = Wallet.GetItemCount("hint");
		Buy("VIDEO");
		Assert.Matches(@"^\[HintPopup\] \w+! \| You got the 1 Bonus Hint$", Host.Screen());
		Assert.Equal(hints + 1, Wallet.GetItemCount("hint"));

		Assert.Contains("[StorePopup] " + (hints + 1) + " |", run.Play("back", "tap StoreButton"));  // past the visit's special offer
	}

	[Fact]
	public void RestoreIsShownOnTheAppleStoreAndEndsWithTheStoreUsable()
	{
		Context.BMPlatform.storeType = PlatformContext.StoreType.AppleStore;
		StorePopupHandler store = OpenStore();
		Assert.True(store.restoreButton.activeSelf);

		AlertDialog.Input = new StringReader("ok");
		Host.Do("tap RestoreButton");
		Assert.False(UGUIStoreService.isRestoreProcessInProgress);
		Assert.False(store.IsLocked());
		Assert.StartsWith("[StorePopup]", Host.Screen());
	}

	[Fact]
	public void BuyingAPackageKeyUnlocksItOnlyWhenPaid()
	{
		StartAtTheMainScreen();
		Host.Do("tap PremiumPackageButton");
		Host.Do("tap Package 0");
		Assert.StartsWith("[UnlockPackagePopup] 12 | 4.99", Host.Screen());
		Host.Do("tap UnlockButton");
		Assert.StartsWith("[PackageScene] Pine | 0/3 | Premium pictures | locked |", Host.Screen());

		GoogleIAB.testPaid = true;
		Host.Do("tap Package 0");
		Host.Do("tap UnlockButton");
		Assert.StartsWith("[LevelScene]", Host.Screen());
		Assert.False(DataContainer<Root>.Data.FindPackage("Pine").record.isLocked);
		Assert.Equal(1, Wallet.GetItemCount("pinepackage"));
	}

	[Fact]
	public void StarsUnlockAPackageOnlyOnceThePackageItNamesIsCleared()
	{
		StartAtTheMainScreen();
		DataCenter.star.Gain(6, "roulette");
		DataCenter.packageUnlocker.UpdatePackageLockingStatus();
		Func<string, bool> locked = name => DataContainer<Root>.Data.FindPackage(name).record.isLocked;
		Assert.False(locked("Maple"));
		Assert.False(locked("Bamboo"));
		Assert.True(locked("Pine"));
		Assert.True(locked("Spruce"));

		DataContainer<Root>.Data.FindPackage("Oak").record.isCleared = true;
		DataCenter.packageUnlocker.UpdatePackageLockingStatus();
		Assert.False(locked("Spruce"));

		PackageUnlockCondition pine = DataContainer<Root>.Data.FindPackage("Pine").unlockCondition;  // no stars, only Oak cleared
		pine.starCount = 0;
		pine.unlockPackageName = "Oak";
		DataCenter.packageUnlocker.UpdatePackageLockingStatus();
		Assert.False(locked("Pine"));
	}
}

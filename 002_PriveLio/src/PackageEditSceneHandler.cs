/*
 * Shows the levels of two packages in two scroll lists, chosen by typing package names into the
 * Inspector, and copies chosen top levels into the bottom package. OnEnterView fills the list of
 * known package names that Update checks each frame before it loads either package. Pressing Down
 * Arrow inserts the copies at the target level's position, renumbers every level of the bottom
 * package, writes its level array to a JSON text file and redraws the bottom list behind a fade.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PackageEditSceneHandler : UGUIScene {

	private const string LEVEL_KEY_FORMAT = "\"key\": \"packages.{0}.levels.";

	public Data.Package srcPackage;
	public Data.Package dstPackage;

	[Header("Top Package Name")]
	public string sourcePackageName;
	private string __srcPackName;

	[Header("Bottom Package Name")]
	public string destinationPackageName;
	private string __dstPackName;

	[Header("")]
	public SnapScrollRect scrollRootSrc;
	public SnapScrollRect scrollRootDst;

	private List<string> packageNameList = new List<string>();


	public List<Data.Level> toBeInsertedList = new List<Data.Level>();
	public Data.Level insertTarget;

	#region Scene Functions

	public override void DoDataExchange() {
		
	}

	public override void OnEscape() {

	}

	public override void OnLeaveView() {

	}

	public override void OnEnterView (UGUIRoot.Parameter enterParameter) {
		packageNameList.Clear();

		// Must run before Update's checks, since a typed name loads only if it appears in this
		// list.
		for(int i=0; i<DataContainer<Data.Root>.Data.packageArray.Length; i++) {
			packageNameList.Add (DataContainer<Data.Root>.Data.packageArray[i].packageName);
		}

	}

	#endregion



	#region Runtime Functions

	void Update() {
		// A package loads only on a frame when SetPropUtil.SetClass returns true and the name is a
		// known package, so a name typed before OnEnterView fills the list does not load until it
		// is set again.
		if(SetPropUtil.SetClass (ref __srcPackName, sourcePackageName) == true &&  packageNameList.Contains (sourcePackageName) == true) {
			LoadSrcPackage (sourcePackageName);
		}

		if(SetPropUtil.SetClass (ref __dstPackName, destinationPackageName) == true &&  packageNameList.Contains (destinationPackageName) == true) {
			LoadDstPackage (destinationPackageName);
		}

		if(Input.GetKeyDown (KeyCode.DownArrow) == true) {
			InsertTopItemsIntoBottomPackage ();
		}
	}

	#endregion


	#region Action Functions

	private void LoadSrcPackage(string packageName) {
		Debugger.Log("LoadSrcPackage", "[DEBUG]", true);

		this.srcPackage = DataContainer<Data.Root>.Data.FindPackage (packageName);
		RefreshScrollSrc();
	}

	private void LoadDstPackage(string packageName) {
		Debugger.Log("LoadDstPackage", "[DEBUG]", true);

		this.dstPackage = DataContainer<Data.Root>.Data.FindPackage (packageName);
		RefreshScrollDst();
	}


	/// <summary>
	/// Sizes the scroll to the level count; the first call starts the scroll with Set and later
	/// calls only Refresh it.
	/// </summary>
	public void RefreshScrollSrc() {
		if (this.srcPackage == null)
			return;

		scrollRootSrc.infiniteScroll.limited.max = srcPackage.levelArray.Length;
		if (scrollRootSrc.infiniteScroll.started == false) {
			scrollRootSrc.infiniteScroll.started = true;
			scrollRootSrc.infiniteScroll.Set ();
		}
		else {
			scrollRootSrc.infiniteScroll.Refresh ();
		}
	}

	public void RefreshScrollDst() {
		if (this.dstPackage == null)
			return;

		scrollRootDst.infiniteScroll.limited.max = dstPackage.levelArray.Length;
		if (scrollRootDst.infiniteScroll.started == false) {
			scrollRootDst.infiniteScroll.started = true;
			scrollRootDst.infiniteScroll.Set ();
		}
		else {
			scrollRootDst.infiniteScroll.Refresh ();
		}
	}

	public void SetAllTopContainerAsInactive() {
		// Passing true also collects inactive containers, so widgets that are scrolled out and
		// disabled are reset too.
		PackageEditContainer[] widgetHandlerArray = scrollRootSrc.GetComponentsInChildren<PackageEditContainer> (true);
		System.Array.ForEach (widgetHandlerArray, item => item.SetColor(false));
	}

	public void UpdateAllTopContainer() {
		PackageEditContainer[] widgetHandlerArray = scrollRootSrc.GetComponentsInChildren<PackageEditContainer> (true);
		System.Array.ForEach (widgetHandlerArray, item => item.UpdateItem());
	}

	public void SetAllBottomContainerAsInactive() {
		PackageEditContainer[] widgetHandlerArray = scrollRootDst.GetComponentsInChildren<PackageEditContainer> (true);
		System.Array.ForEach (widgetHandlerArray, item => item.SetColor(false));
	}


	/// <summary>
	/// Needs dstPackage to be loaded, and treats insertTarget.levelIndex as its position in the
	/// bottom level array.
	/// </summary>
	public void InsertTopItemsIntoBottomPackage() {
		if (this.toBeInsertedList.Count < 1)
			return;

		if (this.insertTarget == null)
			return;


		// Sorts the selection by ascending levelIndex so the reverse insertion below keeps that
		// order.
		this.toBeInsertedList.Sort(delegate(Data.Level item1, Data.Level item2) {
			if (item1.levelIndex < item2.levelIndex)
				return -1;
			else if (item1.levelIndex > item2.levelIndex)
				return 1;
			else
				return 0;
		});

		List<Data.Level> dstLevelList = new List<Data.Level>(this.dstPackage.levelArray);
		int targetLevelIndex = this.insertTarget.levelIndex;

		// Each copy goes in at the same index, last one first. With selected indices 5 and 2
		// (sorted to 2, 5) and target index 3, the copy of 5 goes to 3, then the copy of 2 pushes
		// it to 4, so the list reads copy-2, copy-5, old level 3 onward.
		for(int i=toBeInsertedList.Count-1; i>=0; i--) {
			dstLevelList.Insert(targetLevelIndex, this.toBeInsertedList[i].Copy());
		}

		this.toBeInsertedList.Clear ();

		// Insertion shifts every later level, so each levelIndex and key is rebuilt from its new
		// position, for example "packages.Basic.levels.4" for the fifth level of a package named
		// Basic.
		for(int i=0; i<dstLevelList.Count; i++) {
			dstLevelList[i].levelIndex = i;
			dstLevelList[i].key = "packages." + this.dstPackage.packageName + ".levels." + i;
		}

		this.dstPackage.levelArray = dstLevelList.ToArray ();
		// The file name uses the second dot-separated part of the package key; a key such as
		// "packages.Basic" gives "BasicPackage.txt" under the Data/text folder plus the
		// CBUtility.GetPostDir path.
		System.IO.File.WriteAllText(Application.dataPath + "/Data/text/" + CBUtility.GetPostDir() + this.dstPackage.key.Split('.')[1] + "Package.txt",
			JsonFx.Json.JsonWriter.Serialize(this.dstPackage.levelArray));


		SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut (-1f);
		// The redraw is queued one frame after the fade-out starts, and the fade-in comes after
		// it.
		MainThreadKeeper.AddQueueAfterSeveralFrames (1, () => {
			RefreshScrollDst ();
			SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn (-1f);
		});
	}

	#endregion
}

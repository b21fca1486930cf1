/*
 * Shows one package card in the inner scroll, reading its package by index from the scene's
 * current package page. Each update sets the spaced name, exactly one of the in-progress, done or
 * locked panels, the clear count, the description, the new mark, and the top widget matching the
 * package's page.
 */
using UnityEngine;

using System;

using TMPro;
using UnityEngine.UI;

public class PackageWidgetHandler : ScrollItem {

	public TextMeshProUGUI lblPackageName;

	[NonSerialized]
	public string packageName;

	public UGUIButton buttonPackage;

	public PackagePageHandler parentHandler;

	public GameObject objDoingParent;
	public TextMeshProUGUI lblStarCount;
	public TextMeshProUGUI lblTime;
	public TextMeshProUGUI lblDescription;

	public GameObject objDoneParent;

	public GameObject objLockedParent;

	public GameObject newMark;

	public GameObject[] topWidgetArray;
	public GameObject objBack;


	private Data.Package GetPackage(int index) {
		int page = parentHandler.packagePage;
		Data.Package[] packageArray = this.parentHandler.sceneHandler.GetCurrentPackagePage ();

		// An index past the end of the current page's array throws here.
		return packageArray [index];
	}

	/// <summary>
	/// Each card has a fixed length of 180 in the scroll.
	/// </summary>
	public override float GetVirtualLength (int index) {
		return 180f;
	}
		 

	private void SetPackageNameText(string packageName) {
		var sb = new System.Text.StringBuilder ();
		for (int i = 0; i < packageName.Length; ++i)
		{
			// A space goes before every capital except the first character, so "SixBySix" shows as
			// "Six By Six" and "ABC" as "A B C".
			if (i > 0 && Char.IsUpper (packageName [i]))
			{
				sb.Append (" ");
			}
			sb.Append (packageName [i]);
		}
		lblPackageName.text = sb.ToString ();
	}

	public override void UpdateItemImpl(int index) {

		Data.Package package = GetPackage (index);

		Debugger.Assert (package != null, "PackageWidgetHandler.Package : null");

		packageName = package.packageName;

		SetPackageNameText (packageName);

		bool isCleared = package.record.isCleared;

		// The three panels exclude each other: locked shows only the locked panel, otherwise a
		// cleared package shows done and an uncleared one shows in progress.
		CBUtility.SetActiveOptimizely (this.objDoingParent, package.record.isLocked == false && false == isCleared);
		CBUtility.SetActiveOptimizely (this.objDoneParent, package.record.isLocked == false && isCleared);
		CBUtility.SetActiveOptimizely (this.objLockedParent, package.record.isLocked == true);
		CBUtility.SetActiveOptimizely (this.objBack, true);
		lblStarCount.text = string.Format ("{0}/{1}", package.GetClearCount (), package.GetTotalCount ());
		lblDescription.text = package.description;
		string key = DataCenter.notifyByMark.MakePackageKey (packageName);
		CBUtility.SetActiveOptimizely (newMark, DataCenter.notifyByMark.IsPossibleToShowNewMark (packageName, key));

		Debugger.Assert (package.page < topWidgetArray.Length, "PackageWidgetHandler.package page >= widget length");

		for (int i = 0; i < topWidgetArray.Length; i++)
		{
			// Only the widget whose index equals package.page stays active; if the page is out of
			// range, none is.
			CBUtility.SetActiveOptimizely (topWidgetArray [i], i == package.page);
		}

	}
}

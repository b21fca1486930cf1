/*
 * Acts as one reused row in the package editing lists. Rows with containerType 1 show levels of
 * the source package and build a multi-level selection. Rows with type 2 show the destination
 * package and pick one insertion target. Both kinds read and write the selection held by
 * PackageEditSceneHandler (toBeInsertedList and insertTarget), and the alpha of the blue
 * background shows whether the row is selected.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PackageEditContainer : ScrollItem
{
	// 1 is src container, 2 is dst container
	public int containerType;

	public PackageEditSceneHandler sceneHandler;
	public PackageEditCtrl packageEditCtrl;

	public Data.Level level = null;

	// ui
	public Image sprBackground;
	public TextMeshProUGUI lblLevelNumber;

	public override void UpdateItemImpl(int index)
	{
		// The level at the given list index is bound again and the highlight is recomputed from
		// the shared selection, because the row may have shown another level before.
		if (containerType == 1)
		{
			level = sceneHandler.srcPackage.levelArray[index];
			packageEditCtrl.Set(level, sceneHandler, lblLevelNumber);
			bool isContain = sceneHandler.toBeInsertedList.Contains(level);
			SetColor(isContain);
		}
		else if (containerType == 2)
		{
			level = sceneHandler.dstPackage.levelArray[index];
			packageEditCtrl.Set(level, sceneHandler, lblLevelNumber);
			bool isTarget = sceneHandler.insertTarget == level;
			SetColor(isTarget);
		}
	}

	public override float GetVirtualLength(int index)
	{
		// Every row has the same fixed length of 220.
		return 220.0f;
	}

	public void HandleOnClickLevel()
	{
		if (level == null)
			return;

		// Type 0 rows ignore clicks, and any type other than 0 or 1 is handled as a destination
		// row.
		if (containerType == 0)
			return;

		if (containerType == 1)
		{
			HandleOnClickType1();
		}
		else
		{
			HandleOnClickType2();
		}
	}

	private void HandleOnClickType1()
	{
		if (Input.GetKey(KeyCode.LeftShift))
		{
			// Shift-click selects a range only from a single anchor, e.g. anchor levelIndex 7 and
			// clicked 3 select indexes 3 to 7, five levels. This relies on levelIndex matching the
			// position in srcPackage.levelArray.
			if (sceneHandler.toBeInsertedList.Count != 1)
				return;

			int minIndex = Mathf.Min(sceneHandler.toBeInsertedList[0].levelIndex, level.levelIndex);
			int maxIndex = Mathf.Max(sceneHandler.toBeInsertedList[0].levelIndex, level.levelIndex);

			sceneHandler.SetAllTopContainerAsInactive();
			sceneHandler.toBeInsertedList.Clear();

			for (int i = minIndex; i < maxIndex + 1; i++)
			{
				sceneHandler.toBeInsertedList.Add(sceneHandler.srcPackage.levelArray[i]);
			}

			sceneHandler.UpdateAllTopContainer();
		}
		else if (Input.GetKey(KeyCode.LeftCommand))
		{
			// Command-click toggles this level in the selection and recolors only this row.
			if (sceneHandler.toBeInsertedList.Contains(level))
			{
				sceneHandler.toBeInsertedList.Remove(level);
				SetColor(false);
			}
			else
			{
				sceneHandler.toBeInsertedList.Add(level);
				SetColor(true);
			}
		}
		else
		{
			// A plain click replaces the whole selection with this level.
			sceneHandler.SetAllTopContainerAsInactive();
			sceneHandler.toBeInsertedList.Clear();
			sceneHandler.toBeInsertedList.Add(level);
			sceneHandler.UpdateAllTopContainer();
		}
	}

	private void HandleOnClickType2()
	{
		// Only one destination row can be highlighted: all of them are cleared before this one is
		// marked.
		sceneHandler.SetAllBottomContainerAsInactive();
		sceneHandler.insertTarget = level;
		SetColor(true);
	}

	public void SetColor(bool active)
	{
		sprBackground.color = active ? new Color(0.5f, 0.5f, 1.0f, 1.0f) : new Color(0.5f, 0.5f, 1.0f, 0.0f);
	}
}

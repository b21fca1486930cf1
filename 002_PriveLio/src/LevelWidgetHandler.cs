/*
 * Sets up one level button on a level page. SetLevel writes the level number and the button's two
 * parameters, then shows one of the cleared, last-level pack, gift or locked markers, or none, in
 * a fixed priority. Every marker is set on or off on each call, so a reused widget keeps nothing
 * from the level it showed before.
 */
using UnityEngine;
using TMPro;

public class LevelWidgetHandler : CachedMonoBehaviour
{
	public LevelPageHandler pageHandler;

	public TextMeshProUGUI lblLevel;
	public GameObject objVideo;

	public ParameterizedButton btnParameterized;

	public GameObject objCleared;
	public GameObject objGift;
	public GameObject objClearedPack;
	public GameObject objLocked;
	public GameObject objArtLevelMark;
	public GameObject objArtLevelOutline;

	public void SetLevel(Data.Level level, bool isLastLevel)
	{
		// Shows the zero-based index as a one-based number of at least two digits, e.g. levelIndex
		// 4 shows "05" and levelIndex 99 shows "100".
		lblLevel.text = string.Format("{0:00}", level.levelIndex + 1); // Change level name index.

		// Parameter 0 holds the raw zero-based index and parameter 1 a key chosen by the lock
		// state, so the list must already hold at least two entries.
		btnParameterized.parameterNameList[0] = level.levelIndex.ToString();
		btnParameterized.parameterNameList[1] = level.@record.isLocked == true ? "levelWidgetIsLocked" : "levelWdigetIsUnlocked";

		// The label starts hidden and is turned back on only in the cleared branch and the final
		// unlocked branch below.
		CBUtility.SetActiveOptimizely(lblLevel.gameObject, false);
		// Art levels (artLevelProperty above zero) show the mark only until they are cleared, but
		// they keep the outline after clearing.
		CBUtility.SetActiveOptimizely(objArtLevelMark, level.artLevelProperty > 0 && !level.@record.isCleared);
		CBUtility.SetActiveOptimizely(objArtLevelOutline, level.artLevelProperty > 0);

		// Branches are checked in priority order: a cleared level shows its check even if it is
		// the last level or has a gift, and a last level shows the pack marker before gift or lock
		// are considered.
		if (level.@record.isCleared == true)
		{
			CBUtility.SetActiveOptimizely(lblLevel.gameObject, true);
			CBUtility.SetActiveOptimizely(objCleared, true);
			CBUtility.SetActiveOptimizely(objLocked, false);
			CBUtility.SetActiveOptimizely(objGift, false);
			CBUtility.SetActiveOptimizely(objClearedPack, false);
		}
		else if (isLastLevel == true)
		{
			CBUtility.SetActiveOptimizely(objClearedPack, true);

			CBUtility.SetActiveOptimizely(objCleared, false);
			CBUtility.SetActiveOptimizely(objLocked, false);
			CBUtility.SetActiveOptimizely(objGift, false);
		}
		else if (level.canBeReceivedGift == true)
		{
			CBUtility.SetActiveOptimizely(objGift, true);

			CBUtility.SetActiveOptimizely(objCleared, false);
			CBUtility.SetActiveOptimizely(objLocked, false);
			CBUtility.SetActiveOptimizely(objClearedPack, false);
		}
		else if (level.@record.isLocked == true)
		{
			CBUtility.SetActiveOptimizely(objLocked, true);

			CBUtility.SetActiveOptimizely(objCleared, false);
			CBUtility.SetActiveOptimizely(objClearedPack, false);
			CBUtility.SetActiveOptimizely(objGift, false);
		}
		else
		{
			CBUtility.SetActiveOptimizely(lblLevel.gameObject, true);

			CBUtility.SetActiveOptimizely(objCleared, level.@record.isCleared == true);
			CBUtility.SetActiveOptimizely(objLocked, false);
			CBUtility.SetActiveOptimizely(objGift, false);
			CBUtility.SetActiveOptimizely(objClearedPack, false);
		}
	}
}

/*
 * Shows a level preview inside an edit row. Set initializes once with the scene camera, clears the
 * previous level and loads the new one, and Update finishes the load a few frames later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PackageEditCtrl : MiniCtrl
{
	bool __isAlloc = false;

	int? __waitFrameCount = null;

	private void Alloc(PackageEditSceneHandler sceneHandler)
	{
		if (__isAlloc)
			return;

		__isAlloc = true;
		Initialize(sceneHandler.sceneMainCamera);
	}

	public void Set(Data.Level level, PackageEditSceneHandler sceneHandler, TextMeshProUGUI lblLevelNumber)
	{
		Alloc(sceneHandler);

		ProcessLeaveOrClear();

		LoadLevel(level, false);
		__waitFrameCount = 2; // 몇 프레임이 지난 후에 dot를 활성화 시킨다.
		lblLevelNumber.text = level.levelIndex.ToString();
	}

	private void Update()
	{
		if (__waitFrameCount == null)
			return;

		// Starting from 2, the counter steps to 1, 0 and -1 over three frames; the fourth Update
		// then post-processes the level and caches the dot positions.
		if (__waitFrameCount.Value > -1)
		{
			__waitFrameCount--;
		}
		else
        {
			PostProcessOfLoadLevel(false);
			CachingDotScreenPos();
			__waitFrameCount = null;
        }
	}
}

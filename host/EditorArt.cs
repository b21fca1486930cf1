// The editor tools' art as the Play scene and their prefabs hold it: the editor-only objects (one under UGUIRoot,
// hidden until shown in the editor; the main screen's two editor buttons), the line colour sprites of the edit
// screen's colour dropdown, the edit screen's boards (grids on their own transforms, the cursor's spring line), and
// the package editor's two scrolls over their content, each with one PackageEditContainer cell (1 the source, 2 the
// destination).
using UnityEngine;
using UnityEngine.UI;

public static class EditorArt
{
	const int LineColours = 9;

	public static void Root(UGUIRoot root)
	{
		root.objEditorOnlyArray = new[] { Child(root.gameObject, "EditorOnly") };
		root.objEditorOnlyArray[0].SetActive(false);
		var linker = root.GetComponent<UGUIResourceLinker>();
		linker.sprLineArray = new Sprite[LineColours];
		for (int i = 0; i < LineColours; i++)
			linker.sprLineArray[i] = new Sprite();
	}

	public static void Register()
	{
		Engine.RegisterPrefabArt("Scene/MainScene", go =>
			go.GetComponent<MainSceneHandler>().objEditorArray = new[] { Child(go, "ChangeSceneButton"), Child(go, "PackageEditSceneButton") });
		Engine.RegisterPrefabArt("Scene/EditScene", go =>
		{
			EditSceneHandler edit = go.GetComponent<EditSceneHandler>();
			foreach (PuzzleCtrl board in new PuzzleCtrl[] { edit.editCtrl, edit.minimapCtrl })
			{
				board.rtfmGrid = (RectTransform)board.grid.transform;
				board.rtfmFixedDotGrid = (RectTransform)board.fixedDotGrid.transform;
			}
			TangleTangle spring = edit.editCtrl.cursor.tweeningLineDrawer;
			spring.lineRenderer = spring.gameObject.AddComponent<LineRenderer>();
		});
		Engine.RegisterPrefabArt("Scene/PackageEditScene", go =>
		{
			PackageEditSceneHandler packageEdit = go.GetComponent<PackageEditSceneHandler>();
			SnapScrollRect[] scrolls = { packageEdit.scrollRootSrc, packageEdit.scrollRootDst };
			for (int i = 0; i < scrolls.Length; i++)
			{
				scrolls[i].content = (RectTransform)Child(scrolls[i].gameObject, "Content").transform;
				var cell = Child(scrolls[i].content.gameObject, "Cell").AddComponent<PackageEditContainer>();
				cell.containerType = i + 1;
				cell.sceneHandler = packageEdit;
				cell.sprBackground = cell.gameObject.AddComponent<Image>();
				cell.lblLevelNumber = Child(cell.gameObject, "LevelNumber").AddComponent<TMPro.TextMeshProUGUI>();
				PackageEditCtrl board = cell.packageEditCtrl = Child(cell.gameObject, "Board").AddComponent<PackageEditCtrl>();
				board.grid = Child(board.gameObject, "Grid").AddComponent<GridLayoutGroup>();
				board.rtfmGrid = (RectTransform)board.grid.transform;
				board.rtfmLineParent = (RectTransform)Child(board.gameObject, "Lines").transform;
			}
		});
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}

// The play screen's art as its prefabs and the Play scene hold it: blank sprites, materials and images in the
// numbers the game indexes (9 line colours; skins: 4 lines, 3 dots, 2 boards), the images its code looks up.
using UnityEngine;
using UnityEngine.UI;

public static class PlayArt
{
	const int LineColours = 9, LineSkins = 4, DotSkins = 3, BoardSkins = 2;

	public static void Register()
	{
		Engine.RegisterPrefabArt("Prefab/DotObject", go =>
		{
			DotObject dot = go.GetComponent<DotObject>();
			dot.sprEmpty = dot.objDotEmpty.AddComponent<Image>();
			dot.sprFixed = dot.objFixed.AddComponent<Image>();
			dot.emptyDotSpriteArray = Sprites(DotSkins);
			dot.fixedDotSpriteArray = Sprites(DotSkins);
		});
		Engine.RegisterPrefabArt("Prefab/LineObject", go =>
		{
			LineObject line = go.GetComponent<LineObject>();
			line.objItemArray = Children(line.objLineParent, LineColours);
			line.sprItemArray = System.Array.ConvertAll(line.objItemArray, item => item.AddComponent<Image>());
		});
		foreach (string scene in new[] { "Scene/PlayScene", "Scene/BasicTutorialScene" })
			Engine.RegisterPrefabArt(scene, go =>
			{
				PlaySceneHandler play = go.GetComponent<PlaySceneHandler>();
				play.sprBoardSkinResourceArray = Sprites(BoardSkins);
				// The board's centre scaler: the space between top and bottom is ample, so the centre keeps scale 1.
				var scaler = new UGUIViewController.AnchorTriplePair { rtfmCenterArray = new[] { Rect(go, 0f) }, originalHeight = 100f };
				scaler.rtfmTop = Rect(go, 2000f);
				scaler.rtfmBottom = Rect(go, -2000f);
				play.centerScalerArray = new[] { scaler };
				foreach (PuzzleCtrl board in new[] { play.puzzleCtrl, play.minimapCtrl })
				{
					board.rtfmGrid = (RectTransform)board.grid.transform;
					board.rtfmFixedDotGrid = (RectTransform)board.fixedDotGrid.transform;
				}
				TangleTangle spring = play.puzzleCtrl.cursor.tweeningLineDrawer;
				spring.lineRenderer = spring.gameObject.AddComponent<LineRenderer>();
				IngameItemElement skin = play.ingameItemRoot.itemSource.objSource;
				skin.objLineArray = Children(skin.gameObject, LineSkins);
				skin.objDotArray = Children(skin.gameObject, DotSkins);
				skin.objBoardArray = Children(skin.gameObject, BoardSkins);
				skin.objLineCommon = Children(skin.gameObject, 1)[0];
				skin.objDotCommon = Children(skin.gameObject, 1)[0];
				skin.objBoardCommon = Children(skin.gameObject, 1)[0];
				skin.objBlock = Children(skin.gameObject, 1)[0];
				skin.objCheckmark = Children(skin.gameObject, 1)[0];
				// The skin and colour menus point at their own play screen, not at blank ones.
				foreach (PlaySceneHandler blank in go.GetComponentsInChildren<PlaySceneHandler>(true))
					if (blank != play) Object.DestroyImmediate(blank.gameObject);
				play.ingameItemRoot.playSceneHandler = skin.playSceneHandler = play;
				play.ingameLineSelectRoot.playSceneHandler = play.ingameLineSelectRoot.itemSource.playSceneHandler = play;
				if (scene == "Scene/PlayScene")
					TwoColourTutorial(play);
			});
	}

	// The two-colour tutorial's hidden objects at the paths the play screen finds them by; the colour selector among them.
	static void TwoColourTutorial(PlaySceneHandler play)
	{
		GameObject submenu = Named(play.gameObject, "Canvas - Submenu(order:5)");
		GameObject area = Named(Named(Named(submenu, "AnchorCenter"), "PuzzleCtrlTracker"), "area");
		GameObject top = Named(area, "AnchorTop"), topLeft = Named(area, "TopLeft");
		for (int i = 0; i < 3; i++)
		{
			GameObject back = Named(submenu, "[Tutorial]Back" + i);
			if (i == 2) back.AddComponent<PuzzleEventTrigger>();
			GameObject pointer = Named(topLeft, "[Tutorial]Pointer" + i);
			Named(pointer, "Finger").AddComponent<Image>();
			foreach (GameObject hidden in new[] { back, pointer, Named(top, "[Tutorial]Message" + i) })
				hidden.SetActive(false);
		}
		Named(topLeft, "[Tutorial]InvisibleItemRoot").SetActive(false);
		Named(topLeft, "[Tutorial]Light").SetActive(false);
		play.ingameLineSelectRoot.name = "IngameLineSelectRoot";
		play.ingameLineSelectRoot.transform.SetParent(topLeft.transform, false);
	}

	static GameObject Named(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	static RectTransform Rect(GameObject parent, float y)
	{
		var rect = (RectTransform)Children(parent, 1)[0].transform;
		rect.localPosition = new Vector3(0f, y, 0f);
		return rect;
	}

	static GameObject[] Children(GameObject parent, int count)
	{
		var children = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			children[i] = new GameObject(parent.name + i);
			children[i].transform.SetParent(parent.transform, false);
		}
		return children;
	}

	// The Play scene's resource linker: line materials, and the pointer with its animator and trail.
	public static void Link(UGUIResourceLinker linker)
	{
		linker.matLineResourceList = new System.Collections.Generic.List<Material>();
		for (int i = 0; i < LineColours; i++)
			linker.matLineResourceList.Add(new Material());
		linker.objPointerSource = new GameObject("Pointer");
		linker.objPointerSource.AddComponent<Animator>();
		new GameObject("Trail").AddComponent<TrailRenderer>().transform.SetParent(linker.objPointerSource.transform, false);
		linker.objPointerSource.transform.SetParent(linker.transform, false);
		// The scene's tutorial pointer stands among its active objects, where the tutorial looks up its trail.
		linker.GetTutorialPointer(linker.transform);
	}

	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite();
		return sprites;
	}
}

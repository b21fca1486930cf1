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
			});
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
	}

	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite();
		return sprites;
	}
}

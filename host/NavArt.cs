// The main, package and level screens' art as their prefabs hold it: the season gift images; in each screen's
// scroll the first cell (a package page with its own scroll of package widgets; a level page with its widget
// source), parts pointing at their own screen and page; a text on each state mark and badge, so the host shows it.
using System.Reflection;
using TMPro;
using UnityEngine;

public static class NavArt
{
	public static void Register()
	{
		Engine.RegisterPrefabArt("Scene/MainScene", go =>
		{
			MainSceneHandler main = go.GetComponent<MainSceneHandler>();
			main.giftImages = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
			Mark(main.dailyButtonMark, "new daily puzzle");
			Mark(main.objSpecialOfferMark, "new special offer");
			foreach (GameObject mark in new[] { main.objBasicNewMark, main.objPremiumNewMark, main.objSixBySixNewMark, main.objTwoColorNewMark })
				Mark(mark, "new levels");
		});
		Engine.RegisterPrefabArt("Scene/PackageScene", go =>
		{
			PackageSceneHandler scene = go.GetComponent<PackageSceneHandler>();
			PackagePageHandler page = Cell<PackagePageHandler>(scene.scrollRoot, true);
			page.sceneHandler = scene;
			page.scrollRect = Child(page.gameObject, "scrollRect").AddComponent<SnapScrollRect>();
			PackageWidgetHandler widget = Cell<PackageWidgetHandler>(page.scrollRect, false);
			widget.parentHandler = page;
			widget.topWidgetArray = new GameObject[PackageSceneHandler.packagePageNameArray.Length];
			for (int i = 0; i < widget.topWidgetArray.Length; i++)
				widget.topWidgetArray[i] = Child(widget.gameObject, "top" + i);
			Blank(widget);
			Mark(widget.objLockedParent, "locked");
			Mark(widget.objDoneParent, "done");
			Mark(widget.newMark, "new");
		});
		Engine.RegisterPrefabArt("Scene/LevelScene", go =>
		{
			LevelSceneHandler scene = go.GetComponent<LevelSceneHandler>();
			Object.DestroyImmediate(scene.pageSource.gameObject);
			LevelPageHandler page = scene.pageSource = Cell<LevelPageHandler>(scene.scrollRoot, true);
			page.sceneHandler = scene;
			page.levelWidgetSource = Child(page.gameObject, "levelWidgetSource").AddComponent<LevelWidgetHandler>();
			page.levelWidgetSource.pageHandler = page;
			Blank(page);
			Blank(page.levelWidgetSource);
			Mark(page.levelWidgetSource.objLocked, "locked");
			Mark(page.levelWidgetSource.objCleared, "cleared");
			Mark(page.levelWidgetSource.objGift, "gift");
			Mark(page.levelWidgetSource.objClearedPack, "last");
		});
	}

	// The scroll's content, horizontal or vertical, holding its first cell.
	static T Cell<T>(SnapScrollRect scroll, bool horizontal) where T : ScrollItem
	{
		scroll.horizontal = horizontal;
		scroll.content = (RectTransform)Child(scroll.gameObject, "content").transform;
		return Child(scroll.content.gameObject, typeof(T).Name).AddComponent<T>();
	}

	// As the engine's blank fill, once the references to other parts are set: a child for each empty part field.
	static void Blank(Component part)
	{
		foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			if (field.GetValue(part) == null && typeof(Object).IsAssignableFrom(field.FieldType))
			{
				GameObject child = Child(part.gameObject, field.Name);
				field.SetValue(part, field.FieldType == typeof(GameObject) ? child : field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
			}
	}

	static void Mark(GameObject mark, string state)
	{
		Child(mark, "label").AddComponent<TextMeshProUGUI>().text = state;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}

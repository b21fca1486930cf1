// The host: plays the engine's part for the game. It registers the game's scenes and prefabs on the engine
// stand-in, loads the first scene, runs frames, and reads the player's actions from standard input, one a line:
//   tap <Method> [args]        call that public Handle... method of the view on top (HandleOnClick may be left out)
//   drag <x1> <y1> <x2> <y2>   drag on the board from one grid point to another (fractions allowed)
//   back | wait <frames> | quit
// After each it prints the view on top and the texts it shows. "--editor" starts the engine in editor mode;
// HOST_PERSISTENT_DATA names the folder for saved progress (default: PersistentData beside the program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		Engine.IsEditor = args.Contains("--editor");
		string folder = Environment.GetEnvironmentVariable("HOST_PERSISTENT_DATA");
		if (!string.IsNullOrEmpty(folder))
			Application.persistentDataPath = folder;
		Host.Start();
		Console.WriteLine(Host.Screen());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			try { Host.Do(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
			Console.WriteLine(Host.Screen());
		}
		PlayerPrefs.Save();
		return 0;
	}
}

public static class Host
{
	const int SettleFrames = 120;

	// Registers the scenes ("Empty", "Loading", "Play") and the prefabs by the naming rule
	// Scene/<Name>, Popup/<Name>, Overlay/<Name> -> <Name>Handler, Prefab/<Pool> -> the pool item.
	public static void Register()
	{
		Engine.RegisterScene("Empty", () => new GameObject("Empty").AddComponent<EmptySceneHandler>());
		Engine.RegisterScene("Loading", () =>
		{
			new GameObject("MainThreadKeeper").AddComponent<MainThreadKeeper>();
			new GameObject("Loading").AddComponent<LoadingSceneHandler>();
		});
		Engine.RegisterScene("Play", () =>
		{
			var root = new GameObject("UGUIRoot").AddComponent<UGUIRoot>();
			root.tfmSceneParent = new GameObject("Scenes").transform;
			root.tfmPopupParent = new GameObject("Popups").transform;
			root.tfmOverlayParent = new GameObject("Overlays").transform;
			root.tfmSceneParent.SetParent(root.transform);
			root.tfmPopupParent.SetParent(root.transform);
			root.tfmOverlayParent.SetParent(root.transform);
			root.alwaysOnHandler = new GameObject("AlwaysOn").AddComponent<UGUIAlwaysOnHandler>();
			root.alwaysOnHandler.transform.SetParent(root.transform);
			PlayArt.Link(root.gameObject.AddComponent<UGUIResourceLinker>());
			root.gameObject.AddComponent<EventCallbackManager>();
			new GameObject("Director").AddComponent<Director>();
		});
		foreach (Type type in typeof(UGUIRoot).Assembly.GetTypes())
		{
			if (type.IsAbstract || !type.Name.EndsWith("Handler"))
				continue;
			string name = type.Name.Substring(0, type.Name.Length - "Handler".Length);
			if (typeof(UGUIScene).IsAssignableFrom(type)) Engine.RegisterPrefab("Scene/" + name, type);
			else if (typeof(UGUIPopup).IsAssignableFrom(type)) Engine.RegisterPrefab("Popup/" + name, type);
			else if (typeof(UGUIOverlay).IsAssignableFrom(type)) Engine.RegisterPrefab("Overlay/" + name, type);
		}
		Engine.RegisterPrefab("Prefab/DotObject", typeof(DotObject));
		Engine.RegisterPrefab("Prefab/LineObject", typeof(LineObject));
		Engine.RegisterPrefab("Prefab/LineShineEffect", typeof(LineShineEffect));
		PlayArt.Register();
	}

	public static void Start()
	{
		Register();
		Engine.LoadScene("Empty");
		Engine.RunFrames(SettleFrames);
	}

	public static void Do(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0])
		{
			case "tap": Tap(words[1], words.Skip(2).ToArray()); break;
			case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
			case "back": Engine.PressKey(KeyCode.Escape); break;
			case "wait": Engine.RunFrames(int.Parse(words[1])); return;
			default: throw new ArgumentException("unknown command: " + words[0]);
		}
		Engine.RunFrames(SettleFrames);
	}

	// The view the player sees on top: the current popup, else the current handler.
	public static UGUIViewController Top
	{
		get { return UGUIPopup.currentPopup != null ? UGUIPopup.currentPopup : UGUIViewController.currentHandler; }
	}

	public static string Screen()
	{
		UGUIViewController top = Top;
		if (top == null)
			return "[none]";
		var texts = top.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text)
			.Concat(top.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text))
			.Where(t => !string.IsNullOrEmpty(t));
		return "[" + top.name + "] " + string.Join(" | ", texts);
	}

	static void Tap(string method, string[] args)
	{
		UGUIViewController top = Top;
		if (!method.StartsWith("Handle"))
			method = "HandleOnClick" + method;
		MethodInfo info = top.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
		if (info == null)
			throw new ArgumentException(top.name + " has no public " + method + " with " + args.Length + " arguments");
		object[] values = info.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		info.Invoke(top, values);
	}

	static object Convert(string text, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
		{
			Transform found = Top.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == text);
			if (found == null) return null;
			return type == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(type);
		}
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	// Screen position of a grid point, from the board's dot objects (x to the right, y down).
	static Vector2 GridToScreen(float x, float y)
	{
		var dots = Top.GetComponentsInChildren<DotObject>().Where(d => d.dot != null && d.ActiveObject).ToList();
		DotObject origin = dots.First(d => d.dot.x == 0 && d.dot.y == 0);
		DotObject right = dots.First(d => d.dot.x == 1 && d.dot.y == 0);
		DotObject down = dots.First(d => d.dot.x == 0 && d.dot.y == 1);
		Vector3 o = origin.cachedScreenSpacePos;
		Vector3 p = o + (right.cachedScreenSpacePos - o) * x + (down.cachedScreenSpacePos - o) * y;
		return new Vector2(p.x, p.y);
	}

	static void Drag(float x1, float y1, float x2, float y2)
	{
		PuzzleEventTrigger trigger = Top.GetComponentInChildren<PuzzleEventTrigger>();
		Vector2 from = GridToScreen(x1, y1), to = GridToScreen(x2, y2);
		var data = new PointerEventData(null) { position = from, pressPosition = from };
		trigger.OnPointerDown(data);
		const int steps = 10;
		for (int i = 1; i <= steps; i++)
		{
			Engine.Frame();
			data.position = Vector2.Lerp(from, to, i / (float)steps);
			trigger.OnDrag(data);
		}
		Engine.Frame();
		trigger.OnPointerUp(data);
	}
}

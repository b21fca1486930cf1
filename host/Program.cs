// The host: plays the engine's part for the game. It registers the game's scenes and prefabs on the engine
// stand-in, loads the first scene, runs frames, and reads the player's actions from standard input, one a line:
//   tap <Method> [args]        call that public Handle... method of the view on top (HandleOnClick may be left out);
//                              tap <Type>[n].<Method>: of the n-th (default first) active <Type> under the view on top
//                              a component argument: its object's name, or n for the n-th active one on the view
//   drag <x1> <y1> <x2> <y2> [frames]   drag on the board from one grid point to another (fractions allowed)
//                              over 10 frames or the frames given (a press held in place: the same point twice)
//   doubletap <x> <y>          two quick touches at a grid point
//   back | wait <frames> | quit
//   set | key | edit | apply | validate: the Unity editor's part in the editor tools (see Inspector.cs)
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
		Engine.Run(Run);
		return 0;
	}

	// The main loop, on the engine's main thread: a plug-in's answer continued by the game arrives in the next frame.
	static void Run()
	{
		Host.Start();
		Console.WriteLine(Host.Screen());
		string line;
		while (!Engine.QuitRequested && (line = ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			try { Host.Do(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
			Console.WriteLine(Host.Screen());
		}
		PlayerPrefs.Save();
	}

	// While no line has come, frames keep running when the remote test server (HCP) is on, so it can answer.
	static string ReadLine()
	{
		var read = System.Threading.Tasks.Task.Run(() => Console.ReadLine());
		while (!read.Wait(1000 / 60))
			if (GameObject.Find("AppiumServer") != null) Engine.Frame();
		return read.Result;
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
			root.alwaysOnHandler.rtfmStretchedOverlay = new GameObject("Overlay").AddComponent<UnityEngine.UI.Image>().rectTransform;
			root.alwaysOnHandler.rtfmStretchedCameraSpace = (RectTransform)new GameObject("CameraSpace").transform;
			root.alwaysOnHandler.rtfmStretchedCameraSpace.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
			PlayArt.Link(root.gameObject.AddComponent<UGUIResourceLinker>());
			EditorArt.Root(root);
			root.gameObject.AddComponent<EventCallbackManager>();
			new GameObject("Director").AddComponent<Director>();
			var services = new GameObject("Analytics");
			services.AddComponent<DWATTHelper>();
			services.AddComponent<AppsFlyerManager>();
			var flurry = services.AddComponent<FlurryHelper>();
			flurry.API_KEY = flurry.API_KEY_tablet = "flurry-key";
		});
		foreach (Type type in typeof(UGUIRoot).Assembly.GetTypes())
		{
			if (type.IsAbstract || !type.Name.EndsWith("Handler"))
				continue;
			string name = type.Name.Substring(0, type.Name.Length - "Handler".Length);
			if (typeof(UGUIScene).IsAssignableFrom(type)) Engine.RegisterPrefab("Scene/" + name, type);
			else if (typeof(UGUIPopup).IsAssignableFrom(type))
			{
				Engine.RegisterPrefab("Popup/" + name, type, typeof(UGUIPopupAnimation));
				Engine.RegisterPrefabArt("Popup/" + name, PopupPanel);
			}
			else if (typeof(UGUIOverlay).IsAssignableFrom(type)) Engine.RegisterPrefab("Overlay/" + name, type);
		}
		Engine.RegisterPrefab("Prefab/DotObject", typeof(DotObject));
		Engine.RegisterPrefab("Prefab/LineObject", typeof(LineObject));
		Engine.RegisterPrefab("Prefab/LineShineEffect", typeof(LineShineEffect));
		PlayArt.Register();
		EditorArt.Register();
		RewardsArt.Register();
		StoreArt.Register();
		NavArt.Register();
	}

	// A popup's prefab shows and closes by its animation, which moves the popup's panel.
	static void PopupPanel(GameObject popup)
	{
		var panel = new GameObject("Panel");
		panel.transform.SetParent(popup.transform, false);
		popup.GetComponent<UGUIPopupAnimation>().rtfmTargetList.Add((RectTransform)panel.transform);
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
			case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), words.Length > 5 ? int.Parse(words[5]) : 10); break;
			case "doubletap": for (int i = 0; i < 2; i++) Drag(Number(words[1]), Number(words[2]), Number(words[1]), Number(words[2]), 1); break;
			case "back": Engine.PressKey(KeyCode.Escape); break;
			case "set": case "key": case "edit": case "apply": case "validate": Inspector.Do(words); break;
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
		MonoBehaviour top = Top;
		int dot = method.IndexOf('.');
		if (dot > 0)
		{
			string[] part = method.Substring(0, dot).Split('[', ']');
			top = top.GetComponentsInChildren<MonoBehaviour>().Where(b => b.GetType().Name == part[0]).ElementAt(part.Length > 1 ? int.Parse(part[1]) : 0);
			method = method.Substring(dot + 1);
		}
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
		if (typeof(Component).IsAssignableFrom(type) && int.TryParse(text, out int n))
			return Top.GetComponentsInChildren<Component>().Where(type.IsInstanceOfType).ElementAt(n);
		if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
		{
			Transform found = Top.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == text);
			if (found == null) return null;
			return type == typeof(GameObject) ? (object)found.gameObject : found.GetComponent(type);
		}
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

	// Screen position of a grid point, from the board's dot objects (x to the right, y down); the minimap is no board.
	static Vector2 GridToScreen(Board board, float x, float y)
	{
		Vector3 o = board[0, 0].dotObject.cachedScreenSpacePos;
		Vector3 p = o + (board[1, 0].dotObject.cachedScreenSpacePos - o) * x + (board[0, 1].dotObject.cachedScreenSpacePos - o) * y;
		return new Vector2(p.x, p.y);
	}

	static void Drag(float x1, float y1, float x2, float y2, int steps)
	{
		PuzzleCtrl ctrl = Top.GetComponentsInChildren<PuzzleCtrl>().First(c => !(c is MiniCtrl));
		PuzzleEventTrigger trigger = ctrl.eventTrigger;
		Vector2 from = GridToScreen(ctrl.board, x1, y1), to = GridToScreen(ctrl.board, x2, y2);
		var data = new PointerEventData(null) { position = from, pressPosition = from };
		trigger.OnPointerDown(data);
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

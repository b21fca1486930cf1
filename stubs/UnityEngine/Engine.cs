// Stand-in for the Unity player loop (no such class in Unity): the host's handle (scenes, prefabs, frames, keys)
// and the machinery it drives: life-cycle messages found by reflection, coroutines, Invoke, end-of-frame destroys,
// continuations queued on the main thread (MainThread.cs), Instantiate's hierarchy clone and the blank fill of
// serialized fields for prefab placeholders and built scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; }

		const int FillDepth = 3;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();
		internal static readonly Dictionary<string, Action<GameObject>> prefabArt = new Dictionary<string, Action<GameObject>>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		internal static int assetDepth;
		static List<GameObject> built;
		static bool inFrame;
		static string pendingScene;
		static AsyncOperation pendingLoad;

		public static bool IsEditor { get; set; }
		public static bool QuitRequested { get; private set; }

		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			scenes.Clear();
			prefabs.Clear();
			prefabArt.Clear();
			Resources.cache.Clear();
			GoogleIABManager.Forget();
			PlayerPrefs.Forget();
			keysDown.Clear();
			keysQueued.Clear();
			Canvas.Clear();
			Time.Restart();
			pendingScene = null;
			pendingLoad = null;
			QuitRequested = false;
			Application.loadedLevelName = "";
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string resourcePath, params Type[] components) { prefabs[resourcePath] = components; }
		// The prefab's art: run on the filled placeholder, whose new objects are part of the asset; art registered
		// again for a path runs after the earlier.
		public static void RegisterPrefabArt(string resourcePath, Action<GameObject> art)
		{
			Action<GameObject> earlier;
			prefabArt[resourcePath] = prefabArt.TryGetValue(resourcePath, out earlier) ? earlier + art : art;
		}
		public static void PressKey(KeyCode key) { keysQueued.Add(key); }

		public static void LoadScene(string name)
		{
			if (inFrame) pendingScene = name;
			else Load(name);
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			pendingScene = name;
			return pendingLoad = new AsyncOperation();
		}

		// Runs the host's main loop on the main thread's scheduler (MainThread.cs).
		public static void Run(Action main) { MainThread.Scheduler.Run(main); }

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			keysDown.Clear();
			keysDown.UnionWith(keysQueued);
			keysQueued.Clear();
			inFrame = true;
			try
			{
				MainThread.Scheduler.RunQueued();
				// Only Start, Update and LateUpdate are sent per frame; Unity's loop also sends
				// FixedUpdate, OnGUI and other per-frame messages.
				foreach (var b in Live())
					if (b.live && !b.started)
					{
						b.started = true;
						if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
					}
				foreach (var b in Live())
					if (b.live && b.started) Send(b, "Update");
				RunCoroutines(false);
				RunInvokes();
				foreach (var b in Live())
					if (b.live && b.started) Send(b, "LateUpdate");
				Canvas.RaiseWillRender();
				RunCoroutines(true);
				while (doomed.Count > 0)
				{
					var o = doomed[0];
					doomed.RemoveAt(0);
					DestroyNow(o);
				}
			}
			finally { inFrame = false; }
			if (pendingScene != null)
			{
				var name = pendingScene;
				var op = pendingLoad;
				pendingScene = null;
				pendingLoad = null;
				Load(name);
				if (op != null) op.isDone = true;
			}
			Time.Advance();
		}

		internal static void Quit()
		{
			// Quitting here sends OnApplicationQuit to live scripts, saves PlayerPrefs and sets
			// QuitRequested, also when IsEditor is set, and no OnDisable or OnDestroy follows;
			// Unity ignores Application.Quit in the editor, and in a player sends OnDisable and
			// OnDestroy after OnApplicationQuit.
			foreach (var b in Live()) Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			Application.loadedLevelName = name;
			var made = built = new List<GameObject>();
			try
			{
				build();
				int n = made.Count;
				for (int i = 0; i < n; i++)
					foreach (var c in made[i].components.ToArray()) Fill(c, c.transform, 0);
			}
			finally { built = null; }
			foreach (var go in made)
				foreach (var c in go.components.ToArray()) Activate(c as MonoBehaviour);
		}

		internal static bool Building { get { return built != null; } }

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			built?.Add(go);
		}

		static List<MonoBehaviour> Live()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				foreach (var c in go.components)
					if (c is MonoBehaviour b && b.live) list.Add(b);
			return list;
		}

		// Life cycle

		internal static void Changed(GameObject go, bool on)
		{
			if (Building) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					if (on) Activate(b);
					else Deactivate(b, true);
				}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Changed(child.gameObject, on);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (b == null || !b.go.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.isEnabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
			{
				b.live = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
		{
			if (b.live)
			{
				b.live = false;
				Send(b, "OnDisable");
			}
			if (stopCoroutines) StopCoroutines(c => c.owner == b);
		}

		static object Send(MonoBehaviour b, string message)
		{
			var type = b.GetType();
			var key = (type, message);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(message, Members, null, Type.EmptyTypes, null);
				messages[key] = m;
			}
			return m == null ? null : Call(m, b, null);
		}

		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(Members))
					if (m.Name == name && m.GetParameters().Length <= 1) return m;
			return null;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Changed(go, false);
				Kill(go);
				go.transform.parentTf?.children.Remove(go.transform);
				go.transform.parentTf = null;
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					Deactivate(b, true);
					if (b.awoken) Send(b, "OnDestroy");
					invokes.RemoveAll(i => i.owner == b);
				}
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b)
				{
					StopCoroutines(r => r.owner == b);
					invokes.RemoveAll(i => i.owner == b);
					if (b.awoken) Send(b, "OnDestroy");
				}
			foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		// Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			c.due = -1;
			c.endOfFrame = false;
			c.child = null;
			c.operation = null;
			object y;
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			if (c.done) return;
			if (y is WaitForSeconds w) c.due = Time.timeAsDouble + w.seconds;
			else if (y is WaitForEndOfFrame) c.endOfFrame = true;
			else if (y is AsyncOperation op) c.operation = op;
			else if (y is Coroutine child && !child.done) c.child = child;
			else if (y is IEnumerator e)
			{
				var inner = StartCoroutine(c.owner, e, null);
				if (inner != null && !inner.done)
				{
					inner.nested = true;
					c.child = inner;
				}
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			foreach (var waiting in coroutines.ToArray())
				if (waiting.child == c && !waiting.done) Step(waiting);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (var c in coroutines.FindAll(match)) Stop(c);
		}

		static void Stop(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
			if (c.child != null && c.child.nested) Stop(c.child);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (endOfFrame != c.endOfFrame || c.child != null || (!endOfFrame && c.steppedFrame == Time.frameCount)) continue;
				if (c.operation != null ? c.operation.isDone : Time.timeAsDouble + 1e-6 >= c.due) Step(c);
			}
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.timeAsDouble + 1e-6 < i.due) continue;
				invokes.Remove(i);
				var m = FindMethod(i.owner.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(m, i.owner, null);
			}
		}

		// Instantiate

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original.Copy();
			var map = new Dictionary<Object, Object>();
			GameObject root;
			assetDepth++;
			try { root = CloneTree(src, map); }
			finally { assetDepth--; }
			foreach (var pair in map)
				if (pair.Key is Behaviour b)
				{
					((Behaviour)pair.Value).isEnabled = b.isEnabled;
					CopyFields(b, pair.Value, map, 0);
				}
				else if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
			root.name = src.name + "(Clone)";
			root.transform.SetParent(parent, false);
			if (worldPositionStays)
			{
				root.transform.position = src.transform.position;
				root.transform.rotation = src.transform.rotation;
			}
			Promote(root);
			if (root.activeInHierarchy) Changed(root, true);
			return original is GameObject ? root : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go.SetActive(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			((RectTransform)go.transform).CopyFrom((RectTransform)src.transform);
			for (int i = 1; i < src.components.Count; i++)
				map[src.components[i]] = go.Attach((Component)Activator.CreateInstance(src.components[i].GetType(), true));
			foreach (var child in src.transform.children)
			{
				var t = CloneTree(child.gameObject, map).transform;
				t.parentTf = go.transform;
				go.transform.children.Add(t);
			}
			return go;
		}

		static void Promote(GameObject go)
		{
			go.asset = false;
			Register(go);
			foreach (var child in go.transform.children) Promote(child.gameObject);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(src.GetType()))
				if (Copyable(f.FieldType)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return null;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (v is IList list)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var e in list) r.Add(Copy(e, map, depth + 1));
				return r;
			}
			var copy = Activator.CreateInstance(t, true);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		static bool Copyable(Type t)
		{
			// Unlike Unity's serializer, this also copies jagged arrays, lists of lists (int[][]
			// and List<List<int>> pass by recursion) and value types without [Serializable]; Unity
			// does not serialize such fields, so its Instantiate does not carry them over.
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (IsList(t)) return Copyable(t.GetGenericArguments()[0]);
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Members, null, Type.EmptyTypes, null) != null;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		// The fields Unity serializes (public or [SerializeField], not [NonSerialized]); a stand-in's own
		// components keep all their fields, as the engine serializes its built-in components whole.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(Members))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Engine).Assembly))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		// Blank fill: null serialized fields get what a loaded asset would hold: "" for strings, empty arrays and
		// lists, new [Serializable] objects, and for GameObject/component fields a blank child object (depth-limited).
		// A stand-in component's private fields are left as it sets them (a blank Toggle gets no ToggleGroup).
		internal static void Fill(object target, Transform owner, int depth)
		{
			if (target is Transform) return;
			foreach (var f in Fields(target.GetType()))
				if (f.GetValue(target) == null && (f.IsPublic || (f.IsDefined(typeof(SerializeField), true) && f.DeclaringType.Assembly != typeof(Engine).Assembly)))
				{
					var v = Blank(f.FieldType, owner, f.Name, depth);
					if (v != null) f.SetValue(target, v);
				}
		}

		static object Blank(Type t, Transform owner, string name, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (IsList(t)) return Activator.CreateInstance(t);
			if (depth >= FillDepth) return null;
			if (!typeof(Object).IsAssignableFrom(t))
			{
				if (!Copyable(t) || t.IsValueType) return null;
				var plain = Activator.CreateInstance(t, true);
				Fill(plain, owner, depth + 1);
				return plain;
			}
			// Unity leaves an unassigned GameObject or component reference null; here such a field
			// gets a new blank child object under the owner, whose own fields are filled one level
			// deeper until FillDepth is reached.
			bool isGo = t == typeof(GameObject);
			if (!isGo && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)))
				return null;
			var child = new GameObject(name);
			child.transform.SetParent(owner, false);
			if (isGo) return child;
			var comp = child.AddComponent(t);
			foreach (var c in child.components.ToArray()) Fill(c, child.transform, depth + 1);
			return comp;
		}
	}
}

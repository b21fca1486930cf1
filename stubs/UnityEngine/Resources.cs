// Stand-in for Unity's Resources and TextAsset: text assets from <dataPath>/Resources/<path>.txt|.json|.bytes,
// and for a path the host registered (Engine.RegisterPrefab) a blank prefab placeholder: an asset GameObject (no
// life cycle until instantiated) with the registered components and blank-filled serialized fields, then the
// art the host registered for it (Engine.RegisterPrefabArt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!cache.TryGetValue(path, out asset) || !asset)
				cache[path] = asset = Prefab(path) ?? Text(path);
			if (asset is GameObject go && systemTypeInstance != typeof(GameObject) && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return go.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		static Object Prefab(string path)
		{
			Type[] types;
			if (!Engine.prefabs.TryGetValue(path, out types)) return null;
			Engine.assetDepth++;
			try
			{
				var go = new GameObject(Path.GetFileName(path));
				foreach (var t in types) go.AddComponent(t);
				foreach (var c in go.components.ToArray()) Engine.Fill(c, go.transform, 0);
				Action<GameObject> art;
				if (Engine.prefabArt.TryGetValue(path, out art)) art(go);
				return go;
			}
			finally { Engine.assetDepth--; }
		}

		static Object Text(string path)
		{
			foreach (var ext in new[] { ".txt", ".json", ".bytes" })
			{
				var file = Path.Combine(Application.dataPath, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
			}
			return null;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

// Pools of recycled items. A pool's name is its prefab's name with an optional number
// ("LineObject0".."LineObject3" all use "LineObject"); the prefab is loaded from
// Resources "Prefab/<name>" once and kept in loadedPrefabMap. GetItem hands out an idle
// item of the pool or a new copy; AbandonAll hides every item, or destroys them all.
public class PrefabRoot : SingletonMonoBehaviour<PrefabRoot>
{
	public Dictionary<string, List<RecycledPrefab>> loadedPrefabMap = new Dictionary<string, List<RecycledPrefab>>();

	readonly Dictionary<string, List<RecycledPrefab>> __pools = new Dictionary<string, List<RecycledPrefab>>();

	static PrefabRoot Root
	{
		get
		{
			if (Instance == null)
				new GameObject("PrefabRoot").AddComponent<PrefabRoot>();
			return Instance;
		}
	}

	public static RecycledPrefab GetItem(string pool, string alias, Transform parent)
	{
		List<RecycledPrefab> items = Root.GetPool(pool);
		items.RemoveAll(each => each == null);

		RecycledPrefab item = items.Find(each => !each.use);
		if (item == null)
		{
			item = Instantiate(Root.LoadPrefab(pool.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9')), parent);
			items.Add(item);
		}

		item.name = alias;
		item.TfmCached.SetParent(parent, false);
		item.ObjCached.SetActive(true);
		item.use = true;
		item.InitializePrefab();
		return item;
	}

	public static void AbandonAll(string pool, bool removeAll)
	{
		if (Instance == null)
			return;

		List<RecycledPrefab> items = Instance.GetPool(pool);
		foreach (RecycledPrefab item in items)
		{
			if (item == null)
				continue;
			item.Abandon(true);
			if (removeAll)
				Destroy(item.ObjCached);
		}
		if (removeAll)
			items.Clear();
	}

	List<RecycledPrefab> GetPool(string pool)
	{
		List<RecycledPrefab> items;
		if (!__pools.TryGetValue(pool, out items))
			__pools.Add(pool, items = new List<RecycledPrefab>());
		return items;
	}

	RecycledPrefab LoadPrefab(string prefabName)
	{
		List<RecycledPrefab> prefabs;
		if (!loadedPrefabMap.TryGetValue(prefabName, out prefabs))
		{
			RecycledPrefab prefab = Resources.Load<RecycledPrefab>("Prefab/" + prefabName);
			Debugger.Assert(prefab != null, "PrefabRoot : no prefab " + prefabName);
			loadedPrefabMap.Add(prefabName, prefabs = new List<RecycledPrefab> { prefab });
		}
		return prefabs[0];
	}
}


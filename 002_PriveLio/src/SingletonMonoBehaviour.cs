using UnityEngine;

// One live instance of T, found in the loaded scenes; Instance is null when none exists.
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	static T __instance;

	public static T Instance
	{
		get
		{
			if (__instance == null)
				__instance = FindObjectOfType<T>();
			return __instance;
		}
	}

	protected virtual void Awake()
	{
		if (__instance == null)
			__instance = (T)this;
	}
}

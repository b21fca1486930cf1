using System;
using System.Collections;
using UnityEngine;

// Runs coroutines and delayed actions for code that has no MonoBehaviour of its own,
// on a hidden runner object that is made on first use and kept across scene loads.
public static class TaskManager
{
	class Runner : MonoBehaviour
	{
	}

	static Runner __runner;

	static Runner Instance
	{
		get
		{
			if (__runner == null)
			{
				var go = new GameObject("TaskManager");
				UnityEngine.Object.DontDestroyOnLoad(go);
				__runner = go.AddComponent<Runner>();
			}
			return __runner;
		}
	}

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	public static void DoNextFrame(Action action, int frames = 1)
	{
		StartCoroutine(CoDoNextFrame(action, frames));
	}

	public static void DoSecondsAfter(Action action, float seconds)
	{
		StartCoroutine(CoDoSecondsAfter(action, seconds));
	}

	public static void ExecuteOnMainThread(Action action)
	{
		MainThreadKeeper.AddQueue(action);
	}

	static IEnumerator CoDoNextFrame(Action action, int frames)
	{
		for (int i = 0; i < frames; i++)
			yield return null;
		action();
	}

	static IEnumerator CoDoSecondsAfter(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}

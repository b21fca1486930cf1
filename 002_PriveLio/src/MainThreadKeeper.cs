using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Runs queued actions on the main thread in its Update. AddQueue may be called from any thread;
// the delayed forms are main-thread calls and make a keeper when the scene has none.
public class MainThreadKeeper : SingletonMonoBehaviour<MainThreadKeeper>
{
	static readonly Queue<Action> __queue = new Queue<Action>();

	static MainThreadKeeper Keeper
	{
		get
		{
			if (Instance == null)
				new GameObject("MainThreadKeeper").AddComponent<MainThreadKeeper>().Initialize();
			return Instance;
		}
	}

	public void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static void AddQueue(Action action)
	{
		lock (__queue)
			__queue.Enqueue(action);
	}

	public static void AddQueueAfterSeveralFrames(int frames, Action action)
	{
		Keeper.StartCoroutine(CoAfterFrames(frames, action));
	}

	public static void AddQueueAfterSeveralSeconds(float seconds, Action action)
	{
		Keeper.StartCoroutine(CoAfterSeconds(seconds, action));
	}

	static IEnumerator CoAfterFrames(int frames, Action action)
	{
		for (int i = 0; i < frames; i++)
			yield return null;
		action();
	}

	static IEnumerator CoAfterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	void Update()
	{
		while (true)
		{
			Action action;
			lock (__queue)
			{
				if (__queue.Count == 0)
					return;
				action = __queue.Dequeue();
			}
			action();
		}
	}
}

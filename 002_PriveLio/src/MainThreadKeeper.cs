using System;
using System.Collections.Generic;
using UnityEngine;

// Runs queued actions on the main thread in its Update. AddQueue may be called from any thread;
// the delayed forms are main-thread calls run by TaskManager.
public class MainThreadKeeper : SingletonMonoBehaviour<MainThreadKeeper>
{
	static readonly Queue<Action> __queue = new Queue<Action>();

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
		TaskManager.DoNextFrame(action, frames);
	}

	public static void AddQueueAfterSeveralSeconds(float seconds, Action action)
	{
		TaskManager.DoSecondsAfter(action, seconds);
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

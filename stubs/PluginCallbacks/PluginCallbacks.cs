// Stand-in for the way native plug-ins call back into the game (UnitySendMessage): the billing and
// Play Games stand-ins post their answers here, and a hidden object runs them in its next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginSupport
{
	internal class PluginCallbacks : MonoBehaviour
	{
		static PluginCallbacks runner;
		static readonly List<Action> queue = new List<Action>();

		internal static void NextFrame(Action action)
		{
			lock (queue) queue.Add(action);
			if (runner == null)
			{
				var go = new GameObject("PluginCallbacks");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<PluginCallbacks>();
			}
		}

		void Update()
		{
			Action[] due;
			lock (queue)
			{
				due = queue.ToArray();
				queue.Clear();
			}
			foreach (var action in due)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

// Stand-in for the pace of a device's main thread (no such class in Unity): on a device a plug-in's answer that the
// game continues with ContinueWith (Firebase sign-in) is back within a frame, long before the player's next touch,
// but the host runs frames faster than a worker thread may start. Code the host runs under Engine.Run has this
// scheduler as TaskScheduler.Current, so such a continuation runs on the main thread at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class MainThread : TaskScheduler
	{
		internal static readonly MainThread Scheduler = new MainThread();
		readonly List<Task> queued = new List<Task>();
		Thread thread;

		internal void Run(Action main)
		{
			thread = Thread.CurrentThread;
			var task = new Task(main);
			task.RunSynchronously(this);
			task.GetAwaiter().GetResult();
		}

		internal void RunQueued()
		{
			Task[] due;
			lock (queued)
			{
				due = queued.ToArray();
				queued.Clear();
			}
			foreach (var task in due) TryExecuteTask(task);
		}

		protected override void QueueTask(Task task) { lock (queued) queued.Add(task); }

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			return Thread.CurrentThread == thread && TryExecuteTask(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			lock (queued) return queued.ToArray();
		}
	}
}

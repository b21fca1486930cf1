// Stand-in for Unity's yield instructions (YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction) and AsyncOperation; Engine steps the coroutines by the frame clock.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, endOfFrame;
		internal double due, dueReal;
		internal int steppedFrame = -1;
		internal Coroutine child;
		internal bool nested;
		internal AsyncOperation operation;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone here; Unity's AsyncOperation also has progress, allowSceneActivation and a
		/// completed event.
		/// </summary>
		public bool isDone { get; internal set; }
	}
}

// Stand-in for HOTween's Holoville.HOTween.Core: TweenDelegate's callback types and ABSTween, the clock shared
// by Tweener and Sequence: delay, loops (-1 runs until killed), and the callbacks in HOTween's order (OnStart,
// then each step's OnUpdate, OnComplete at the end, where a tween not inside a sequence is killed).
using System;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);

		internal static Action<ABSTween> Wrap(TweenCallback f) { return f == null ? null : new Action<ABSTween>(tw => f()); }
		internal static Action<ABSTween> Wrap(TweenCallbackWParms f, object[] parms)
		{
			return f == null ? null : new Action<ABSTween>(tw => f(new TweenEvent(parms)));
		}
	}

	public abstract class ABSTweenComponentParms
	{
		internal string id;
		internal int intId = -1, loops = 1;
		internal Action<ABSTween> onStart, onUpdate, onComplete;

		internal void Apply(ABSTween tween)
		{
			tween.id = id;
			tween.intId = intId;
			tween.loops = loops;
			tween.onStart = onStart;
			tween.onUpdate = onUpdate;
			tween.onComplete = onComplete;
		}
	}

	public abstract class ABSTween : IHOTweenComponent
	{
		internal float duration, delayLeft, elapsed;
		internal int loops = 1, loopsDone;
		internal bool paused, started;
		internal string id;
		internal int intId = -1;
		internal Sequence parent;
		internal Action<ABSTween> onStart, onUpdate, onComplete;

		public bool destroyed { get; private set; }
		public bool isComplete { get; private set; }

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		public void Play() { paused = false; }

		public void Kill()
		{
			destroyed = true;
			HOTween.Remove(this);
		}

		public void Complete()
		{
			if (destroyed || isComplete || loops < 0) return;
			GoTo(FullDuration);
		}

		internal virtual void Advance(float dt)
		{
			if (paused || destroyed || isComplete) return;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f) return;
				dt = -delayLeft;
				delayLeft = 0f;
			}
			GoTo(elapsed + dt);
		}

		internal void GoTo(float time)
		{
			if (!started)
			{
				started = true;
				Startup();
				onStart?.Invoke(this);
			}
			if (loops >= 0) time = Math.Min(time, FullDuration);
			if (duration > 0f)
				while (time >= (loopsDone + 1) * duration && (loops < 0 || loopsDone + 1 < loops))
				{
					Render(duration);
					loopsDone++;
					NewLoop();
				}
			elapsed = time;
			bool end = loops >= 0 && time >= FullDuration;
			Render(end ? duration : time - loopsDone * duration);
			onUpdate?.Invoke(this);
			if (!end) return;
			isComplete = true;
			onComplete?.Invoke(this);
			if (parent == null) Kill();
		}

		// A sequence's next loop: its parts start over.
		internal virtual void NewLoop() { }

		// Back to the start, for a sequence starting a loop over this tween.
		internal void Restart()
		{
			elapsed = 0f;
			loopsDone = 0;
			isComplete = false;
			NewLoop();
		}

		internal abstract void Startup();

		// Sets the state at a time within one loop (0 to duration).
		internal abstract void Render(float time);
	}
}

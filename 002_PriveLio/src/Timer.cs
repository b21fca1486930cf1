/*
 * Countdown timers driven by repeated Update calls: a caller builds one from a parameter whose
 * floatValue is the duration in seconds, attaches an optional finish callback, calls Begin, then
 * keeps calling Update. The base class owns the READY/RUNNING/PAUSE/FINISH state machine and the
 * finish check, and subclasses define what a point is and how it advances. CBGenericTimer counts
 * Unity game time in seconds. CBRealtimeTimer counts DateTime ticks, but only the intervals
 * measured while running, so pauses do not use up the duration.
 */
using UnityEngine;
using System;

/// <summary>
/// Each factory sets one field and leaves the other at 0; the timers shown read only floatValue.
/// </summary>
public class CBTimerParameter
{
    public int intValue;
    public float floatValue;

    public static CBTimerParameter CreateInt(int i)
    {
        return new CBTimerParameter() { intValue = i };
    }

    public static CBTimerParameter CreateFloat(float f)
    {
        return new CBTimerParameter() { floatValue = f };
    }
}

public abstract class CBTimerBase<T> where T : IComparable
{

    public delegate void OnFinished();
    protected CBTimerParameter _stored;
    protected OnFinished _onFinished;

    /// <summary>
    /// Set by Begin and cleared by Reset; Resume uses it so a timer that was never begun goes back
    /// to READY instead of RUNNING.
    /// </summary>
    private bool __isStarted;
    public enum TimerStatus
    {
        READY,
        RUNNING,
        PAUSE,
        FINISH
    }

    public TimerStatus Status
    {
        get;
        protected set;
    }

    public abstract float Progress
    {
        get;
    }

    /**
     * Timer Data 갱신
     */
    protected abstract void HandleOnUpdateProgress();

    public CBTimerBase(CBTimerParameter parameter)
    {
        _stored = parameter;
        Reset();
    }

    /// <summary>
    /// Also clears the finish callback, so SetOnFinished must come after any Reset or
    /// ResetAndChangeValue. The constructor calls this virtual method, so subclass overrides run
    /// before the subclass constructor body.
    /// </summary>
    public virtual void Reset()
    {
        Status = TimerStatus.READY;
        __isStarted = false;
        _onFinished = null;
    }

    public void ResetAndChangeValue(CBTimerParameter parameter)
    {
        _stored = parameter;
        Reset();
    }

    public CBTimerBase<T> SetOnFinished(OnFinished del)
    {
        _onFinished = del;
        return this;
    }

    public virtual void Begin()
    {
        __isStarted = true;
        Status = TimerStatus.RUNNING;
    }

    public virtual void Pause()
    {
        // Relies on enum order: only READY and RUNNING move to PAUSE, and pausing a paused or
        // finished timer does nothing.
        if (Status >= TimerStatus.PAUSE) return;

        Status = TimerStatus.PAUSE;
    }

    public virtual void Resume()
    {
        if (!__isStarted)
        {
            Status = TimerStatus.READY;
            return;
        }

        Status = TimerStatus.RUNNING;
    }

    public T StartPoint
    {
        get;
        protected set;
    }

    public T CurrentPoint
    {
        get;
        protected set;
    }

    public T EndPoint
    {
        get;
        protected set;
    }

    public void Update()
    {
        if (Status != TimerStatus.RUNNING) return;

        HandleOnUpdateProgress();

        // A result above -1 means CurrentPoint >= EndPoint. The point is then clamped to EndPoint
        // to hide overshoot from the last step, and later Updates return early while the status
        // stays FINISH.
        if (CurrentPoint.CompareTo(EndPoint) > -1)
        {
            Pause();

            Status = TimerStatus.FINISH;
            CurrentPoint = EndPoint;

            if (_onFinished != null)
            {
                _onFinished();
            }
        }
    }
}

public class CBGenericTimer : CBTimerBase<float>
{
    public CBGenericTimer(CBTimerParameter parameter) : base(parameter)
    {
    }

    public static CBGenericTimer Create(float time)
    {
        return new CBGenericTimer(CBTimerParameter.CreateFloat(time));
    }

    public override float Progress
    {
        get
        {
            // Before Begin all points are 0, so this returns 0 instead of dividing by zero.
            // Example: Begin at Time.time 10 with 3 seconds gives start 10 and end 13; at 11.5
            // progress is 1.5 / 3 = 0.5.
            if (EndPoint <= StartPoint) return 0;

            float irange = EndPoint - StartPoint;
            return (CurrentPoint - StartPoint) / irange;
        }
    }

    public override void Reset()
    {
        base.Reset();

        StartPoint = 0.0f;
        CurrentPoint = 0.0f;
        EndPoint = 0.0f;
    }

    public override void Begin()
    {
        base.Begin();

        float time = Time.time;

        StartPoint = time;
        CurrentPoint = time;
        EndPoint = time + _stored.floatValue;
    }

    protected override void HandleOnUpdateProgress()
    {
        // Only deltas from running frames are added, so time spent paused is skipped even though
        // Time.time keeps advancing.
        CurrentPoint += Time.deltaTime;
    }
}

public class CBRealtimeTimer : CBTimerBase<long>
{
    private long accumulated;
    private long last;

    public CBRealtimeTimer(CBTimerParameter parameter)
        : base(parameter)
    {

    }

    public static CBRealtimeTimer Create(float time)
    {
        return new CBRealtimeTimer(CBTimerParameter.CreateFloat(time));
    }

    public override float Progress
    {
        get
        {
            if (EndPoint <= StartPoint) return 0;
            // Example: a 2-second timer spans 20,000,000 ticks of 100 ns; with 5,000,000
            // accumulated, progress is 0.25.
            return (float)accumulated / (float)(EndPoint - StartPoint);
        }
    }

    public override void Reset()
    {
        base.Reset();

        accumulated = 0L;
        StartPoint = 0L;
        CurrentPoint = 0L;
        EndPoint = 0L;
    }

    public override void Begin()
    {
        base.Begin();

        DateTime now = DateTime.Now;
        long ticks = now.Ticks;

        accumulated = 0L;
        StartPoint = ticks;
        CurrentPoint = ticks;
        last = ticks;

        EndPoint = now.AddSeconds(_stored.floatValue).Ticks;
    }

    public override void Resume()
    {
        base.Resume();

        // Restarting the measurement here drops the paused interval, so the next update adds only
        // the time since resuming.
        last = DateTime.Now.Ticks;
    }

    protected override void HandleOnUpdateProgress()
    {
        CurrentPoint = DateTime.Now.Ticks;
        accumulated += CurrentPoint - last;
        last = CurrentPoint;
        CurrentPoint = StartPoint + accumulated;    // paused time does not count toward EndPoint
    }
}

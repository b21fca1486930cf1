using UnityEngine;
using System;

public abstract class ReactiveConditionBase {

	public class ReactiveConditionParameter {
		public float unityEngineTime;
	}

	/// <summary>
	/// raw handle of the game object being observed.
	/// </summary>
	protected GameObject _observer;
	/// <summary>
	/// action executed when some logic worked.
	/// </summary>
	private Action __action;

	protected bool __isExecutable;
	protected bool __isEndable;

	public abstract void Start(ReactiveConditionParameter parameter);
	public abstract void HandleOnUpdate(ReactiveConditionParameter parameter);

	public ReactiveConditionBase(GameObject observer, Action actionToExecute) {
		_observer = observer;
		__action = actionToExecute;
	}
	/// <summary>
	/// Determines if this object should be destroyed.
	/// </summary>
	/// <returns><c>true</c> if this instance should be destroyed; otherwise, <c>false</c>.</returns>
	public bool ShouldBeDestroyed() {
		return _observer == null || _observer.activeSelf == false;
	}

	public void DoAction() {
		if(__action != null) {
			__action();
		}
	}

	/// <summary>
	/// check if this task should be executed.
	/// </summary>
	/// <returns><c>true</c> if this instance is executable; otherwise, <c>false</c>.</returns>
	public virtual bool IsExecutable() {
		return __isExecutable;
	}

	/// <summary>
	/// Determines whether this instance is endable.
	/// </summary>
	/// <returns><c>true</c> if this instance is endable; otherwise, <c>false</c>.</returns>
	public virtual bool IsEndable() {
		return __isEndable;
	}

	/// <summary>
	/// Call when someone in derived class wants to end the task.
	/// </summary>
	public virtual void End() {
		__action = null;
		__isExecutable = false;
		__isEndable = false;
	}
}

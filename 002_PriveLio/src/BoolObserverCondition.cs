/*
 * Runs a condition's action on each frame when a watched boolean changes value, and ends the
 * condition when a second watched boolean changes. Both previous values begin at the start value,
 * so a check that already returns that value at registration counts as no change.
 */
using UnityEngine;
using System;

public class BoolObserverCondition : ReactiveConditionBase {

	protected bool __prevExecutable;
	protected bool __prevEndable;

	protected bool __temp;

	protected Func<bool> __executableFunc;
	protected Func<bool> __endableFunc;

	public BoolObserverCondition(GameObject observer, bool startValue, Func<bool> actionToCheckExecutable, Func<bool> actionToCheckEndable, Action action) : base(observer, action) {
		__prevExecutable = startValue;
		__prevEndable = startValue;
		__executableFunc = actionToCheckExecutable;
		__endableFunc = actionToCheckEndable;
	}

	public override void Start (ReactiveConditionParameter parameter) {

	}

	public override void HandleOnUpdate(ReactiveConditionParameter parameter)
	{
		// The flags are cleared on every update, so a change is reported for one frame only.
		__isExecutable = false;
		__isEndable = false;

		if(__executableFunc != null) {
			__temp = __executableFunc();
			if(__prevExecutable != __temp) {
				__prevExecutable = __temp;
				__isExecutable = true;
			}
		}
		if(__endableFunc != null) {
			__temp = __endableFunc();
			if(__prevEndable != __temp) {
				__prevEndable = __temp;
				__isEndable = true;
			}
		}
	}
}

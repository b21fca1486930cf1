/*
 * One-shot delay: Start records the time, and the condition becomes executable and endable
 * together once the time reaches start plus delay. For example, a start of 2.0 with a delay of 1.5
 * fires at 3.5 or later.
 */
using UnityEngine;
using System;

public class TimeCondition : ReactiveConditionBase {

	private float __startedTime;
	private float __delay;

	public TimeCondition(GameObject observer, float delay, Action action) : base(observer, action) {
		__delay = delay;
	}

	public override void Start (ReactiveConditionParameter parameter) {
		__startedTime = parameter.unityEngineTime;
	}

	public override void HandleOnUpdate(ReactiveConditionParameter parameter)
	{
		__isExecutable = __startedTime + __delay <= parameter.unityEngineTime;
		__isEndable = __isExecutable;
	}
}

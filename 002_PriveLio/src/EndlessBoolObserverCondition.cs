/*
 * A boolean-change condition whose end check always returns false, so only its observer going away
 * stops it.
 */
using UnityEngine;
using System;

public class EndlessBoolObserverCondition : BoolObserverCondition {

	public EndlessBoolObserverCondition(GameObject observer, bool startValue, Func<bool> actionToCheck, Action action) : base(observer, startValue, actionToCheck, () => { return false; }, action) {
	}
}

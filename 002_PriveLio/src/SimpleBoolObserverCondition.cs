/*
 * Uses one check for both firing and ending, so the first change runs the action once and then
 * ends the condition.
 */
using UnityEngine;
using System;

public class SimpleBoolObserverCondition : BoolObserverCondition {

	public SimpleBoolObserverCondition(GameObject observer, bool startValue, Func<bool> actionToCheck, Action action) : base(observer, startValue, actionToCheck, actionToCheck, action) {
	}
}

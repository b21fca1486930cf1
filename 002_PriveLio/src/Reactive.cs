/*
 * Per-frame dispatcher that is kept across scene loads. Add starts each condition with the shared
 * time parameter and appends it to the list. Update writes Time.time into that parameter and then
 * walks the list. Each pass drops a condition whose observer is destroyed or inactive. Otherwise
 * it updates the condition, runs its action when executable, and then ends and removes it when
 * endable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Reactive : SingletonMonoBehaviour<Reactive> {

	public List<ReactiveConditionBase> list = new List<ReactiveConditionBase>();

	private ReactiveConditionBase.ReactiveConditionParameter currentParameter = new ReactiveConditionBase.ReactiveConditionParameter();

	public List<ReactiveConditionBase> Add(params ReactiveConditionBase[] conditionArray) {
		if(conditionArray == null || conditionArray.Length < 1) {
			return null;
		}
		List<ReactiveConditionBase> returnList = new List<ReactiveConditionBase>();
		for (int i = 0, max = conditionArray.Length; i < max; i++) {
			// Start sees the time from the last Update, so a TimeCondition counts its delay from
			// that frame.
			conditionArray[i].Start(currentParameter);
			returnList.Add(conditionArray[i]);
		}
		list.AddRange(returnList);
		return returnList;
	}

	protected override void Awake () {
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}
	
	void Update () {
		currentParameter.unityEngineTime = Time.time;
		UpdateAllTasks();
	}

	private int __i;
	private int __listCount;

	private void UpdateAllTasks() {
		__listCount = list.Count;
		// The list is walked backwards so RemoveAt does not shift entries that have not been
		// visited yet.
		__i = __listCount - 1;

		while(__i > -1) {
			if(list[__i].ShouldBeDestroyed()) {
				list.RemoveAt(__i);
			} else {
				list[__i].HandleOnUpdate(currentParameter);
				// check executable.
				if(list[__i].IsExecutable()) {
					list[__i].DoAction();
				}
				// check endable.
				if(list[__i].IsEndable()) {
					list[__i].End();
					list.RemoveAt(__i);
				}
			}
			__i--;
		}
	}

	public void DestroyItemForced(params ReactiveConditionBase[] conditionArray) {
		if(conditionArray == null || conditionArray.Length < 1) {
			return;
		}
		for (int i = list.Count - 1; i > -1; i--) {
			if(!conditionArray.ContainsInArray(list[i])) {
				continue;
			}
			list.RemoveAt(i);
		}
	}
}

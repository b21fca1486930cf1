/*
 * Base overlay for step-based tutorials. Initialize runs once, from Awake or earlier if called
 * directly. It uses reflection on the concrete type's own instance methods to group those tagged
 * RunAt by step, and sets length to the highest step. Ending the tutorial saves the category from
 * the stored open parameter and calls the stored close callback with null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public abstract class TutorialSequence : UGUIOverlay {

	public int currentStep;
	public int length;

	private bool __isInitialized;

	protected Dictionary<int, List<MethodInfo>> runMethodInfoMap = new Dictionary<int, List<MethodInfo>>();
	protected Dictionary<int, List<FieldInfo>> fieldInfoArray = new Dictionary<int, List<FieldInfo>>();

	protected virtual void Awake() {
		Initialize();
	}

	public void Initialize() {
		if(__isInitialized) {
			return;
		}
		__isInitialized = true;
		currentStep = 0;

		// DeclaredOnly leaves out inherited methods, so only methods declared on the concrete
		// class are collected.
		var methodInfoArray = GetType().GetMethods(
			BindingFlags.DeclaredOnly
			| BindingFlags.NonPublic
			| BindingFlags.Public
			| BindingFlags.Instance);
		for (int i = 0, max = methodInfoArray.Length; i < max; i++) {
			var methodInfo = methodInfoArray[i];
			object[] attrArray = methodInfo.GetCustomAttributes(typeof(TutorialAttribute.RunAt), true);
			if(attrArray == null || attrArray.Length == 0) {
				continue;
			}
			Array.ForEach(attrArray, (object attr) => {
				var runAt = (TutorialAttribute.RunAt)attr;
				if(!runMethodInfoMap.ContainsKey(runAt.step)) {
					runMethodInfoMap.Add(runAt.step, new List<MethodInfo>());
				}
				runMethodInfoMap[runAt.step].Add(methodInfo);
				length = Mathf.Max(runAt.step, length);
			});
		}
	}

	public void ProcessSkipTutorial() {
		ProcessEndTutorial();
	}

	public void ProcessEndTutorial() {
		TutorialRoot.Save(_storedOpenParameter["category"].ToString());
		if(_storedCloseCallback != null) {
			_storedCloseCallback(null);
		}
	}
}

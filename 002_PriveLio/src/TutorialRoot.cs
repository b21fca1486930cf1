/*
 * Starts tutorial overlays once per category and records completion in PlayerPrefs. StartTutorial
 * skips a category when the condition argument is false or the category is already saved.
 * Otherwise it opens the overlay named by the category, passing the category, delay and start
 * callback in the parameter map, and keeps the opened overlay in tutorialMap. EndTutorial saves
 * completion through the sequence, closes the overlay and removes its entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class TutorialRoot {

	public enum ActionType {
		NONE
	}

	public static void Step() {
	}

	private static string MakeKey(string category) {
		return "tutorial.category." + category;
	}

	/// <summary>
	/// Save the finished time of the category in PlayerPrefs.
	/// </summary>
	public static void Save(string category) {
		DateTime dt = DateTime.Now;
		// DidRun checks only whether the key exists, not this stored time text.
		string timestamp = string.Format("{0}-{1:00}-{2:00} / {3:00}:{4:00}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute);
		PlayerPrefs.SetString(MakeKey(category), timestamp);
		PlayerPrefs.Save();
	}

	private static bool DidRun(string category) {
		// In debug mode every tutorial counts as not yet run, so it can start again.
		if(GameConfiguration.IsDebugMode) {
			return false;
		}
		return PlayerPrefs.HasKey(MakeKey(category));
	}

	public static bool StartTutorial(string category,
	                                 bool condition = true,
	                                 Func<string, UGUIRoot.Parameter> getParamFunc = null,
	                                 Action<string> callbackOnStartSuccess = null,
	                                 Action<string> callbackOnFinished = null,
	                                 float delay = 0f) {
		if(!condition) {
			return false;
		}

		if(DidRun(category)) {
			return false;
		}

		Action onStart = () => { 
			if(callbackOnStartSuccess != null) {
				callbackOnStartSuccess(category);
			}
		};
		UGUIRoot.Parameter param = getParamFunc == null ? new UGUIRoot.Parameter() : getParamFunc(category); 

		param.paramMap.Add("category", category);
		param.paramMap.Add("delay", delay);
		param.paramMap.Add("onStart", onStart);
		UGUIOverlay.OpenOverlay(category, param, (UGUIRoot.Parameter p) => {
			if(callbackOnFinished != null) {
				callbackOnFinished(category);
			}
		});
		// The overlay is read back from the cache that OpenOverlay filled; a cached object that is
		// not a TutorialSequence is stored as null.
		var overlay = SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache[category];
		tutorialMap.Add(category, overlay as TutorialSequence);

		return true;
	}

	public static bool EndTutorial(string category, UGUIRoot.Parameter parameter = null) {
		if(!tutorialMap.ContainsKey(category)) {
			return false;
		}
		tutorialMap[category].ProcessEndTutorial();
		tutorialMap[category].Close(parameter);
		tutorialMap.Remove(category);
		return true;
	}

	private static Dictionary<string, TutorialSequence> tutorialMap = new Dictionary<string, TutorialSequence>();

	private static bool ActiveSequence(string category, Action onFinished) {
		return false;
	}
}

/*
 * Base class for full-screen scenes that fade in and out. ChangeTo finds a scene by name, first
 * among the children of the scene parent and then as a prefab under Resources "Scene/", caches it
 * and opens it. Opening a different scene locks and closes the current one first. Closing a scene
 * frees memory and completes running tweens.
 */
using UnityEngine;
using System.Collections;


public abstract class UGUIScene : UGUIViewController
{
	public static UGUIScene currentScene = null;

	static public bool ChangeTo(string name, UGUIRoot.Parameter parameter = null, UGUIRoot.UGUIParamDelegate onClose = null)
	{
		UGUIViewController.Prepare();
		
		LogManager.Log(new ContentViewLogCreator(name));
		
		Debugger.Log("ContentView:" + name, "[DEBUG]", true);

		// add cache
		if( SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.ContainsKey(name) == false )
		{
			var contents = SingletonMonoBehaviour<UGUIRoot>.Instance.tfmSceneParent.Find(name);
			if(contents != null)
			{
				var template = contents.GetComponent<UGUIScene>();
				SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.Add(name, template);
			}
		}
		
		// lazy load
		if (SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.ContainsKey(name) == false)
		{
			// Reached only when no cached scene or child of that name exists. The instance is
			// renamed so that its name matches the requested name and cache key instead of
			// carrying Unity's "(Clone)" suffix.
			var original = Resources.Load<UGUIScene>("Scene/" + name);
			var content = GameObject.Instantiate(original, SingletonMonoBehaviour<UGUIRoot>.Instance.tfmSceneParent);
			content.name = name;
			SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.Add(name, content);
		}

		Debugger.Assert(SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.ContainsKey(name), "'" + name + "' scene not found.");		
		UGUIScene scene = SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache[name];
		var result = scene.Open(parameter, onClose);

		return result;
	}
	

	/// <summary>
	/// Opens UI.
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator CoOpen(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null)
	{
		// 씬일때만 실행.
		if (currentScene != null && currentScene != this)
		{
			// Locks the outgoing scene and waits for its close to finish before the base open
			// runs, so the two scenes do not transition at the same time.
			currentScene.LockImpl(string.Empty);
			yield return UGUIDirector<Director>.Instance.StartCoroutine(currentScene.CoClose(null, null));
		}
		else if (currentScene == this)
		{
			// Reopening the shown scene leaves it on screen and keeps its new close callback.
			ClearStack(null);
			OnLeaveView();
		}

		yield return UGUIDirector<Director>.Instance.StartCoroutine( base.CoOpen(parameter, onClose) );
	}
	
	/// <summary>
	/// Close UI.
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator CoClose(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose)
	{
		// After the base close, runs a garbage collection, unloads unused assets and completes
		// every HOTween tween, which includes popup sequences started elsewhere.
		yield return UGUIDirector<Director>.Instance.StartCoroutine( base.CoClose(parameter, onClose) );

		System.GC.Collect();

		Resources.UnloadUnusedAssets();

		Holoville.HOTween.HOTween.Complete();
	}

	/// <summary>
	/// Scenes both enter and leave with a fade.
	/// </summary>
	public override UGUITransitionBase.TransitionType GetTransitionInType()
	{
		return UGUITransitionBase.TransitionType.FADE;
	}

	public override UGUITransitionBase.TransitionType GetTransitionOutType()
	{
		return UGUITransitionBase.TransitionType.FADE;
	}
}

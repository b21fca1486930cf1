/*
 * Holds prefab references for shared UI effects and pointers and hands out instances. The Get
 * methods create one instance on the first call, cache it in a private field and return that same
 * object afterwards. The Create methods make a new instance on every call. Because Unity objects
 * compare equal to null once destroyed, a cached instance destroyed along with its scene is
 * created again on the next Get.
 */
using System.Collections.Generic;
using UnityEngine;

public class UGUIResourceLinker : SingletonMonoBehaviour<UGUIResourceLinker>
{
	// scene prefabs
	private GameObject __objLevelWidgetEffect;
	public GameObject objLevelWidgetEffect;

	public GameObject objLogoResource;
	private GameObject __objLoadedLogoResource;

	public GameObject objSnow;

	// controls
	public List<Material> matLineResourceList;
	public GameObject objUndoEffectSource;
	private GameObject __undoEffect;
	private GameObject __undoEffectTutorial;

	public GameObject objPointerSource;
	private GameObject __tutorialPointer;
	private GameObject __hintPointer;
	private GameObject __playSceneHintPointer;
	public GameObject objDragPointer;

	public Sprite[] sprLineArray;

	public GameObject objStarTrail;

	// LevelPageHandler.cs에서 사용
	public GameObject GetLevelWidgetEffect(Transform tfmParent)
	{
		// Only the parent passed on the first call is used; later calls return the cached object
		// wherever it already sits.
		if (__objLevelWidgetEffect == null)
		{
			__objLevelWidgetEffect = Instantiate(objLevelWidgetEffect, tfmParent);
			__objLevelWidgetEffect.transform.localPosition = Vector3.zero;
			__objLevelWidgetEffect.transform.localScale = Vector3.one;
		}

		return __objLevelWidgetEffect;
	}

	// MainSceneHandler.cs에서 사용
	public GameObject GetLogoResource(Transform tfmParent)
	{
		if (__objLoadedLogoResource == null)
		{
			__objLoadedLogoResource = Instantiate(objLogoResource, tfmParent);
		}

		return __objLoadedLogoResource;
	}

	// PlaySceneHandler.cs에서 사용
	public GameObject GetUndoEffect(Transform tfmParent)
	{
		if (__undoEffect == null)
		{
			// Parented to the grandparent of the given transform and placed last among its
			// siblings, so it draws over them; it is scaled 1.5 here and 2.0 for the tutorial
			// copy.
			__undoEffect = Instantiate(objUndoEffectSource, tfmParent.parent);
			__undoEffect.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
			__undoEffect.transform.SetAsLastSibling();
		}
		
		return __undoEffect;
	}

	// PlaySceneTutorialController.cs에서 사용
	public GameObject GetUndoEffectTutorial(Transform tfmParent)
	{
		if (__undoEffectTutorial == null)
		{
			__undoEffectTutorial = Instantiate(objUndoEffectSource, tfmParent.parent);
			__undoEffectTutorial.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
			__undoEffectTutorial.transform.SetAsLastSibling();
		}
		
		return __undoEffectTutorial;
	}

	// PlaySceneTutorialController.cs에서 사용
	public GameObject GetTutorialPointer(Transform tfmParent)
	{
		if (__tutorialPointer == null)
		{
			// The tutorial, hint and play-scene hint pointers are three separate instances of one
			// source, so each caller positions its own.
			__tutorialPointer = Instantiate(objPointerSource, tfmParent);
		}

		return __tutorialPointer;
	}

	// PlaySceneHintController.cs에서 사용
	public GameObject GetHintPointer(Transform tfmParent)
	{
		if (__hintPointer == null)
		{
			__hintPointer = Instantiate(objPointerSource, tfmParent);
		}

		return __hintPointer;
	}

	// PlaySceneHintController.cs에서 사용
	public GameObject GetPlaySceneHintPointer(Transform tfmParent)
	{
		if (__playSceneHintPointer == null)
		{
			__playSceneHintPointer = Instantiate(objPointerSource, tfmParent);
			__playSceneHintPointer.transform.localPosition = Vector3.zero;
			// The Animator is disabled so this pointer does not animate, and every child Image,
			// inactive ones included, is set to full opacity.
			var spin = __playSceneHintPointer.GetComponent<Animator>();
			spin.enabled = false;
			
			var spriteList = __playSceneHintPointer.transform.GetComponentsInChildren<UnityEngine.UI.Image>(true);

			CBUtility.SafeArrayForEach(spriteList, spr =>
			{
				var color = spr.color;
				color.a = 1.0f;
				spr.color = color;
			});
		}

		return __playSceneHintPointer;
	}

	public GameObject CreateDragPointer(Transform tfmParent)
	{
		// Not cached: each call returns a new object, which the caller owns and must destroy when
		// done.
		return Instantiate(objDragPointer, tfmParent);
	}

	public Transform CreateStarTrailObject(Transform tfmParent)
	{
		return Instantiate(objStarTrail, tfmParent).transform;
	}
}

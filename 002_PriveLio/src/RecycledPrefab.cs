/*
 * Poolable component: Abandon marks it unused and can deactivate its object, and InitializePrefab
 * runs the InitializeOnLoad hook once per instance.
 */
using UnityEngine;
using System;

public class RecycledPrefab : CachedMonoBehaviour {

	[NonSerialized]
	public bool isInitialized = false;

	[NonSerialized]
	public bool use = false;

	/// <summary>
	/// being hidden
	/// </summary>
	public virtual void Abandon(bool disappear = true) {
		if(disappear) {
			ObjCached.SetActive(false);
		}
		use = false;
	}

	public void InitializePrefab() {
		if(isInitialized) {
			return;
		}
		isInitialized = true;
		InitializeOnLoad();
	}

	protected virtual void InitializeOnLoad() {
	}

}

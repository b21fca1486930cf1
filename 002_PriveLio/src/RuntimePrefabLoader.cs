/*
 * On the first enable, instantiates the source prefab as a child of this object and applies the
 * set local position, Euler rotation and scale; later enables do nothing.
 */
using UnityEngine;

public class RuntimePrefabLoader : CachedMonoBehaviour {

	public GameObject objTarget;
	public GameObject objSource;

	public Vector3 pos = Vector3.zero;
	public Vector3 rot = Vector3.zero;
	public Vector3 scale = Vector3.one;

	private bool __isInitialized;

	void OnEnable () {
		if(__isInitialized) {
			return;
		}
		Initialize();
	}

	private void Initialize() {
		__isInitialized = true;
		objTarget = Instantiate(objSource, TfmCached);
		Transform trf = objTarget.transform;
		trf.localPosition = pos;
		trf.localRotation = Quaternion.Euler(rot);
		trf.localScale = scale;
	}
}

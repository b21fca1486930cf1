/*
 * Gives derived components cached lookups of their GameObject, Transform and RectTransform, each
 * kept after its first fetch; ActiveObject calls SetActive only when the requested state differs.
 */
using UnityEngine;

// Caches its GameObject and transforms on first use.
public class CachedMonoBehaviour : MonoBehaviour
{
	GameObject __objCached;
	Transform __tfmCached;
	RectTransform __rtfmCached;

	public GameObject ObjCached
	{
		get { return __objCached ?? (__objCached = gameObject); }
	}

	public Transform TfmCached
	{
		get { return __tfmCached ?? (__tfmCached = transform); }
	}

	public RectTransform RtfmCached
	{
		get { return __rtfmCached ?? (__rtfmCached = GetComponent<RectTransform>()); }
	}

	public bool ActiveObject
	{
		get { return ObjCached.activeSelf; }
		set
		{
			if (ObjCached.activeSelf != value)
				ObjCached.SetActive(value);
		}
	}
}

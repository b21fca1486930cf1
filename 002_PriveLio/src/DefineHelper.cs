/*
 * Tells editor runs apart from Android and iOS device runs; both device checks are false whenever
 * Application.isEditor is true.
 */
using UnityEngine;

public static class DefineHelper
{
	public static bool IsEditor
	{
		get { return Application.isEditor; }
	}

	public static bool IsAndroidDevice
	{
		get { return !Application.isEditor && Application.platform == RuntimePlatform.Android; }
	}

	public static bool IsIOSDevice
	{
		get { return !Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer; }
	}
}

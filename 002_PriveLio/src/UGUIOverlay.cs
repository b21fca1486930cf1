/*
 * Full-screen overlays are loaded by name from Resources under Overlay/, placed under the root's
 * overlay transform and cached by name until closed. OpenOverlay reuses a cached instance or loads
 * a new one, then opens it. Closing removes the cache entry, destroys the object and unloads
 * unused assets, so the next open loads a fresh instance.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UGUIOverlay : UGUIViewController {

	public static UGUIOverlay currentOverlay;

	public static bool OpenOverlay(string name, UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null) {
		Prepare();

		if(!SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache.ContainsKey(name)) {
			var loadedOveraly = UnityEngine.Object.Instantiate(Resources.Load<UGUIOverlay>("Overlay/" + name),  SingletonMonoBehaviour<UGUIRoot>.Instance.tfmOverlayParent);
			loadedOveraly.name = name;
			SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache.Add(name, loadedOveraly);
		}

		Debugger.Assert(SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache.ContainsKey(name), string.Format("'{0}' popup not found.", name));
		var result = SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache[name];

		return result.Open(parameter, onClose);
	}

	public static void CloseCurrentOverlay(UGUIRoot.Parameter parameter = null) {
		if(currentOverlay != null) {
			currentOverlay.Close(parameter);
			currentOverlay = null;
		}
	}

	protected override void ProcessClose (UGUIRoot.Parameter parameter) {
		base.ProcessClose(parameter);

		// The cache key is the object name, which OpenOverlay set to the requested name.
		SingletonMonoBehaviour<UGUIRoot>.Instance.overlayCache.Remove(ObjCached.name);
		UnityEngine.Object.Destroy(ObjCached);
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}
}

/*
 * One page of the outer package scroll, holding an inner scroll of package widgets whose item
 * count follows the scene's current package page.
 */
using UnityEngine;

public class PackagePageHandler : ScrollItem {

	[System.NonSerialized]
	public int packagePage;

	public SnapScrollRect scrollRect;

	public PackageSceneHandler sceneHandler;

	public float width;
	public void SetWidth(float width) {
		this.width = width;
		this.RtfmCached.sizeDelta = CBUtility.SetX (this.RtfmCached.sizeDelta, width);
	}

	public override float GetVirtualLength(int index) {
		return width;
	}

	/// <summary>
	/// Both branches reset the inner item count from GetCurrentPackagePage; only the first call
	/// starts the scroll with Set.
	/// </summary>
	public override void UpdateItemImpl(int index) {
		this.packagePage = index;

		if (scrollRect.infiniteScroll.started == false) {
			scrollRect.infiniteScroll.limited.max = sceneHandler.GetCurrentPackagePage ().Length;
			scrollRect.infiniteScroll.Set ();
			scrollRect.infiniteScroll.started = true;
		}
		else {
			scrollRect.infiniteScroll.limited.max = sceneHandler.GetCurrentPackagePage ().Length;
			scrollRect.infiniteScroll.Refresh ();
		}
			
	}
}

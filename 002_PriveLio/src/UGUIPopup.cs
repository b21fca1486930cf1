/*
 * Base popup view, loaded by name from Resources under Popup/ and cached in the root's popup
 * cache. ShowPopup logs a content view, then loads or reuses the popup and opens it. Opening and
 * closing can each be wrapped with an interstitial ad, during which input is locked and an
 * indicator is shown. When the canvas becomes active, a show animation runs if a
 * UGUIPopupAnimation is present. Closing plays the hide animation before the base close and then
 * clears currentPopup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PriveLio;
using PriveLio.Promotion;
using PriveLio.Store;
using Firebase.Analytics;

public abstract class UGUIPopup : UGUIViewController {

	// set the last shown popup 
	public static UGUIPopup currentPopup;

	public abstract void OnShowAnim();
	public abstract void OnHideAnim();

	private UGUIPopupAnimation __popupAnim;
	/// <summary>
	/// Looked up lazily and cached; when the component is missing, it is looked up again on every
	/// access.
	/// </summary>
	public UGUIPopupAnimation PopupAnimation {
		get { 
			if(__popupAnim != null) {
				return __popupAnim;
			}
			__popupAnim = ObjCached.GetComponent<UGUIPopupAnimation>();
			return __popupAnim;
		}
	}

	/// <summary>
	/// Determines whether current popup exsit or not.
	/// </summary>
	/// <returns><c>true</c> if this instance is open; otherwise, <c>false</c>.</returns>
	public static bool IsOpen() {
		return currentPopup != null;
	}

	public static bool ShowPopup(string name, UGUIRoot.Parameter parameter = null, UGUIRoot.UGUIParamDelegate onClose = null) {
		Prepare();

		LogManager.Log( new ContentViewLogCreator(name) ); 
		Debugger.Log("ContentView:" + name, "[DEBUG]", true);
		if(!SingletonMonoBehaviour<UGUIRoot>.Instance.popupCache.ContainsKey(name)) {
			var loadedPopup = UnityEngine.Object.Instantiate(Resources.Load<UGUIPopup>("Popup/" + name),  SingletonMonoBehaviour<UGUIRoot>.Instance.tfmPopupParent);
			loadedPopup.name = name;
			SingletonMonoBehaviour<UGUIRoot>.Instance.popupCache.Add(name, loadedPopup);
		}
		
		Debugger.Assert(SingletonMonoBehaviour<UGUIRoot>.Instance.popupCache.ContainsKey(name), string.Format("'{0}' popup not found.", name));
		var result = SingletonMonoBehaviour<UGUIRoot>.Instance.popupCache[name];

		result.Open(parameter, onClose);

		return true;
	}

	void ShowInterstitialWithSceneLock(string popupName, bool isIn, System.Action<bool> interstitialClose){

		// Does nothing when there is no ad config or no zone matches this popup and direction.
		if(AdManager.Config == null || AdManager.Config.GetZoneByCondition(popupName, isIn) == null)
			return;

		InterstitialZone zone = AdManager.Config.GetZoneByCondition(popupName, isIn);

		LockImpl(string.Empty);
		SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage(string.Empty);

		// This is appended to the caller's callback, so the caller's code runs first, and then the
		// lock and indicator are released when the ad closes.
		interstitialClose += (bool success) =>
		{
			UnlockImpl();
			SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
		};

		AdManager.ShowInterstitial(popupName, isIn, interstitialClose);
	}

	bool IsShownAd(string name, bool isEnter){

		bool isShownAd = false;

		// Ads are considered only when UncleBill.IsRich is false and AdManager allows an
		// interstitial for this name and direction.
		if(!UncleBill.IsRich && AdManager.IsPossibleToShowInterstitial(name, isEnter)) {


			isShownAd = true;
		}

		return isShownAd;
	}

	protected override void ProcessOpen (UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null) {
		
		var popupName = ObjCached.name;

		System.Action openingAction = () => {
			base.ProcessOpen(parameter, onClose);
		};

		// With an entry ad, the popup opens only after the ad's callback, whether or not the ad
		// succeeded.
		if(IsShownAd(popupName, true)) {
			
			ShowInterstitialWithSceneLock(popupName, true, (bool success) => {
				openingAction.Invoke();
			});
		}
		else {
			openingAction.Invoke();
		}
	}


	protected override void HandleOnCanvasActivated () {
		base.HandleOnCanvasActivated();

		if(this.PopupAnimation !=  null) // need to animation component
		{
			UGUIDirector<Director>.Instance.StartCoroutine(CoShowPopupAnimation());
		}
	}

	protected override void ProcessClose(UGUIRoot.Parameter parameter) {
		var popupName = ObjCached.name;

		base.ProcessClose(parameter);


		// The exit ad is requested after the base close has been started; its callback adds
		// nothing beyond the lock release.
		if(IsShownAd(popupName, false)) {
			ShowInterstitialWithSceneLock(popupName, false, (bool success) => {
			});
		}
	}

	/// <summary>
	/// NOTE: This must be called before updated animator's parameter.
	/// </summary>
	private IEnumerator CoShowPopupAnimation() {
		if(this.PopupAnimation != null) {
			// The animation coroutine starts before OnPreShowAnim, so the hook runs after the
			// animation's first step; OnShowAnim then waits for the animation to finish.
			var cor = UGUIDirector<Director>.Instance.StartCoroutine(this.PopupAnimation.CoShowAnimation());
			OnPreShowAnim();
			yield return cor;			
		}

		OnShowAnim();
	}

	public static void CloseCurrentPopup(UGUIRoot.Parameter parameter = null) {
		if(currentPopup != null) {
			currentPopup.Close(parameter);
		}
	}

	protected override IEnumerator CoClose(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose) {

		// Locks input before the hide animation so the popup cannot be used while it closes.
		LockImpl(string.Empty);

		if(this.PopupAnimation != null) {


			yield return UGUIDirector<Director>.Instance.StartCoroutine(this.PopupAnimation.CoHideAnimation());
		}

		OnHideAnim();

		yield return UGUIDirector<Director>.Instance.StartCoroutine(base.CoClose(parameter, onClose));
		
		// Clears currentPopup only if no other popup has replaced it in the meantime.
		if(currentPopup == this) {
			currentPopup = null;
		}
	}

	public override UGUITransitionBase.TransitionType GetTransitionInType() {
		return UGUITransitionBase.TransitionType.OPACITY_BACKGROUND;
	}

	public override UGUITransitionBase.TransitionType GetTransitionOutType() {
		return UGUITransitionBase.TransitionType.OPACITY_BACKGROUND;
	}

	public virtual void OnPreShowAnim() {
		
	}
}

/*
 * Keeps a static registry of the scene, popup and overlay root objects found under named roots in
 * the loaded Unity scene, and switches which of them is active and accepts input. ChangeTo builds
 * the caches through Init on its first call after a Unity scene load, then runs a coroutine that
 * plays a Transition out on the old scene and in on the new one, while ChangeUnityScene first
 * loads Unity scenes additively through an optional loading scene. Popups sit on a stack, and each
 * stack entry can hold a queue of popups that take its place when it closes. A child named
 * "curtain" with a BoxCollider blocks input on every layer below the top one, and Lock and Unlock
 * toggle the same curtains. Before a popup opens or closes, and before a scene changes, AdManager
 * is consulted so that an interstitial can run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using PriveLio;
using PriveLio.Context;
using PriveLio.Promotion;
using PriveLio.Store;

/// @ingroup UI_Scene
public static class Scene {
	
	//---- Private Values ----
	
	private static GameObject currentScene;
	/// <summary>
	/// Mirrors the popup of the top _popupStack entry, or null when the stack is empty; ShowPopup,
	/// ClosePopup and ClearPopupStack keep the two in step.
	/// </summary>
	private static GameObject currentPopup;
	
	/// <summary>
	/// Created on the first SetBlur call that needs it when fast blur isn't supported, then reused
	/// and only toggled active.
	/// </summary>
	static GameObject blurReplacement;
	
	/// <summary>
	/// Makes OnDidEnterScene log and store the boot time once per run.
	/// </summary>
	static bool hasEnteredFirstScene=false;
	
	/// <summary>
	/// Each cache is keyed by the GameObject name of a direct child of its root; InitCache clears
	/// and refills a cache, and RegistPopup can add more popups afterwards.
	/// </summary>
	private static Dictionary<string, GameObject> _sceneCache = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> _popupCache = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> _overlayCache = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Each entry is one visible popup layer, and queued popups wait inside an entry's queue until
	/// that entry closes.
	/// </summary>
	private static Stack<PopupItem> _popupStack = new Stack<PopupItem>();
	
	/// <summary>
	/// Holds names of scenes that were left, for Back; 10 is the capacity passed to the queue.
	/// </summary>
	private static CircularQuene<string> _sceneHistory=new CircularQuene<string>(10);
	
	// properties
	const string kGameSceneName 	= "GameScene";
	/// <summary>
	/// InitCache matches these with string.Contains, so any object whose name includes one of them
	/// counts as that root.
	/// </summary>
	const string kPopupWndName 		= "PopupWnd";
	const string kUIOverlayName 		= "UIOverlay";
	
	/// <summary>
	/// Minimum seconds between two handled Escape releases, measured with passTime in
	/// OnAndroidEscape.
	/// </summary>
	private const float ESCAPE_TIME_INTERVAL = 1.0f;
	
	/// <summary>
	/// Depth given to the first popup camera; Init raises it above every scene and overlay camera
	/// depth.
	/// </summary>
	private static float popupBaseDepth = 0;
	/// <summary>
	/// Total transition length: each half of a scene change gets half of it, and a Unity scene load
	/// uses twice this value as its minimum loading time.
	/// </summary>
	private static float sceneChangeTime = 1f;
	/// <summary>
	/// Grows by Time.deltaTime on each input update and goes back to 0 when an Escape is handled.
	/// </summary>
	private static float passTime = 0;
	private static bool enableAndroidEscapeEvent = false;
	
	/// <summary>
	/// Ranges from 0 to 1; it is reset by ChangeUnitySceneCoroutine and advanced only by a
	/// LoadAdditiveScene call with a minimum time above zero.
	/// </summary>
	public static float LoadingProgress { get; private set; }
	
	public static bool EnableAndroidEscapeEvent {
		get { 
			return enableAndroidEscapeEvent; 
		}
		set {
			// Removing before adding keeps the handler subscribed once, even if true is assigned
			// twice.
			if(value) {
				tk2dUIManager.Instance.OnInputUpdate -= OnAndroidEscape;
				tk2dUIManager.Instance.OnInputUpdate += OnAndroidEscape;
			}else{
				tk2dUIManager.Instance.OnInputUpdate -= OnAndroidEscape;
			}
			enableAndroidEscapeEvent = value;
		}
	}
	
	/// <summary>
	/// Camera of the child named "cam" under the current scene; asserts and returns null while no
	/// scene is active.
	/// </summary>
	public static Camera SceneCamera {
		get {
			Debugger.Assert(currentScene != null);
			if(currentScene == null) {
				return null;
			}
			return GetCamera(currentScene);
		}
	}

	public static Camera PopupCamera {
		get {
			Debugger.Assert(currentPopup != null);
			if(currentPopup == null) {
				return null;
			}
			return GetCamera(currentPopup);
		}
	}
	
	/// <summary>
	/// Picks, among active overlays, the camera with the greatest depth; because maxDepth starts at
	/// 0, only depths above 0 can win, and null comes back otherwise. Example: active overlays at
	/// depths 2 and 5 return the depth 5 camera.
	/// </summary>
	public static Camera TopOverlayCamera {
		get {
			Camera topCam = null;
			
			float maxDepth = 0;
			
			foreach (GameObject overlay in _overlayCache.Values) {
				
				if(!overlay.activeSelf)
					continue;
				
				Camera cam = GetCamera(overlay);
				
				if(cam.depth > maxDepth) {
					
					maxDepth = cam.depth;
					topCam = cam;
					
				}
				
			}
			return topCam;
		}
	}
	
	/// <summary>
	/// Starts as a FadeTransition object of its own, separate from the "Fade" entry in
	/// _transitionDic, until TransitionName replaces it.
	/// </summary>
	static Transition _transition = new FadeTransition();
	static public string TransitionName {
		get { return _transition.Name; }
		set {
			// Only a differing name swaps the transition; an unknown name trips the assert and
			// then makes the dictionary indexer throw.
			if(_transition.Name != value) {
				Debugger.Assert(_transitionDic.ContainsKey(value));
				_transition = _transitionDic[value];
				Debug.Log("New transition name - "+_transition.Name);
			}
		}
	}

	public static float SceneChangeTime
	{
		get { return sceneChangeTime; }
		// Negative values are stored as 0, so the halves used by ChangeSceneCoroutine are never
		// negative.
		set { sceneChangeTime = Mathf.Max(0, value); }
	}
	
	public static bool IsLocked {
		get; private set;
	}
	
	/// <summary>
	/// True for the whole run of CoClosePopupInternal; ClosePopup refuses to start a second close
	/// while it is set.
	/// </summary>
	public static bool IsPopupClosing {
		get; private set;
	}
	
	public static bool IsPopupShowing {
		get {
			return (PopupShowAnimationCount > 0);
		}
	}
	
	/// <summary>
	/// A counter rather than a flag because several show coroutines can run at once;
	/// CoShowPopupInternal increments it at its start and decrements it after the show animation.
	/// </summary>
	private static int PopupShowAnimationCount {
		get; set;
	}
	
	/// <summary>
	/// When false, OnDidLeaveScene records no history when a scene is left for the same scene.
	/// </summary>
	public static bool allowOverLap=true;
	
	// 씬 전환 완료 콜백
	public static System.Action onSceneEntered = null;
	// 씬 전환 시작 콜백
	public static System.Action onSceneLeaved = null;
	
	// popupWnd가 열리면 호출된다
	public static System.Action onPopupOpened = null;
	// popupWnd가 닫히면 호출된다
	public static System.Action onPopupClosed = null;
	
	#region Change Scene(Transtion Effect)
	/// @addtogroup UI_Scene
	/// @{
	/// @section SceneSection1 Change Unity Scene

	/// @brief Unity Scene을 전환한다.
	///
	///
	/// 주의:
	/// sceneName param은 Unity Scene prefab에 있는 Camera와 연결된 scenePrefab의 scene_Name과 일치해야 한다.
	///
	/// @param	uSceneName    	전환할 유니티 씬 이름
	/// @param	sceneName    	전환할 유니티 씬에서 호출해야할 sceneRoot의 scene_Name prefab의 name
	/// @param	param    		전환될 sceneRoot에 넘길 파라미터
	/// @param	loadingScene    굳이 로딩 프리팹 대신 다른걸 쓸 경우

	public static void ChangeUnityScene(string uSceneName, string sceneName, object param=null, string loadingScene = "Loading") {
		
		// Queues are cleared before the stack because they live inside the stack entries; both are
		// dropped so that no popup from the old Unity scene survives the load.
		ClearQueuePopup();
		ClearPopupStack();

		TaskManager.StartCoroutine(ChangeUnitySceneCoroutine(uSceneName, sceneName, param, loadingScene));

	}
	
#region 팝업 전환 방지
	/// 원천 차단시켜 팝업전환이 이뤄지지 않도록한다.
	
	private static void ClearQueuePopup() {
		
		// Each nonempty queue is reported through an assert listing its popup names and then
		// emptied; the stack entries themselves are left for ClearPopupStack.
		foreach(PopupItem item in _popupStack) {
			
			if(item.queue.Count > 0) {
				
				string str = "Deleted Queue Popup!";
				
				foreach(PopupItem p in item.queue) {
					str += " " + p.popup.name;
				}
				
				Debugger.Assert(false, str);
				
				item.queue.Clear();
			}
		}
	}
	
	/// <summary>
	/// Reports any popups still open and forgets them, and clears currentPopup so later curtain
	/// logic targets the scene.
	/// </summary>
	private static void ClearPopupStack() {
		
		if(_popupStack.Count > 0) {
			string str = "UnClosed Popup!";
			foreach(PopupItem item in _popupStack) {
				str += " " + item.popup.name;
			}
			Debugger.Assert(false, str);
			_popupStack.Clear();
			currentPopup = null;
		}
	}
	
#endregion
	
	/// @brief 현재 Scene을 전환한다.
	///
	///
	/// 주의:
	/// 이 메소드는 scene이 같은 unity scene의 code에서 호출된다.
	/// (예. ChangeUnityScene을 통해 LobbyScene에 Unity Scene변경되면, ChangeTo를 LobbyScene의 넘겨진 param을 받은 code가 다시 호출한다.)
	///
	/// @param	sceneName    	전환할 유니티 씬에서 호출해야할 sceneRoot의 scene_Name prefab의 name
	/// @param	param    		전환될 sceneRoot에 넘길 파라미터
	/// 

	public static void ChangeTo(string sceneName, object param=null) {

		// A null currentScene means the caches belong to no loaded Unity scene yet, either at
		// startup or after LoadAdditiveScene clears it, so they are rebuilt from the current
		// objects.
		if (currentScene == null) {

			Init();

		}
		
		Debugger.Assert(_sceneCache.ContainsKey(sceneName), "'"+sceneName+"' scene not found.");
		
		// Cleared so that OnDidLeaveScene records the scene being left; Back sets it to true to
		// skip that.
		moveBackward = false;

		TaskManager.StartCoroutine(ChangeSceneCoroutine(sceneName, param));
		
		FlurryLogSender.Log(sceneName, null);
		
	}
	
	/// <summary>
	/// Adds a popup that lives outside the PopupWnd root. A duplicate name is logged and returns
	/// false, and a registered popup stays inactive until shown. Init clears _popupCache, so popups
	/// registered before the Init run in ChangeTo are lost.
	/// </summary>
	public static bool RegistPopup(GameObject popupRoot) {
		
		if(_popupCache.ContainsKey(popupRoot.name)) {
			
			Debug.LogError("'"+popupRoot.name+"' is already registered.");
			return false;

		}

		_popupCache[popupRoot.name] = popupRoot;
		popupRoot.SetActive(false);
		
		return true;
		
	}
	
	/// @brief 등록된 Popup 리스트에서 이름이 일치하는 Popup을 화면에 표시한다.
	///
	/// @param	popupName    타깃 popup의 이름
	/// @return	bool - success
	/// 
	
	public static bool ShowPopup(string popupName, object param=null, Action<object> onClose = null) {

		// An unknown name trips the assert and then makes the dictionary indexer throw.
		Debugger.Assert(_popupCache.ContainsKey(popupName), "'"+popupName+"' popup not found.");

		GameObject popup = _popupCache[popupName];
		
		// A popup already on the stack only trips an assert, and the code still pushes it again.
		foreach(PopupItem item in _popupStack) {
			Debugger.Assert(!item.popup.Equals(popup), "'"+popup.name+"' popup aleady shown.");
		}

		// Set before the show coroutine starts, so CoShowPopupInternal can tell whether a newer
		// popup has been shown on top of this one.
		currentPopup = popup;

		// Read before the push so that it names the popup underneath, whose camera depth and
		// curtain the new popup builds on.
		GameObject prevPopup = _popupStack.Count>0 ? _popupStack.Peek().popup : null;

		PopupItem item2 = new PopupItem(popup, param, onClose);
		_popupStack.Push(item2);

		ShowPopupInternal(item2, prevPopup);
		
		if (onPopupOpened != null) {
			onPopupOpened ();
		}
		
		// Always returns true; failures show up as asserts or exceptions.
		return true;
		
	}
	
	///
	/// Queue Popup to the previous popup.
	///
	public static void QueuePopup(string popupName) {
		
		QueuePopup(popupName, null, null);
		
	}
	
	public static void QueuePopup(string popupName, object param) {
		
		QueuePopup(popupName, param, null);
		
	}
	
	/// <summary>
	/// With a popup open, the new item is appended to the top entry's queue and appears only when
	/// that entry closes; with no popup open, it is shown at once. Example: with A open, queueing B
	/// then C shows B when A closes and C when B closes.
	/// </summary>
	public static void QueuePopup(string popupName, object param, Action<object> onClose) {
		
		Debugger.Assert(_popupCache.ContainsKey(popupName), "'"+popupName+"' popup not found.");
		
		GameObject popup = _popupCache[popupName];
		
		foreach(PopupItem item in _popupStack) {
			Debugger.Assert(!item.popup.Equals(popup), "'"+popup.name+"' popup aleady shown.");
		}
		
		if(_popupStack.Count > 0) {
			
			PopupItem curItem = _popupStack.Peek();
			PopupItem item = new PopupItem(popup, param, onClose);
			curItem.Append(item);
			
		}else{
			
			ShowPopup(popupName, param, onClose);
		}
		
	}

	private static void ShowPopupInternal(PopupItem item, GameObject prevPopup) {
		
		// Marked as shown first, so ClosePopup's completion step won't show this item a second
		// time.
		item.hasShown = true;
		
		GameObject popup = item.popup;

		object param = item.param;
		
		Debug.Log(">>>>>>>>>>>>>>> [ "+popup.name+" ]");

		bool hasCourse = false;
		
		// 팝업 등장 순간
		if (UncleBill.IsRich == false && AdManager.IsPossibleToShowInterstitial(popup.name, true)) {
			hasCourse = true;
		}
		
		// When an interstitial is due for entering this popup, the popup appears from the ad's
		// close callback and its show animation is skipped.
		if (hasCourse) { // 광고 보여질 수 있는 상태
			ShowInterstitialWithSceneLock (popup, true, (bool success) => {
				TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup, true));
			});
		}
		
		else {
			TaskManager.StartCoroutine(CoShowPopupInternal(popup, param, prevPopup));
		}
		
	}
	
	/// <summary>
	/// Stacks the new popup's camera one depth above the popup below it, or at popupBaseDepth for
	/// the first popup. It then curtains whatever is underneath, activates the popup, sends its
	/// enter messages and plays the show animation. Example: a popup below at depth 5 puts the new
	/// camera at depth 6.
	/// </summary>
	private static IEnumerator CoShowPopupInternal(GameObject popup, object param, GameObject prevPopup, bool skipAnim = false) {
		
		PopupShowAnimationCount ++;

		
		Debugger.Assert(popup != null, "popup is null");
		
		Camera popupCamera = GetCamera(popup);
		
		Debugger.Assert(popupCamera != null, "popupCamera is null");
		
		if(prevPopup!=null) {
			
			popupCamera.depth = GetCamera(prevPopup).depth + 1;
			
			SetCurtain(prevPopup, true);
			
		}else{
			
			popupCamera.depth = popupBaseDepth;
			
			// The first popup covers the scene and every active overlay; later popups curtain only
			// the popup directly below.
			SetCurtain(currentScene, true);
			
			foreach (GameObject overlay in _overlayCache.Values) {
				
				if(!overlay.activeSelf)
					continue;
				
				SetCurtain(overlay, true);
			}
			
		}
		
		popup.SetActive(true);
		
		Debugger.AssertInspector( GetHandler(popup) );
		// Sent without DontRequireReceiver, so Unity reports an error when no component handles
		// it.
		popup.SendMessage("DoDataExchange");
		
		// Receivers get the popup itself when no param was given, so the argument is never null.
		popup.SendMessage("OnEnterPopup", param==null ? popup : param);
		
		IAnimationHandler ah = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;

		if(!skipAnim && ah!=null) {
			yield return TaskManager.StartCoroutine(ah.CoShowAnimation());
		}
		
		// The curtain is lifted only while this popup is still on top; if another popup opened
		// during the animation, this one stays blocked.
		if(currentPopup==popup) {
			SetCurtain(popup, false);
		}
		
		PopupShowAnimationCount --;

		// OnDidEnterPopup is sent after the counter drops, so a handler can call ClosePopup from
		// it without being refused.
		popup.SendMessage("OnDidEnterPopup", SendMessageOptions.DontRequireReceiver);
		
		FlurryLogSender.Log(popup.name, null);

	}
	
	///
	/// @brief Popup을 닫는다.
	///
	/// param 타깃 popup의 이름
	/// return bool - success
	///
	public static bool ClosePopup(string popupName, object param=null) {

		// Returns false without changing anything while a close or show animation is running or
		// when no popup is open.
		Debugger.Assert(_popupCache.ContainsKey(popupName), "'"+popupName+"' is not exist.");

		if(IsPopupClosing) {
			Debug.LogWarning("Scene.ClosePopup : Another popup is closing.");
			return false;
		}

		if(PopupShowAnimationCount>0) {
			Debug.LogWarning("Scene.ClosePopup : Another popup is showing.");
			return false;
		}

		if(currentPopup==null) {
			return false;
		}

		Debugger.Assert(currentPopup.name==popupName, "'"+popupName+"' is not current popup. Current is " + currentPopup.name);
		Debugger.Assert(currentPopup==_popupStack.Peek().popup, "Popup stack piled wrong.");
		
		// 이전 객체 꺼내기
		PopupItem item = _popupStack.Pop();
		
		// The popup below the closed one, captured after the pop; a queued successor uses it for
		// its depth.
		GameObject prevPopup = _popupStack.Count>0 ? _popupStack.Peek().popup : null;
		// Snapshot of the closing entry's popup, param and callback, taken before Next overwrites
		// those fields; the copy gets its own empty queue.
		PopupItem prevItem = new PopupItem(item);
		
		// A queued successor reuses the same stack entry: Next loads the first queued popup into
		// it with hasShown false, and the entry goes back on the stack.
		if(item.HasNext) {
			
			item.Next();
			_popupStack.Push(item);
			
		}

		currentPopup = _popupStack.Count>0 ? _popupStack.Peek().popup : null;

		// Runs once the hide finishes: the closed popup's onClose receives ClosePopup's param,
		// then a top entry that hasn't been shown yet, which is the queued successor, is
		// displayed.
		ClosePopupInternal(prevItem.popup, () => {
			// Popup 닫힌뒤 핸들러 불러줘도 괜찮다.
			if(prevItem.callback != null)
				prevItem.callback(param);
			
			if(_popupStack.Count>0) {
				
				PopupItem nextItem = _popupStack.Peek();
				if(!nextItem.hasShown) {
					ShowPopupInternal(nextItem, prevPopup);
				}
				
			}

		});

		// Fires right away, before the hide animation or any interstitial has finished.
		if (onPopupClosed != null) {
			onPopupClosed ();
		}
		
		return true;
		
	}
	
	/// <summary>
	/// Calls AdManager.ShowInterstitial only when AdManager.Config exists and has a zone for this
	/// popup name and direction; interstitialClose goes to that call as its close callback.
	/// </summary>
	static void ShowInterstitialWithSceneLock(GameObject popup, bool isIn, Action<bool> interstitialClose) {

		if(AdManager.Config == null) {
			return;
		}

		InterstitialZone config = AdManager.Config.GetZoneByCondition(popup.name, isIn);
		if (config == null) {
			return;
		}

		AdManager.ShowInterstitial(popup.name, false, interstitialClose);
		
	}
	
	/// <summary>
	/// Mirrors ShowPopupInternal: when an interstitial is due on leaving this popup, the close runs
	/// from the ad's callback with the hide animation skipped.
	/// </summary>
	private static void ClosePopupInternal(GameObject popup, Action callback) {

		Debugger.Assert(!IsPopupClosing, "Scene.ClosePopup : Another popup is closing.");
		Debug.Log("<<<<<<<<<<<<<<< [ "+popup.name+" ]");

		bool hasCourse = false;
		// 팝업 퇴장 순간
		if (UncleBill.IsRich == false && AdManager.IsPossibleToShowInterstitial(popup.name, false)) {
			hasCourse = true;
		}
		
		if (hasCourse) { // 광고 보여질 수 있는 상태
			ShowInterstitialWithSceneLock (popup, false, (bool success) => {
				TaskManager.StartCoroutine(CoClosePopupInternal(popup, true, callback));
			});
		}
		
		else {
			TaskManager.StartCoroutine(CoClosePopupInternal(popup, false, callback));
		}
	}
	
	/// <summary>
	/// The order matters: the popup is curtained first so it takes no input while hiding. It then
	/// gets OnWillLeavePopup, plays its animation, gets OnLeavePopup and is deactivated, and only
	/// then is input restored below it.
	/// </summary>
	private static IEnumerator CoClosePopupInternal(GameObject popup, bool skipAnim, Action callback) {

		IsPopupClosing = true;
		
		//curtain 집어넣기
		SetCurtain(popup, true);

		popup.SendMessage("OnWillLeavePopup", SendMessageOptions.DontRequireReceiver);

		IAnimationHandler ah = popup.GetComponent(typeof(IAnimationHandler)) as IAnimationHandler;

		if(!skipAnim && ah!=null) {
			yield return TaskManager.StartCoroutine(ah.CoHideAnimation());
		}

		popup.SendMessage("OnLeavePopup", SendMessageOptions.DontRequireReceiver);

		popup.SetActive(false);

		// The stack already holds the next state here, so the new top popup is uncurtained, or the
		// scene and active overlays when no popup remains.
		if(_popupStack.Count>0) {

			SetCurtain(_popupStack.Peek().popup, false);

		}else{

			SetCurtain(currentScene, false);

			foreach (GameObject overlay in _overlayCache.Values) {
				
				if(!overlay.activeSelf)
					continue;
				
				SetCurtain(overlay, false);

			}
		}

		// Cleared before the callback so the callback can open or close another popup.
		IsPopupClosing = false;
		

		// Popup 닫힌뒤 핸들러 불러줘도 괜찮다.
		if (callback != null) {
			callback();
		}
		
	}
	
	/// <summary>
	/// Activates the overlay and sends its data and enter messages. Like popups, it gets itself as
	/// the argument when param is null. It finishes with its curtain lifted.
	/// </summary>
	public static void ShowOverlay(string overlayName, object param=null) {
		
		Debugger.Assert(_overlayCache.ContainsKey(overlayName), "'"+overlayName+"' overlay not found.");
		
		GameObject uioverlay = _overlayCache[overlayName];

		uioverlay.SetActive(true);

		Debugger.AssertInspector( GetHandler(uioverlay) );
		uioverlay.SendMessage("DoDataExchange");
		
		uioverlay.SendMessage("OnEnterUIOveray", param==null ? uioverlay : param);
		
		SetCurtain(uioverlay, false);
		
	}
	
	/// <summary>
	/// Leaves the curtain on while the overlay is inactive; the next ShowOverlay lifts it.
	/// </summary>
	public static void CloseOverlay(string overlayName) {

		Debugger.Assert(_overlayCache.ContainsKey(overlayName), "'"+overlayName+"' overlay not found.");
		
		GameObject uioverlay = _overlayCache[overlayName];
		
		uioverlay.SendMessage("OnLeaveUIOveray");

		uioverlay.SetActive(false);
		
		SetCurtain(uioverlay, true);
		
	}

	/// <summary>
	/// Read by OnDidLeaveScene; ChangeTo clears it and Back sets it.
	/// </summary>
	public static bool moveBackward=false;
	///
	/// @fn bool Back(param)
	/// 
	/// @brief history를 이용하여 이전에 있던 씬으로 돌아갈 수 있다
	/// 
	/// 
	public static bool Back(object param=null)
	{
		
		// Returns false when there is no history. Otherwise it pops the latest name and changes to
		// it without recording the scene being left. Example: Lobby, then Shop, then Back returns
		// to Lobby and adds nothing to the history.
		if (_sceneHistory.Count <= 0) {
			return false;
		}

		moveBackward = true;

		string prevSceneName = _sceneHistory.Pop();

		TaskManager.StartCoroutine(ChangeSceneCoroutine(prevSceneName, param));
		
		return true;
	}
	
	/// @fn void ClearHistory()
	/// 
	/// @brief Scene history를 비운다
	///
	public static void ClearHistory()
	{
		_sceneHistory.Clear();
	}
	
	/// <summary>
	/// Adds the name without checking that such a scene is cached.
	/// </summary>
	public static void AddHistory(string name) {
		_sceneHistory.Add(name);
	}
	
	/// <summary>
	/// True as soon as ShowPopup sets currentPopup, including while the show animation is still
	/// running.
	/// </summary>
	public static bool IsPopupOpen() { return (null != currentPopup); }
	
	/**
	 * @brief 현재 떠있는 Popup에 이름을 가지고 있는 Popup을 찾는다.
	 *
	 * @param string popupName 있는지 체크할  Popup Name 
	 *
	 * @return true: 있을경우, false: 없을경우
	 */
	public static bool IsPopupOpen(string popupName) {

		// Matches by name over stacked entries only, so popups still waiting in a queue don't
		// count.
		foreach(PopupItem item in _popupStack) {
			if(item.popup.name==popupName) {
				return true;
			}
		}

		return false;

	}

	public static GameObject CurrentScene() { return currentScene; }
	
	public static GameObject CurrentPopup() { return currentPopup; }
	
	///
	/// 모든 씬의 메소드를 불러준다. 
	///
	///
	public static bool SendMessage<T>(string messageName, object param = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) where T : IHandlerBase {

		bool result = false;
		
		if(currentScene != null && currentScene.GetComponent(typeof(T)) != null) {
			
			currentScene.SendMessage(messageName, param, options);
			result = true;
		}
		
		foreach (PopupItem item in _popupStack) {
			
			if(!item.popup.activeSelf)
				continue;

			if(item.popup.GetComponent(typeof(T))==null) {
				continue;
			}

			item.popup.SendMessage(messageName, param, options);
			result = true;

		}
		
		foreach (GameObject overlay in _overlayCache.Values) {
			
			if(!overlay.activeSelf)
				continue;

			if(overlay.GetComponent(typeof(T))==null) {
				continue;
			}

			overlay.SendMessage(messageName, param, options);
			result = true;
			
		}
		
		return result;
		
	}

	///
	///
	/// @brief 오브젝트의 자식들 중에 이름이 name 인 객체를 찾는다 
	///
	///
	public static GameObject FindInChildren(this GameObject go, string name) {
		
		// GetComponentsInChildren includes go itself and, by default, skips inactive children; the
		// first name match in that order wins.
		Transform[] all = go.GetComponentsInChildren<Transform>();
		foreach(Transform t in all) {
			if(t.gameObject.name==name) {
				return t.gameObject;
			}
		}
		return null;
	}
	
	///
	/// @brief 오브젝트를 찍고 있는 카메라를 찾는다
	///
	///
	public static Camera FindCameraForObject(GameObject go) {
		
		// Walks from go up through its parents; at the first level with a handler, it looks for a
		// Camera among that object's children. If none is found there, the walk goes on upward,
		// and it returns null at the top.
		for(Transform trans=go.transform; trans!=null; trans=trans.parent) {
			
			MonoBehaviour hb = GetHandler(trans.gameObject);
			
			if(hb != null) {
				trans = hb.transform;
				Camera c = (Camera)trans.GetComponentInChildren<Camera>();
				if(c != null) {
					return c;
				}
			}
		}	
		return null;
	}
	
	public static bool IsSceneRoot(GameObject go) {
		return HasHandlerTyped(go, typeof(IGameScene));
	}
	
	public static bool HasHandlerTyped(GameObject go, Type type) {
		
		MonoBehaviour[] components = go.GetComponents<MonoBehaviour>();
		
		foreach (MonoBehaviour hb in components) {
			// Null entries, such as components whose script is missing, are skipped.
			if(hb!=null && type.IsAssignableFrom(hb.GetType())) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first component implementing IHandlerBase, in GetComponents order.
	/// </summary>
	public static MonoBehaviour GetHandler(GameObject go) {
		
		MonoBehaviour[] components = go.GetComponents<MonoBehaviour>();

		foreach (MonoBehaviour hb in components) {
			if(hb!=null && typeof(IHandlerBase).IsAssignableFrom(hb.GetType())) {
				return hb;
			}
		}
		return null;
	}
	
	public static MonoBehaviour GetHandlerTyped(GameObject go, Type type) {
		MonoBehaviour[] components = go.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour hb in components) {
			if(hb!=null && type.IsAssignableFrom(hb.GetType())) {
				return hb;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Checks go itself before its ancestors and returns the nearest object whose component is
	/// assignable to type.
	/// </summary>
	public static GameObject FindHandler(GameObject go, Type type) {
		
		for(Transform trans=go.transform; trans!=null; trans=trans.parent) {
			if(HasHandlerTyped(trans.gameObject, type)) {
				return trans.gameObject;
			}
		}
		return null;
	}
	
	public static GameObject FindSceneRoot(GameObject go) {
		return FindHandler(go, typeof(IGameScene));
	}
	
	public static Bounds GetRenderBound(GameObject go) {
		
		// Starting from a zero-size box at the pivot means the result always contains the pivot,
		// even when renderers sit far from it; the bounds are in world space.
		Bounds b = new Bounds(go.transform.position, Vector3.zero);
		
		Renderer[] rs = go.GetComponentsInChildren<Renderer>();
		
		foreach(Renderer r in rs) {
			b.Encapsulate(r.bounds);
		}
		
		return b;
	}
	
	public static Bounds GetBound(GameObject go) {
		
		Bounds b = new Bounds(go.transform.position, Vector3.zero);
		
		Renderer[] rs = go.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs) {
			b.Encapsulate(r.bounds);
		}

		Collider[] cs = go.GetComponentsInChildren<Collider>();
		foreach(Collider c in cs) {
			b.Encapsulate(c.bounds);
		}

		// Only the center is made relative to the object's position; the size stays as is.
		// Example: position (10,0,0) and a combined center (12,1,0) give center (2,1,0).
		b.center = b.center - go.transform.position;

		return b;
	}
	
	public static Vector2 GetCameraSizeInWorldSpace(Camera cam) {
		
		tk2dCamera tkcam = cam.GetComponent<tk2dCamera>();
		
		if(tkcam==null) {
			// For a plain orthographic camera, width is size × aspect × 2 and height is size × 2.
			// Example: size 5 and aspect 1.6 give 16 × 10.
			return new Vector2(cam.orthographicSize * cam.aspect * 2f, cam.orthographicSize * 2f);
		}

		return new Vector2(tkcam.ScreenExtents.width, tkcam.ScreenExtents.height);
	}
	
	
#region Lock & UnLock
	///
	/// @brief 입력 방지 폐쇄.
	///
	///
	public static void Lock() {
		// Curtains without showing the indicator.
		Lock(false, string.Empty);
	}
	
	public static void Lock(bool enableCurtain) {
		// Shows the indicator with a default "Loading..." message when enableCurtain is true.
		Lock(enableCurtain, "Loading...");
	}
	
	public static void Lock(string message) {
		// Always shows the indicator with the given message.
		Lock(true, message);
	}
	
	
	/// <summary>
	/// Curtains only the top layer: the open popup, or else the scene and its active overlays, or
	/// nothing when neither exists. IsLocked is a plain flag, so one Unlock undoes any number of
	/// Lock calls, and while it is set OnAndroidEscape ignores the key.
	/// </summary>
	public static void Lock(bool enableCurtain, string message) {
		
		Debug.Log("Scene.Lock");
		
		if(currentPopup!=null) {
			
			SetCurtain(currentPopup, true);

		}else if(currentScene!=null) {
			
			SetCurtain(currentScene, true);
			
			foreach (GameObject overlay in _overlayCache.Values) {
				
				if(!overlay.activeSelf)
					continue;
				
				SetCurtain(overlay, true);
			}
			
		}else{
			
		}
		
		if(enableCurtain) {
			IndicatorWithMessage.Show(message);
		}
		
		IsLocked = true;
	}
	
	///
	/// @brief 입력 활성.
	///
	///
	public static void Unlock() {
		
		Debug.Log("Scene.UnLock");
		
		if(currentPopup!=null) {

			SetCurtain(currentPopup, false);

		}else if(currentScene!=null) {

			SetCurtain(currentScene, false);

			foreach (GameObject overlay in _overlayCache.Values) {
				
				if(!overlay.activeSelf)
					continue;
				
				SetCurtain(overlay, false);

			}

		}else{

		}

        IndicatorWithMessage.Hide();
		
		IsLocked = false;

	}
#endregion
	
	// 배너 상단, 하단에 위치할때 배너 영역에 터치가 이뤄지지 않게
	// 카메라 위에 BoxCollider 를 먹여서 만들어준다
	public static void BlockBanner(Camera cam) {
		// Adds or reuses a BoxCollider on the camera, sized as a full-width strip at the bottom of
		// the view so touches there hit the collider.
		Debugger.Assert(cam != null);
		if(cam == null)
			return;
		
		float bannerRatio = 0.078125f;

		tk2dCamera tkcam = cam.GetComponent<tk2dCamera>();
		
		BoxCollider col = cam.GetComponent<BoxCollider>();
		if(col == null) {
			col = cam.gameObject.AddComponent<BoxCollider>();
		}
		
		if(tkcam == null) {
			// Example: a plain camera of 16 × 10 gives a strip 0.78125 high, centered at y = -(5 -
			// 0.390625) = -4.609375.
			col.size = new Vector3(cam.orthographicSize * cam.aspect * 2f, cam.orthographicSize*2f*bannerRatio, 0.1f);
			col.center = new Vector3(0, (cam.orthographicSize - (cam.orthographicSize*2f*bannerRatio/2f)) * -1, 1);
		}else {
			// Example: screen extents of 640 high give a strip 50 high, centered at y = -(320 -
			// 25) = -295.
			col.size = new Vector3(tkcam.ScreenExtents.width, tkcam.ScreenExtents.height * bannerRatio, 1);
			if (tkcam.CameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft){
				col.center = new Vector3(0, ((tkcam.ScreenExtents.height*0.5f) - (tkcam.ScreenExtents.height*bannerRatio/2f)) * -1, 1);
			}else {
				col.center = new Vector3(0, ((tkcam.ScreenExtents.height*0.5f) - (tkcam.ScreenExtents.height*bannerRatio/2f)) * -1, 1);
			}
		}
		
		
		col.enabled = true;
	}
	
#region Private Fucntions
	/// <summary>
	/// Rebuilds all three caches from the current objects. It raises popupBaseDepth to the highest
	/// scene or overlay camera depth, then adds 1 and truncates. Example: depths 0, 2 and 3 give 4,
	/// and 2.5 gives 3. The value is never reset, so it stays at least 1 and doesn't drop when a
	/// later Unity scene has lower depths.
	/// </summary>
	private static void Init() {
		
		InitCache<IGameScene>(kGameSceneName, _sceneCache, delegate(GameObject scene) {
			popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(scene).depth);
		});
		InitCache<IPopupWnd>(kPopupWndName, _popupCache);
		InitCache<IUIOverlay>(kUIOverlayName, _overlayCache, delegate(GameObject overlay) {
			popupBaseDepth = Mathf.Max(popupBaseDepth, GetCamera(overlay).depth);
		});
		
		popupBaseDepth = (int)(popupBaseDepth + 1);
	}

	///
	/// 나머지 Cache들을 초기화한다.
	///
	static void InitCache<T>(string objName, Dictionary<string,GameObject> dict, Action<GameObject> eachAction=null) where T: IHandlerBase {
		
		// FindObjectsOfType returns only active objects, so an inactive root isn't found. Exactly
		// one name must contain objName. Each direct child of the root is cached under its name,
		// with a later duplicate name replacing the earlier one, and is deactivated.
		List<GameObject> list = new List<GameObject>();
		
		GameObject[] allBs = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
		foreach (GameObject aB in allBs) {
			if(aB.name.Contains(objName)) {
				list.Add(aB);
			}
		}
		Debugger.Assert(list.Count==1, "Root must be one : "+objName);

		dict.Clear();
		
		for(int i=0; i<list[0].transform.childCount; i++) {
			
			GameObject member = list[0].transform.GetChild(i).gameObject;
			
			Debugger.Assert(member.GetComponent(typeof(T))!=null, "Cant found handler - "+member.name);
			
			dict[member.name] = member;
			
			member.SetActive(false);
			
			if(eachAction != null) {
				eachAction(member);
			}
		}
	}
	
	///
	/// @brief 입력 방지 인스펙터에서 설정이된 Curtain( 섹션마다 할당을 해야함 )
	///
	///
	static void SetCurtain(GameObject sceneMember, bool isOn) {
		
		// Turning the curtain on sizes its collider to 1.2 times the camera view so it covers the
		// edges too. Turning it off only notifies and deactivates it, leaving the size as it was.
		Debugger.Assert(sceneMember != null, "sceneMember is null");
		
		GameObject curtain = GetCurtain(sceneMember);

		Debugger.Assert(curtain != null, "curtain is null");
		
		Camera cam = GetCamera(sceneMember);

		Debugger.Assert(cam != null, "cam is null");
		
		tk2dCamera tkcam = cam.GetComponent<tk2dCamera>();
		
		BoxCollider boxCol = curtain.GetComponent<BoxCollider>();
		
		Debugger.Assert(boxCol != null, "boxCol is null");
		
		if(isOn) {

			if(tkcam == null) {

				boxCol.size = new Vector3(cam.orthographicSize * cam.aspect * 2f, cam.orthographicSize*2f, 1)*1.2f;

			}else {
				
				Vector3 newSize = new Vector3(tkcam.ScreenExtents.width, tkcam.ScreenExtents.height, 1)*1.2f;
				
				boxCol.size = newSize;
				
				tk2dCameraSettings setting = tkcam.InheritConfig==null ? tkcam.CameraSettings : tkcam.InheritConfig.CameraSettings;
				
				if(setting.orthographicOrigin==tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
					// With a BottomLeft origin, the view spans from 0 to the width and height, so
					// the collider is centered at half the extents. Example: 640 × 960 gives
					// center (320, 480).
					boxCol.center = new Vector3(tkcam.ScreenExtents.width * 0.5f, tkcam.ScreenExtents.height*0.5f, 0);
				}
			}
			
		}
		
		// OnCurtainActive is sent before the curtain toggles, and its argument is the new state.
		sceneMember.SendMessage("OnCurtainActive", isOn, SendMessageOptions.DontRequireReceiver);
		curtain.gameObject.SetActive(isOn);
	}
	
	///
	/// 섹션 마다 필요.
	///
	static GameObject GetCurtain(GameObject sceneMember) {
		Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase))!=null);

		// A plain name makes Transform.Find search direct children only, so the curtain must be an
		// immediate child of the member.
		Transform curtain = sceneMember.transform.Find("curtain");

		Debugger.Assert(curtain!=null && curtain.GetComponent<BoxCollider>()!=null);
		
		return curtain.gameObject;
	}


	///
	/// @brief 씬 멤버의 'cam' 카메라를 찾는다
	///
	static Camera GetCamera(GameObject sceneMember) {
		Debugger.Assert(sceneMember != null, "Scene.GetCamera sceneMember is null");
	
		Debugger.Assert(sceneMember.GetComponent(typeof(IHandlerBase))!=null);

		// Like the curtain, the camera must be a direct child named "cam".
		Transform member = sceneMember.transform.Find("cam");

		Debugger.Assert(member != null);

		Camera cam = member.GetComponent<Camera>();

		Debugger.Assert(cam != null);

		return cam;
	}
	
#endregion

	/// <summary>
	/// Runs on each tk2d input update while EnableAndroidEscapeEvent is on. passTime grows even
	/// while locked, so the first Escape after an Unlock can fire at once. Only key release counts,
	/// and only on Android or in the editor.
	/// </summary>
	private static void OnAndroidEscape() {

		passTime+= Time.deltaTime;

		if(IsLocked)
			return;
		
		if(Application.platform == RuntimePlatform.Android || Application.isEditor) {
			if(Input.GetKeyUp(KeyCode.Escape) && passTime >= ESCAPE_TIME_INTERVAL) {
				passTime = 0;
				Escape();
			}			
		}
	}
	
	/// <summary>
	/// Only the top layer gets OnEscape: the current popup if one is open, otherwise the current
	/// scene.
	/// </summary>
	private static void Escape() {
		
		if(currentPopup != null) {
			currentPopup.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
		}else if(currentScene != null) {
			currentScene.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
		}else{
			Debug.LogWarning("Escape : Does not response any scene or popup.");
		}
		
	}

	/// <summary>
	/// Curtains the current scene before notifying it, so it takes no input during the outgoing
	/// transition.
	/// </summary>
	public static void OnWillLeaveScene() {

		SetCurtain(currentScene, true);

		currentScene.SendMessage("OnWillLeaveScene", SendMessageOptions.DontRequireReceiver);

	}

	/// <summary>
	/// currentScene is still the scene being left here, because ChangeSceneCoroutine assigns the
	/// next scene only after TranslateOut, which receives nextScene. The scene is deactivated
	/// before onSceneLeaved fires.
	/// </summary>
	public static void OnDidLeaveScene(GameObject nextScene) {

		currentScene.SendMessage("OnLeaveScene");

		currentScene.SetActive(false);

		// Example: from Lobby, ChangeTo("Shop") adds "Lobby" to the history, while Back from Shop
		// adds nothing.
		if(moveBackward == false) {
			if(allowOverLap || currentScene!=nextScene)
				_sceneHistory.Add(currentScene.name);
		}
		
		if(onSceneLeaved != null) {
			onSceneLeaved();
		}
		
	}
	
	/// <summary>
	/// currentScene already holds the entering scene. It is activated and sent its data and enter
	/// messages, the latter with itself as the argument when param is null. PlayerPrefs are saved
	/// on every entry.
	/// </summary>
	public static void OnWillEnterScene(object param) {

		currentScene.SetActive(true);

		Debugger.AssertInspector(GetHandler(currentScene));
		currentScene.SendMessage("DoDataExchange");
		
		currentScene.SendMessage("OnEnterScene", param==null ? currentScene : param);
		
		PlayerPrefs.Save();
		
		if(onSceneEntered != null)
		{
			onSceneEntered();
		}
		
	}

	public static void OnDidEnterScene() {

		currentScene.SendMessage("OnDidEnterScene", SendMessageOptions.DontRequireReceiver);

		// With a popup open, the scene stays curtained beneath it.
		if(IsPopupOpen()==false) {
			SetCurtain(currentScene, false);
		}
		
		if(!hasEnteredFirstScene) {
			float boottime=Time.realtimeSinceStartup;
			DWATTHelper.logEvent("BootTime", boottime.ToString(), string.Empty);
			PlayerPrefs.SetFloat("boottime", boottime);
			hasEnteredFirstScene=true;
		}

	}
	
#region Transition
	/// <summary>
	/// Transitions selectable by name through TransitionName; the "Interstitial" entry is also
	/// picked by CreateTransition and reconfigured on every use.
	/// </summary>
	static Dictionary<string,Transition> _transitionDic = new Dictionary<string, Transition> {
		{"Fade", new FadeTransition()},
		{"Delay", new DelayTransition()},
		{"Spotlight", new SpotlightTransition()},
		{"StarSpotlight", new StarSpotlightTransition()},
		{"HexagonSpotlight", new HexagonSpotlightTransition()},
		{"Custom", new CustomTransition()},
		{"Interstitial", new InterstitialTransition()},
	};
	
	/// <summary>
	/// Returns _transition unless an interstitial is due. Entering sceneName is checked first, and
	/// only when isEnter is true; leaving the current scene is checked next. The shared
	/// InterstitialTransition then gets the matching name and direction through SetCond.
	/// ChangeUnitySceneCoroutine passes an empty name with isEnter false for the outgoing step, so
	/// only the leave check applies there.
	/// </summary>
	static Transition CreateTransition(string sceneName, bool isEnter=true) {
		
		Transition trsnTemp = _transition;
		
		if (UncleBill.IsRich == false) { // 광고 보여질 수 있는 상태
			
			String checkItem = null;
			bool isIn = true;
			
			if (AdManager.IsPossibleToShowInterstitial(sceneName, true) && isEnter) {
				checkItem = sceneName;
				isIn = true;
			}
			else if (Scene.currentScene != null && AdManager.IsPossibleToShowInterstitial(Scene.currentScene.name, false)) {
				checkItem = Scene.currentScene.name;
				isIn = false;
			}
			
			if (checkItem != null) {
				trsnTemp = _transitionDic["Interstitial"];
				((InterstitialTransition)trsnTemp).SetCond(checkItem, isIn);
			}
		}

		return trsnTemp;
	}
#endregion
	
	///
	/// 현재 씬을 전환한다.
	///
	static IEnumerator ChangeSceneCoroutine(string sceneName, object param=null) {
		
		Debug.Log("=============== [ "+sceneName+" ] ===============");
		
		Debugger.Assert(_sceneCache.ContainsKey(sceneName), "'"+sceneName+"' scene not found.");

		GameObject nextScene = _sceneCache[sceneName];
		
		// One transition is chosen up front and used for both halves of the change.
		Transition curTransition = CreateTransition(sceneName, true);
			
		// The very first scene has nothing to leave, so only the in half runs.
		if(currentScene != null) {
			yield return TaskManager.StartCoroutine(curTransition.TranslateOut(SceneChangeTime * 0.5f, nextScene));
		}

		// Swapped between the halves, so TranslateOut works on the old scene and TranslateIn on
		// the new one.
		currentScene = nextScene;
		yield return TaskManager.StartCoroutine(curTransition.TranslateIn(SceneChangeTime * 0.5f, param));	
	}
	
	/// <summary>
	/// Loads sname additively and makes it the active scene, then unloads the scene that was active
	/// before. Example: Lobby to Loading unloads Lobby, then Loading to the target unloads Loading.
	/// </summary>
	private static IEnumerator LoadAdditiveScene(string sname, float minTranstionSec) {
		
		string curScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		var _async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sname, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		
		if(minTranstionSec > 0) {

			// Holding activation makes the async progress stop at 0.9, so the loop waits for both
			// that and the minimum time. Example: with 2 s, progress is min(elapsed / 2, async
			// progress), and the loop ends after at least 1.8 s. Multiplying by 1.11111 maps 0.9
			// to about 1.
			_async.allowSceneActivation = false;

			float loadingTime = 0f;
			float minProgress = 0f;
			while(minTranstionSec > 0f && minProgress < 0.9f) {

				LoadingProgress = Mathf.Clamp01(minProgress * 1.11111f);
				
				yield return null;
				
				loadingTime += Time.deltaTime;
				
				minProgress = Mathf.Min(loadingTime / minTranstionSec, _async.progress);

			}
			_async.allowSceneActivation = true;

			LoadingProgress = 1f;
		}
		
		// With a minimum of 0, activation is allowed from the start and LoadingProgress is left as
		// it was.
		while(_async.isDone == false) {
			yield return null;
		}

		UnityEngine.SceneManagement.Scene nextScene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sname);
		if(nextScene.IsValid()) {
			
			// Plays _transition's out half on the old scene, not a CreateTransition pick.
			// currentScene is then cleared so the next ChangeTo calls Init against the new scene's
			// objects.
			if(currentScene != null) {
				yield return TaskManager.StartCoroutine(_transition.TranslateOut(SceneChangeTime * 0.5f, null));
				currentScene = null;
			}
			UnityEngine.SceneManagement.SceneManager.SetActiveScene(nextScene);
			
			// The pool is cleared and running tweens are completed before the old scene is
			// unloaded and unused assets are released.
			BMPool.Clear();
			HOTween.Complete();
			
			UnityEngine.SceneManagement.SceneManager.UnloadScene(curScene);
			Resources.UnloadUnusedAssets();
			
		} else {
			Debug.LogError("nextScene IsValid false");
		}
	}
	
	private static IEnumerator ChangeUnitySceneCoroutine(string uSceneName, 
													 	string sceneName, 
														object param=null, 
														string loadingScene="Loading") {

		// Plays the out half of the transition chosen for leaving the current scene, with a
		// duration of 0.
		if(currentScene != null) {
			
			Transition outTransition = CreateTransition(string.Empty, false);
			
			yield return TaskManager.StartCoroutine(outTransition.CoTransitionOut(0));
		}

		// Change to loading scene
		LoadingProgress = 0;
				
		// The literal "PASS" skips the loading scene and loads the target directly.
		if (loadingScene != "PASS")
		{
			yield return TaskManager.StartCoroutine(LoadAdditiveScene(loadingScene, 0));
		}
		
		// Load target scene
		yield return TaskManager.StartCoroutine(LoadAdditiveScene(uSceneName, sceneChangeTime*2));
		
		// LoadAdditiveScene has just cleared currentScene, so ChangeTo rebuilds the caches from
		// the new Unity scene before changing to sceneName.
		Debugger.Assert(currentScene == null);
		
		ChangeTo(sceneName, param);

		// The closing step runs only if currentScene has been assigned by the time ChangeTo
		// returns.
		if(currentScene != null) {
			
			Transition inTransition = CreateTransition(sceneName);
			
			yield return TaskManager.StartCoroutine(inTransition.CoTransitionOut(0));
		}
		
	}
	
	/// <summary>
	/// Enables or disables the camera found above the scene object and lifts the scene's curtain in
	/// both cases.
	/// </summary>
	private static void TurnOnCamera(GameObject scene, bool isOn) {
		
		Camera cam = FindCameraForObject(scene);
		
		cam.enabled = isOn;
		
		SetCurtain(scene, false);
	}
	
	public static bool SupportsFastBlur () { 
		
		// The device name is lowercased, so the match ignores case.
		if(SystemInfo.graphicsDeviceName.ToLower().Contains("adreno")) {
			return false;
		}
		
		return true;
	}
	
	// Use fast blur (see FastBlur.cs and the Hidden/FastBlur.shader)
	public static void SetBlur(Camera cam, bool on) {
		
		if (SupportsFastBlur()) {
			
			Blur blur = cam.GetComponent<Blur>();

			if (on) {
				if (blur == null) {
					blur = cam.gameObject.AddComponent<Blur>();
				}
				
				blur.downsample = 2;
				blur.blurShader = Shader.Find ("Hidden/FastBlur");
				
				blur.blurSize = 0;
				blur.blurIterations = 1;
				
				HOTween.Kill(blur);
				
				HOTween.To(blur, 0.3f, "blurSize", 9);
				HOTween.To(blur, 0.3f, "blurIterations", 3);

				blur.enabled = true;
				
			} else if (blur != null) {
				
				HOTween.Kill(blur);

				HOTween.To(blur, 0.3f, new TweenParms().Prop("blurSize", 0).OnComplete( delegate(TweenEvent tweven) {
					blur.enabled = false;
				}));
				
				HOTween.To(blur, 0.3f, "blurIterations", 1);
				
			}
			
		} else {
			
			if (on) {
				
				if (blurReplacement == null) {
					GameObject msgBlock = Resources.Load("messageBlock") as GameObject;
					blurReplacement = GameObject.Instantiate(msgBlock) as GameObject;
					blurReplacement.name = "blurReplacement";
				}
				
				blurReplacement.SetActive(true);
				
				MessageBlock replacement = blurReplacement.GetComponent<MessageBlock>();
				
				replacement.fadeTarget = 0.85f;
				
				replacement.Show(cam);
				
			} else {
				
				// Turning the replacement off before it ever existed trips the assert and returns.
				Debugger.Assert(blurReplacement != null);
				if(blurReplacement == null)
					return;
				
				blurReplacement.SetActive(false);
				
			}
		}

	}
	
	public static void SetBlur(Camera cam, bool on, Color color) {
		
		SetBlur(cam, on);
		
		// The color goes to the replacement whenever it exists, including on the fast-blur path.
		if (blurReplacement != null) {
			MessageBlock replacement = blurReplacement.GetComponent<MessageBlock>();
			replacement.SetPlaneColor(color);
		}
	}

	///
	/// @brief Popup의 정보를 기록하는 클래스
	///
	///
	class PopupItem {
		
		/// <summary>
		/// One stack entry. hasShown tells ClosePopup whether the entry still needs
		/// ShowPopupInternal after a queued successor was loaded into it.
		/// </summary>
		public GameObject popup = null;
		public bool hasShown = false;
		
		public object param = null;
		public Action<object> callback = null;
		
		/// <summary>
		/// Popups queued behind this entry by QueuePopup, in first-in, first-out order.
		/// </summary>
		public Queue<PopupItem> queue = new Queue<PopupItem>();

		/// <summary>
		/// Copies only popup, param, callback and hasShown through CopyTo, so the new item starts
		/// with its own empty queue.
		/// </summary>
		public PopupItem(PopupItem item) {
			
			item.CopyTo(this);
			
		}
		
		public PopupItem(GameObject _popup, object _param, Action<object> _callback) {

			popup = _popup;
			
			param = _param;
			
			callback = _callback;
			
			hasShown = false;
			
		}
		
		public bool HasNext{
			get { return queue.Count > 0; }
		}
		
		public void Append(PopupItem item) {
			
			queue.Enqueue(item);
			
		}
		
		/// <summary>
		/// Does nothing on an empty queue. Otherwise it loads the first queued item's fields into
		/// this item and keeps the remaining queue, so later queued popups still follow in order.
		/// The queued item's hasShown is false from its constructor.
		/// </summary>
		public void Next() {
			
			if(queue.Count == 0) {
				return;
			}
			
			hasShown = false;
			
			queue.Dequeue().CopyTo(this);
		}

		/// <summary>
		/// Copies the four fields but not the queue, so the target keeps its own queue.
		/// </summary>
		public void CopyTo(PopupItem item) {
			
			item.popup = popup;
			
			item.param = param;
			
			item.callback = callback;
			
			item.hasShown = hasShown;
			
		}

	}

#endregion

}

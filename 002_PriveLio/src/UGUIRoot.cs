/*
 * Singleton root of the UGUI layer. It holds the parent transforms and the name-keyed caches for
 * scenes, popups and overlays, and applies settings across every cached view. Initialize turns on
 * the always-on handler, shows only the object groups meant for the current platform, and sizes
 * bottom areas for the banner through UpdateBannerStatus, which can be called again later with a
 * new rich state. Each frame, Update passes the escape key to the current view controller when
 * that is enabled and time is not paused. Parameter is a small key-value bag handed to views as
 * they open and close. The context-menu methods hide or show every view and spread them apart
 * along x.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class UGUIRoot : SingletonMonoBehaviour<UGUIRoot>
{
    public delegate void UGUIParamDelegate(Parameter parameter);

    /// <summary>
    /// Set adds a key or overwrites it, and returns the same instance so calls can chain. The
    /// indexer returns null for a missing key, so HasKey is needed to tell a missing key from one
    /// stored as null.
    /// </summary>
    public class Parameter
    {
        public Dictionary<string, object> paramMap = new Dictionary<string, object>();

        /// <summary>
        /// Stores the value under the key "bool".
        /// </summary>
        static public Parameter CreateBoolParam(bool value)
        {
            return new Parameter().Set("bool", value);
        }

        public Parameter Set(string key, object value)
        {
            if (paramMap.ContainsKey(key) == false)
            {
                paramMap.Add(key, value);
                return this;
            }

            paramMap[key] = value;
            return this;
        }

        public object this[string key]
        {
            get
            {
                if (paramMap.ContainsKey(key) == false)
                    return null;

                return paramMap[key];
            }
        }

        public bool HasKey(string key)
        {
            return paramMap.ContainsKey(key);
        }
    }

    public Transform tfmSceneParent;
    public Transform tfmPopupParent;
    public Transform tfmOverlayParent;

    [System.NonSerialized]
    public GameObject blurReplacement;
    /// <summary>
    /// Keyed by GameObject name. UGUIScene.ChangeTo also adds scenes here the first time it is
    /// asked for them.
    /// </summary>
    public Dictionary<string, UGUIScene> sceneCache = new Dictionary<string, UGUIScene>();
    public Dictionary<string, UGUIPopup> popupCache = new Dictionary<string, UGUIPopup>();
    public Dictionary<string, UGUIOverlay> overlayCache = new Dictionary<string, UGUIOverlay>();

    public GameObject[] objEditorOnlyArray;
    public GameObject[] objGoogleOnlyArray;
    public GameObject[] objAppleOnlyArray;

    public UGUIAlwaysOnHandler alwaysOnHandler;

    /// <summary>
    /// Shared x offset used by InitCache and both context-menu methods. Each placement adds 2000
    /// and the offset is never reset, so placed views do not overlap, even across repeated calls.
    /// </summary>
    float xPosIterator;

    #region Editor Only

    void Update()
    {
        UpdateProcessEscapeButton();
    }

    float passTime = 0;
    const float ESCAPE_TIME_INTERVAL = 1f;

    void UpdateProcessEscapeButton()
    {
        // Skips escape handling entirely while time is paused, and also when the escape event is
        // switched off.
        if (Time.timeScale <= 0) return;

        if (!EnableAndroidEscapeEvent)
        {
            return;
        }

        UpdateOnAndroidEscape();
    }

    /// <summary>
    /// Editor helper. For every view controller under the root except the always-on handler, it
    /// deactivates the controller, turns off its main and sub canvases and any popup animation
    /// targets, and moves it to the next 2000-unit slot along x.
    /// </summary>
    [ContextMenu("Set Initial State")]
    public void HideAllCanvasAndSetPosition()
    {
        UGUIViewController[] ctrlArray = transform.GetComponentsInChildren<UGUIViewController>(true);
        CBUtility.SafeArrayForEach<UGUIViewController>(ctrlArray, (ctrl) =>
        {
            if (ctrl == alwaysOnHandler) return;
            ctrl.ActiveObject = false;
            ctrl.ActiveCanvas(ctrl.sceneMainCanvas, false);
            if (ctrl.sceneSubCanvasArray != null)
            {
                Array.ForEach(ctrl.sceneSubCanvasArray, (subCanvas) =>
                {
                    ctrl.ActiveCanvas(subCanvas, false);
                });
            }
            ctrl.TfmCached.localPosition = new Vector3(xPosIterator, 0, 0);
            xPosIterator += 2000;

            var popupPop = ctrl.gameObject.GetComponent<UGUIPopupAnimation>();
            if (popupPop != null)
            {
                popupPop.rtfmTargetList.ForEach((target) =>
                {
                    CBUtility.SetActiveOptimizely(target.gameObject, false);
                });
            }
        });
    }

    /// <summary>
    /// Mirror of the hide helper. It activates each controller, its canvases and its popup
    /// animation targets, and also moves each one to a new x slot.
    /// </summary>
    [ContextMenu("Show View Controller")]
    public void ShowAllCanvasAndSetPosition()
    {
        UGUIViewController[] ctrlArray = transform.GetComponentsInChildren<UGUIViewController>(true);
        CBUtility.SafeArrayForEach<UGUIViewController>(ctrlArray, (ctrl) =>
        {
            if (ctrl == alwaysOnHandler) return;
            ctrl.ActiveObject = true;
            ctrl.ActiveCanvas(ctrl.sceneMainCanvas, true);
            if (ctrl.sceneSubCanvasArray != null)
            {
                Array.ForEach(ctrl.sceneSubCanvasArray, (subCanvas) =>
                {
                    ctrl.ActiveCanvas(subCanvas, true);
                });
            }
            ctrl.TfmCached.localPosition = new Vector3(xPosIterator, 0, 0);
            xPosIterator += 2000;

            var popupPop = ctrl.gameObject.GetComponent<UGUIPopupAnimation>();
            if (popupPop != null)
            {
                popupPop.rtfmTargetList.ForEach((target) =>
                {
                    CBUtility.SetActiveOptimizely(target.gameObject, true);
                });
            }

        });
    }

    #endregion

    /// <summary>
    /// Only this class can read the flag; other code can only switch escape handling on or off.
    /// </summary>
    public bool EnableAndroidEscapeEvent { private get; set; }

    /// <summary>
    /// Banner sizing reads sceneCache, popupCache and overlayCache, so only views already cached at
    /// this point are adjusted.
    /// </summary>
    public void Initialize()
    {
        CBUtility.SetActiveOptimizely(alwaysOnHandler.ObjCached, true);
        SetGameObjectState();

        UpdateBannerStatus(PriveLio.Store.UncleBill.IsRich);
    }

    /// <summary>
    /// First turns every platform group off, then turns on only the matching ones. In the editor
    /// that is the editor-only and Google-only groups, on Android the Google-only group, and on iOS
    /// the Apple-only group. On any other platform all three stay off. The arrays must be non-null,
    /// because Array.ForEach throws on null.
    /// </summary>
    void SetGameObjectState()
    {
        Array.ForEach(objEditorOnlyArray, (item) =>
        {
            CBUtility.SetActiveOptimizely(item, false);
        });
        Array.ForEach(objGoogleOnlyArray, (item) =>
        {
            CBUtility.SetActiveOptimizely(item, false);
        });
        Array.ForEach(objAppleOnlyArray, (item) =>
        {
            CBUtility.SetActiveOptimizely(item, false);
        });

        if (DefineHelper.IsEditor)
        {
            Array.ForEach(objEditorOnlyArray, (item) =>
            {
                CBUtility.SetActiveOptimizely(item, true);
            });
            Array.ForEach(objGoogleOnlyArray, (item) =>
            {
                CBUtility.SetActiveOptimizely(item, true);
            });
        }
        else if (DefineHelper.IsAndroidDevice)
        {
            Array.ForEach(objGoogleOnlyArray, (item) =>
            {
                CBUtility.SetActiveOptimizely(item, true);
            });
        }
        else if (DefineHelper.IsIOSDevice)
        {
            Array.ForEach(objAppleOnlyArray, (item) =>
            {
                CBUtility.SetActiveOptimizely(item, true);
            });
        }
    }
    public UGUIScene FindSceneByKey(string key)
    {
        if (sceneCache.ContainsKey(key))
        {
            return sceneCache[key];
        }
        return null;
    }

    /// <summary>
    /// Returns null both when "PlayScene" is not cached and when the cached scene is not a
    /// PlaySceneHandler.
    /// </summary>
    public PlaySceneHandler GetPlayScene()
    {
        return FindSceneByKey("PlayScene") as PlaySceneHandler;
    }

    /// <summary>
    /// Returns the first cached scene of type T in dictionary enumeration order, or null if there
    /// is none. When several match, the key does not decide which one is returned.
    /// </summary>
    public T GetSceneFromCanvasView<T>() where T : UGUIViewController
    {
        foreach (var item in sceneCache)
        {
            if (item.Value is T)
            {
                return item.Value as T;
            }
        }
        return null;
    }

    public T GetPopupFromCanvasView<T>() where T : UGUIViewController
    {
        foreach (var item in popupCache)
        {
            if (item.Value is T)
            {
                return item.Value as T;
            }
        }
        return null;
    }


    /// <summary>
    /// Rebuilds a cache from all components of type T under the root, inactive ones included, keyed
    /// by GameObject name; Dictionary.Add throws if two share a name. Each view is deactivated and
    /// its canvases are turned off. Its back curtain is moved to the first sibling and its curtain
    /// to the last, so one sits behind the content and one in front. Finally it is parked at the
    /// next x slot.
    /// </summary>
    void InitCache<T>(Dictionary<string, T> map) where T : UGUIViewController
    {
        map.Clear();

        var tfRoot = transform;
        T[] templates = tfRoot.GetComponentsInChildren<T>(true);

        Array.ForEach(templates, (item) =>
        {
            item.ActiveObject = false;
            map.Add(item.ObjCached.name, item);
            item.ActiveCanvas(item.sceneMainCanvas, false);
            if (item.sceneSubCanvasArray != null)
            {
                Array.ForEach(item.sceneSubCanvasArray, (subCanvas) =>
                {
                    item.ActiveCanvas(subCanvas, false);
                });
            }
            item.backCurtain.transform.SetAsFirstSibling();
            item.curtain.transform.SetAsLastSibling();
            item.TfmCached.localPosition = new Vector3(xPosIterator, 0, 0);
            xPosIterator += 2000;
        });
    }


    /// <summary>
    /// Returns the four world-space corners of the stretched camera-space rect, in Unity's order:
    /// bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public Vector3[] GetScreenWorldCornerCameraSpace()
    {
        var tfRectCorner = new Vector3[4];
        alwaysOnHandler.rtfmStretchedCameraSpace.GetWorldCorners(tfRectCorner);
        return tfRectCorner;
    }

    void UpdateOnAndroidEscape()
    {
        // passTime grows every frame on every platform, and only a handled press resets it. Two
        // handled presses are therefore at least one second apart; for example, a second press 0.4
        // s after the first is ignored.
        passTime += Time.deltaTime;
        if (Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            if (Input.GetKeyUp(KeyCode.Escape) && passTime >= ESCAPE_TIME_INTERVAL &&
                UGUIViewController.currentHandler != null && !UGUIViewController.currentHandler.IsLocked())
            {
                passTime = 0f;
                UGUIViewController.currentHandler.OnEscape();
            }
        }
    }

    /// <summary>
    /// The banner height is forced to zero in the editor, so there the bottom areas keep their
    /// original height whatever the rich state.
    /// </summary>
    public void UpdateBannerStatus(bool isRich)
    {
        float bannerHeight = CBUtility.GetBannerHeightInUGUIUnit(alwaysOnHandler.cameraSpaceCanvas);
        if (DefineHelper.IsEditor)
        {
            bannerHeight = 0;
        }
        foreach (var item in sceneCache)
        {
            SetAnchorPos(bannerHeight, item.Value, isRich);
        }

        foreach (var item in popupCache)
        {
            SetAnchorPos(bannerHeight, item.Value, isRich);
        }

        foreach (var item in overlayCache)
        {
            SetAnchorPos(bannerHeight, item.Value, isRich);
        }
    }

    /// <summary>
    /// When isRich is false, the bottom rect grows by the banner height; for example, an original
    /// height of 120 plus a banner of 150 gives 270. When isRich is true it goes back to 120. Only
    /// the height changes; the width is kept.
    /// </summary>
    private void SetAnchorPos(float bannerHeight, UGUIViewController controller, bool isRich)
    {
        CBUtility.SafeArrayForEach(controller.centerScalerArray, (scaler) =>
        {
            Debugger.Assert(scaler.originalHeight > 0, controller.ObjCached.name + ".scaler.originalHeight <= 0. Write bottomAnchor.sizeDelta.y!");
            float height = isRich ? scaler.originalHeight : scaler.originalHeight + bannerHeight;
            scaler.rtfmBottom.sizeDelta = new Vector2(scaler.rtfmBottom.sizeDelta.x, height);
        });

        // Anchors are recomputed only for views that are enabled, have an enabled main canvas and
        // are not in the middle of activating.
        if (controller.enabled &&
            controller.sceneMainCanvas.enabled &&
            controller.isActivating == false)
        {
            controller.UpdateAnchorAll();
        }
    }

    /// <summary>
    /// Passes the message display on to the always-on handler, which owns the indicator.
    /// </summary>
    public void ShowIndicatorWithMessage(string message, bool showIndicator = true)
    {
        alwaysOnHandler.ShowIndicatorWithMessage(message, showIndicator);
    }

    public void HideIndicatorWithMessage()
    {
        alwaysOnHandler.HideINdicatorWithMessage();
    }

    /// <summary>
    /// Passes a click on the global curtain to EventCallbackManager.
    /// </summary>
    public void HandleOnClickGlobalCurtain()
    {
        SingletonMonoBehaviour<EventCallbackManager>.Instance.DoClickGlobalCurtain();
    }
}

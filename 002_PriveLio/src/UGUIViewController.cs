/*
 * Base for scene, popup and overlay views, kept in a static stack whose top is the newest view.
 * Open runs CoOpen on the Director singleton. CoOpen locks the previous view and this one, shows
 * platform-specific objects, pushes this view, enables its canvases and runs the in-transition.
 * After a frame, the next canvas render unlocks this view, fits its anchors and calls OnEnterView.
 * Close runs CoClose, which locks this view, removes it from the stack, runs the out-transition,
 * disables its canvases, calls the close callbacks, and unlocks the view now on top. The stack,
 * currentHandler, the cached canvas size and the one-time flags are shared static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine;
using PriveLio.Store;
using PriveLio;
using PriveLio.Diagnostics;


public abstract class UGUIViewController : UGUIHandler
{
    /// <summary>
    /// True from the start of CoTrickFromScrollRect until HandleOnCanvasActivated runs on the next
    /// canvas render.
    /// </summary>
    [NonSerialized]
    public bool isActivating = false;

    [NonSerialized]
    public bool isSetRichPosition = false;

    /// <summary>
    /// Top is the most recently opened view that is still open. CoOpen pushes to it and ClearStack
    /// removes from it. UGUIBlurTransition reads the top two entries.
    /// </summary>
    public static Stack<UGUIViewController> canvasViewStack = new Stack<UGUIViewController>();
    static bool __isInitialized = false;
    /// <summary>
    /// Filled on the first CanvasRectSize read from the overlay canvas rect and never reset here,
    /// so later size changes are not picked up.
    /// </summary>
    protected static Vector2? canvasRectSize = null;

    /// <summary>
    /// Describes a vertical band between the bottom edge of rtfmTop and the top edge of rtfmBottom;
    /// UpdateAnchorAll centres each rtfmCenterArray entry in that band and shrinks it to fit.
    /// </summary>
    [Serializable]
    public class AnchorTriplePair
    {
        public RectTransform rtfmTop;
        public RectTransform[] rtfmCenterArray;
        public RectTransform rtfmBottom;
        public float originalHeight;
    }
    
    /// <summary>
    /// Set in Open. The parameter is given to OnEnterView once the canvas renders, and the callback
    /// is invoked in ProcessClose with the close parameter; this is separate from the onClose
    /// passed to Close.
    /// </summary>
    protected UGUIRoot.UGUIParamDelegate _storedCloseCallback;
    protected UGUIRoot.Parameter _storedOpenParameter;

    /// <summary>
    /// The view most recently opened or revealed; ClearStack moves it to the new stack top when a
    /// view closes.
    /// </summary>
    public static UGUIViewController currentHandler;

    public AnchorTriplePair[] centerScalerArray;

    public Canvas sceneMainCanvas;
    public Canvas[] sceneSubCanvasArray;

    public Image curtain;
    public Image backCurtain;

    /// <summary>
    /// Created on first use from GetTransitionInType and GetTransitionOutType, then reused for this
    /// controller's lifetime.
    /// </summary>
    UGUITransitionBase _transitionIn;
    UGUITransitionBase _transitionOut;

    public abstract void OnEscape();
    public abstract void OnLeaveView();
    public abstract void OnEnterView(UGUIRoot.Parameter enterParameter);
    
    public static UGUIViewController LastCanvasView
    { 
        get
        {
            const int _FIRST = 0;
            // Null when the stack is empty, otherwise the top entry, without popping it.
            return (canvasViewStack.Count < _FIRST + 1) ? null : canvasViewStack.Peek();
        }
    }

    public static Vector2 CanvasRectSize
    {
        get
        {
            if (canvasRectSize != null) return canvasRectSize.Value;
            
            // Requires the root's always-on handler and its overlay canvas to exist on the first
            // read.
            var overlayHandler = UGUIRoot.Instance.alwaysOnHandler;
            Rect rect = overlayHandler.overlayCanvas.GetComponent<RectTransform>().rect;
            canvasRectSize = new Vector2(rect.width, rect.height);
            return canvasRectSize.Value;
        }
    }

    /// <summary>
    /// Override to return objects shown only in the editor; null means there is nothing to toggle.
    /// OnPreEnterView uses this and the two methods below.
    /// </summary>
    public virtual GameObject[] GetEditorOnlyObjectArray()
    {
        return null;
    }

    public virtual GameObject[] GetGoogleOnlyObjectArray()
    {
        return null;
    }

    public virtual GameObject[] GetAppleOnlyObjectArray()
    {
        return null;
    }
    
    /// <summary>
    /// The static flag makes UGUIRoot initialise only once, no matter how many controllers call
    /// this.
    /// </summary>
    protected static void Prepare()
    {
        if (__isInitialized)
        {
            return;
        }
        
        __isInitialized = true;
        UGUIRoot.Instance.Initialize();
    }

    public bool IsLocked()
    {
        // The lock state is simply whether the curtain image is enabled.
        return curtain.enabled;
    }

    public virtual void LockImpl(string message = "")
    {
        curtain.enabled = true;
    }

    public virtual void UnlockImpl()
    {
        curtain.enabled = false;
    }
    
    public virtual bool Open(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null)
    {
        // Stored before the coroutine starts, because HandleOnCanvasActivated reads
        // _storedOpenParameter one or more frames later.
        _storedOpenParameter = parameter;
        _storedCloseCallback = onClose;

        ActiveObject = true;

        // The coroutine runs on the Director singleton, not on this view, so its life does not
        // depend on this view's active state. Open always returns true.
        UGUIDirector<Director>.Instance.StartCoroutine(CoOpen(parameter, onClose));

        return true;
    }

    protected virtual IEnumerator CoOpen(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null)
    {
        if (currentHandler != null)
        {
            // The previous view stays locked until this view closes; CoClose unlocks whatever
            // ClearStack leaves as current.
            currentHandler.LockImpl();
        }

        // This view stays locked until HandleOnCanvasActivated unlocks it after the first canvas
        // render.
        LockImpl();

        OnPreEnterView(parameter);

        // The push must come before the in-transition, because the blur transition reads this view
        // as the top entry and the view beneath it as the second.
        canvasViewStack.Push(this);

        currentHandler = this;

        AssignMe();

        Debugger.Log("current canvas : " + ObjCached.name, "[DEBUG]", false);

        ProcessOpen(parameter, onClose);

        yield return UGUIDirector<Director>.Instance.StartCoroutine(
        	CoTransitionIn());
        
        // The static flag makes the boot time get logged only for the first view opened in the
        // process, as seconds since startup.
        if (hasEnteredFirstScene == false)
        {
            var stTime = Time.realtimeSinceStartup;
           
            LogManager.Log(new GenericLogCreator("BootTime", KnownTypeValue.CreateMap("bootTime", stTime)));
        
            
			hasEnteredFirstScene = true;
        }
    }

    /// <summary>
    /// For camera-based canvases, the canvas's world camera is switched along with the canvas;
    /// overlay canvases have no camera to switch.
    /// </summary>
    public void ActiveCanvas(Canvas target, bool active)
    {
        target.enabled = active;

        if (target.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            Camera cam = GetCameraByCanvas(target);
            if (cam != null)
            {
                cam.enabled = active;
            }
        }
    }
    
    protected virtual void ProcessOpen(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null)
    {
        ActiveCanvas(sceneMainCanvas, true);
        if (sceneSubCanvasArray != null)
        {
            Array.ForEach(sceneSubCanvasArray, (subCanvas) =>
            {
                ActiveCanvas(subCanvas, true);

                
            });
        }

        // Places this view's transform after views opened earlier under the same parent.
        TfmCached.SetAsLastSibling();

        // https://fogbugz.unity3d.com/default.asp?754012_rubpg8alefhqjlp5
        // http://answers.unity3d.com/questions/591487/enabling-scrollview-spawns-content-partially-offs.html
        // http://forum.unity3d.com/threads/make-layoutrebuilder-immediately-redraw-kind-of.298959/#post-2100136
        // http://forum.unity3d.com/threads/make-layoutrebuilder-immediately-redraw-kind-of.298959/
        // http://answers.unity3d.com/questions/1133109/why-does-scroll-rect-scroll-to-bottom-on-enable.html
        // http://docs.unity3d.com/ScriptReference/Canvas.InvokeOnPreCanvasRectTransformChanges.html
        UGUIDirector<Director>.Instance.StartCoroutine(CoTrickFromScrollRect());
    }

    /// <summary>
    /// Waits one frame after activation, then hooks the next canvas render, so the opening work
    /// runs after newly enabled layouts have had a frame to rebuild.
    /// </summary>
    IEnumerator CoTrickFromScrollRect()
    {
        isActivating = true;
        yield return null;
        UnityEngine.Canvas.willRenderCanvases += HandleOnCanvasActivated;
    }

    protected virtual void HandleOnCanvasActivated()
    {
        // Unsubscribing first makes the handler run only once per open.
        UnityEngine.Canvas.willRenderCanvases -= HandleOnCanvasActivated;
        // Layout is forced up to date before UpdateAnchorAll, because the anchor fit reads world
        // corners that depend on it.
        Canvas.ForceUpdateCanvases();
        UGUIRoot.Instance.UpdateBannerStatus(UncleBill.IsRich);

        isActivating = false;

        UnlockImpl();

        UpdateAnchorAll();

        // OnEnterView runs only after the unlock and the anchor fit, and it receives the parameter
        // stored by Open.
        OnEnterView(_storedOpenParameter);
    }

    public virtual bool Close(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose = null)
    {
        // Always returns true; the work runs as a coroutine on the Director.
        UGUIDirector<Director>.Instance.StartCoroutine(CoClose(parameter, onClose));
        return true;
    }

    protected virtual IEnumerator CoClose(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose)
    {
        LockImpl();
        
        // The stack is cleared before the out-transition, so the blur transition peeks at the view
        // being revealed rather than the closing one.
        ClearStack(parameter);

        yield return UGUIDirector<Director>.Instance.StartCoroutine(CoTransitionOut());

        ProcessClose(parameter);

        // currentHandler is now the revealed view that ClearStack set, and it was locked when this
        // view opened.
        if (currentHandler != null && currentHandler != this)
        {
            currentHandler.UnlockImpl();
        }

        if (onClose != null)
        {
            // The onClose passed to Close always receives null, whereas the callback stored by
            // Open receives the close parameter.
            onClose(null);
        }
    }

    /// <summary>
    /// Removes this view and keeps every entry above it in its order. For example, with A, B, C
    /// from bottom to top, closing B moves C aside, drops B and pushes C back, giving A, C with C
    /// as current. If this view is not in the stack, everything is restored unchanged. If the stack
    /// ends up empty, currentHandler is left as it was.
    /// </summary>
    protected virtual void ClearStack(UGUIRoot.Parameter parameter)
    {
        Stack<UGUIViewController> tempStack = new Stack<UGUIViewController>();
        while (canvasViewStack.Count > 0)
        {
            UGUIViewController popped = canvasViewStack.Pop();
            if (popped == this)
            {
                break;
            }
            tempStack.Push(popped);
        }
        while (tempStack.Count > 0)
        {
            canvasViewStack.Push(tempStack.Pop());
        }
        if (canvasViewStack.Count > 0)
        {
            currentHandler = canvasViewStack.Peek();
            currentHandler.AssignMe();
        }
    }

    protected virtual void ProcessClose(UGUIRoot.Parameter parameter)
    {
        // The canvases are disabled and OnLeaveView runs before the game object itself is
        // deactivated at the end.
        ActiveCanvas(sceneMainCanvas, false);
        if (sceneSubCanvasArray != null)
        {
            Array.ForEach(sceneSubCanvasArray, (subCanvas) =>
            {
                ActiveCanvas(subCanvas, false);    
            });
        }

        OnLeaveView();

        if (_storedCloseCallback != null) _storedCloseCallback(parameter);

        ActiveObject = false;
    }
    
    /// <summary>
    /// Sets the matching static "current" pointer by checking base classes in order: scene, popup,
    /// then overlay; the first match wins, and other types set nothing.
    /// </summary>
    void AssignMe()
    {
        Type type = this.GetType();
        if (type.IsSubclassOf(typeof(UGUIScene)))
        {
            UGUIScene.currentScene = this as UGUIScene;
        }
        else if (type.IsSubclassOf(typeof(UGUIPopup)))
        {
            UGUIPopup.currentPopup = this as UGUIPopup;
        }
        else if (type.IsSubclassOf(typeof(UGUIOverlay)))
        {
            UGUIOverlay.currentOverlay = this as UGUIOverlay;
        }
    }

    [ContextMenu("Update Anchor")]
    public void UpdateAnchorAll()
    {
        // For each band, the top edge is the top rect's bottom-left corner (world corner 0) and
        // the bottom edge is the bottom rect's top-left corner (corner 1). Each center rect is
        // moved to the band's midpoint and scaled by band height divided by its current height.
        // For example, a band 300 tall and a center 400 tall at scale 1 give 0.75. A band 500 tall
        // would give 1.25, which exceeds 1, so the scale resets to one instead. Calling it again
        // on a fitted rect finds a factor of 1 and leaves it as it is.
        CBUtility.SafeArrayForEach(centerScalerArray,
                (AnchorTriplePair scaler) =>
                {
                   
                   
                	Vector3[] nodeCornerArrayTop = new Vector3[4];
                	Vector3[] nodeCornerArrayBottom = new Vector3[4];
                	Vector3[] nodeCornerArrayCenter = new Vector3[4];
                
                	// A triple missing its top, its bottom or its center array is skipped without
                	// changes.
                	if (scaler.rtfmTop == null || scaler.rtfmBottom == null || scaler.rtfmCenterArray == null) {
                        return ;
                    }

                    scaler.rtfmTop.GetWorldCorners(nodeCornerArrayTop);
                    scaler.rtfmBottom.GetWorldCorners(nodeCornerArrayBottom);

                    for (int i = 0, len = scaler.rtfmCenterArray.Length; i < len; ++i)
                    {
                        RectTransform center = scaler.rtfmCenterArray[i];
                        scaler.rtfmCenterArray[i].GetWorldCorners(nodeCornerArrayCenter);

                        float topY = nodeCornerArrayTop[0].y;
                        float bottomY = nodeCornerArrayBottom[1].y;
                        float centerTopY = nodeCornerArrayCenter[1].y;
                        float centerBottomY = nodeCornerArrayCenter[0].y;

                        float realHeight = topY - bottomY;
                        float originalHeight = centerTopY - centerBottomY;

                        if (originalHeight == 0f)
                        {
                            originalHeight = 0.0001f;
                        }

                        float scale = realHeight / originalHeight;

                        center.position = CBUtility.SetY(center.position, (topY + bottomY) * 0.5f);
                        if (center.localScale.y * scale > 1f)
                        {
                            center.localScale = Vector3.one;
                        }
                        else
                        {
                            // Only x and y are multiplied, and z is forced to 1.
                            center.localScale = new Vector3(center.localScale.x * scale, center.localScale.y * scale, 1f);
                        }
                    }

                    
                });
    }

    

    /// <summary>
    /// Returns null for overlay canvases. For camera-based canvases it returns worldCamera, which
    /// can itself be null when none is assigned.
    /// </summary>
    public Camera GetCameraByCanvas(Canvas targetCanvas)
    {
        if (targetCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            return null;
        }
        else
        {
            return targetCanvas.worldCamera;
        }
    }

    public Camera sceneMainCamera
    {
        get
        {
            return this.GetCameraByCanvas(this.sceneMainCanvas);
        }
    }

    public virtual void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        GameObject[] objects = GetGoogleOnlyObjectArray();
        // Google-only objects are active on Android devices and in the editor, Apple-only objects
        // on iOS devices, and editor-only objects only in the editor.
        CBUtility.SafeArrayForEach(objects, (obj) => { CBUtility.SetActiveOptimizely(obj, DefineHelper.IsAndroidDevice || DefineHelper.IsEditor); });

        objects = GetAppleOnlyObjectArray();
        CBUtility.SafeArrayForEach(objects, (obj) => { CBUtility.SetActiveOptimizely(obj, DefineHelper.IsIOSDevice); });

        objects = GetEditorOnlyObjectArray();
        CBUtility.SafeArrayForEach(objects, (obj) => { CBUtility.SetActiveOptimizely(obj, DefineHelper.IsEditor); });

        PriveLio.Diagnostics.Debugger.Log("Enter View : " + ObjCached.name);
    }
    
    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnChangedScreenAspect()
    {
        
    }

    protected IEnumerator CoTransitionIn()
    {
        // Returns the transition's enumerator without running it; CoOpen starts it on the Director
        // and waits. GetTransitionInType is consulted only on the first call, because the
        // transition object is then reused.
        if (_transitionIn == null) _transitionIn = UGUITransitionBase.Create(this.GetTransitionInType());

        return _transitionIn.CoTranslateIn(this);
    }

    protected IEnumerator CoTransitionOut()
    {
        if (_transitionOut == null) _transitionOut = UGUITransitionBase.Create(this.GetTransitionOutType());

        return _transitionOut.CoTranslateOut(this);
    }
    
    /// <summary>
    /// Both defaults select the empty transition, which just waits one frame.
    /// </summary>
    public virtual UGUITransitionBase.TransitionType GetTransitionInType()
    {
        return UGUITransitionBase.TransitionType.NONE;
    }

    public virtual UGUITransitionBase.TransitionType GetTransitionOutType()
    {
        return UGUITransitionBase.TransitionType.NONE;
    }

    /// <summary>
    /// Static, so it covers the whole process rather than each controller.
    /// </summary>
    static bool hasEnteredFirstScene = false;

}

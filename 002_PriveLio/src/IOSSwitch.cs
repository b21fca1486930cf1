/*
 * Drives a draggable on/off switch. Pressing widens the handle and hides the front background.
 * Dragging more than 0.3 world units sideways sets the state by which side of the switch the
 * pointer is on, and releasing shrinks the handle back. A state change tweens the handle to its
 * wide position, re-anchors it to the matching edge at its small position and tweens the back
 * colour.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class IOSSwitch : tk2dUIBaseItemControl {
	
	public bool canButtonBeHeldDown = true;
	[SerializeField] private bool useOnReleaseInsteadOfOnUp = true;

	public Color frontBgColor = Color.white;

	public bool showOffScaleTween = true;

	public float handlerMovingTweenSec = 0.2f;
	public float handlerOffsetX = 0.1f;

	private const float SCALE_UP_TWEEN_MULTIPLE = 8;
	private const float ANIMATION_SEC = 0.15f;

	/// <summary>
	/// Only one ScaleTween coroutine runs at a time; a press or release during a run just replaces
	/// its start and target sizes, which the coroutine reads every frame.
	/// </summary>
	private bool internalTweenInProgress = false;
	private float tweenTimeElapsed = 0;

	public tk2dSprite bgFront = null;
	public tk2dSprite bgBack = null;
	public tk2dSlicedSprite handler = null;
    public bool useOnOverlay = false;
    
    private Camera cam;

	public Color bgBackOffColor = Color.gray;
	public Color bgBackOnColor = new Color(76/255f, 215/255f, 100/255f, 1f);

	/// <summary>
	/// OUTOFSCREEN_POS marks that no drag start is recorded; GetSwitchState records the first
	/// pointer position of a press and ButtonUp clears it.
	/// </summary>
	Vector3 startTouchPos = OUTOFSCREEN_POS;
	private static readonly Vector3 OUTOFSCREEN_POS = Vector3.one * -9999;

	private tk2dBaseSprite.Anchor anchorML = tk2dBaseSprite.Anchor.MiddleLeft;
	private tk2dBaseSprite.Anchor anchorMR = tk2dBaseSprite.Anchor.MiddleRight;

	// cache
	private Vector2 handlerSmallSize;
	private Vector2 handlerWideSize;
	private Vector2 tweenTargetScale;
	private Vector2 tweenStartingScale;
	private Vector3 handlerPos;

	/// <summary>
	/// A press tweens the handle over this duration and a release over eight times it, so 0.05 then
	/// 0.4 seconds; the underscored field holds the duration ScaleTween is currently using.
	/// </summary>
	private float handlerScaleTweenSec = 0.05f;
	private float _handlerScaleTweenSec = 0.05f;

	public bool UseOnReleaseInsteadOfOnUp {
		get { return useOnReleaseInsteadOfOnUp; }
	}

	private Tweener tweener = null;

	private bool isOn;
	/// <summary>
	/// Writes are ignored while the handle position tween is still running or when the value is
	/// unchanged, so a drag across the centre mid-animation only takes effect once the tween
	/// completes.
	/// </summary>
	public bool IsOn {
		set{
			if (tweener == null || tweener.isComplete){
				if (value != isOn){
					isOn = value;
					AnimateSwitchHandler(isOn);
				}
			}
		}
		get {
			return isOn;
		}
	}

	private bool _isPressed = false;

	/// <summary>
	/// Runs before OnEnable, which relies on handlerSmallSize measured here.
	/// </summary>
	private void Awake(){
		InitData();
	}
	
	private void Start(){
        if (useOnOverlay)
        {
            Debugger.Assert(Scene.TopOverlayCamera != null, "You don't have Overlay Camera.");
            cam = Scene.TopOverlayCamera;            
        }
        else if (Scene.CurrentPopup() != null)
        {
            cam = Scene.PopupCamera;
        }
        else if (Scene.CurrentScene() != null)
        {
            cam = Scene.SceneCamera;
        }

	}

	private void Update () {
		TrackingTouchForSwitch();
	}

	/// <summary>
	/// If the object was deactivated mid-tween, the coroutine stopped without clearing
	/// internalTweenInProgress; resetting it here lets the next press start a new one.
	/// </summary>
	private void OnEnable() {
		if (uiItem) {
			uiItem.OnDown += ButtonDown;
			if (canButtonBeHeldDown) {
				if (useOnReleaseInsteadOfOnUp) {
					uiItem.OnRelease += ButtonUp;
				}
				else {					
					uiItem.OnUp += ButtonUp;
				}
			}
		}
		internalTweenInProgress = false;
		tweenTimeElapsed = 0.0f;
		handler.dimensions = handlerSmallSize;
	}	

	/// <summary>
	/// Unsubscribes using the same flags as OnEnable, so canButtonBeHeldDown and the release
	/// setting should only change while disabled, or the attached handler is not the one removed.
	/// </summary>
	private void OnDisable() {
		if (uiItem) {			
			uiItem.OnDown -= ButtonDown;
			if (canButtonBeHeldDown) {
				if (useOnReleaseInsteadOfOnUp) {
					uiItem.OnRelease -= ButtonUp;
				}
				else {					
					uiItem.OnUp -= ButtonUp;
				}
			}
		}
	}

	/// <summary>
	/// The handle snaps to its small size and then widens to 1.2 times its width, while bgFront
	/// shrinks to zero scale.
	/// </summary>
	private void ButtonDown() {
		_isPressed = true;

		_handlerScaleTweenSec = handlerScaleTweenSec;
		if (_handlerScaleTweenSec <= 0)
			handler.dimensions = handlerWideSize;
		else {
			handler.dimensions = handlerSmallSize;
			tweenTargetScale = handlerWideSize;
			tweenStartingScale = handler.dimensions;
			if (!internalTweenInProgress) {
				StartCoroutine(ScaleTween());
				internalTweenInProgress = true;
			}			
		}

		AnimateBgFrontToDownSize(true);
	}

	/// <summary>
	/// The handler's sendMessageTarget, cleared during a drag, is restored here, and bgFront only
	/// regrows when the switch ends off, so it stays hidden while on.
	/// </summary>
	private void ButtonUp() {
		_isPressed = false;
		startTouchPos = OUTOFSCREEN_POS;

		FixHandlerColliderBounds();

		tk2dUIItem handlerItem = handler.GetComponent<tk2dUIItem>();
		// back to default send message target
		handlerItem.sendMessageTarget = this.gameObject;

		_handlerScaleTweenSec = handlerScaleTweenSec * SCALE_UP_TWEEN_MULTIPLE;
		// With a zero duration the handle is placed directly at rest: right-anchored at
		// +handlerSmallPosX when on, left-anchored at the negative when off.
		if (_handlerScaleTweenSec <= 0) {
			handler.dimensions = handlerSmallSize;
			handler.anchor = IsOn ? anchorMR : anchorML;
			Vector3 pos = handlerPos;
			pos.x = IsOn ? handlerSmallPosX : -handlerSmallPosX;
			handler.transform.localPosition = pos;
		}
		else {
			tweenTargetScale = handlerSmallSize;
			tweenStartingScale = handler.dimensions;
			if (!internalTweenInProgress) {
				StartCoroutine(ScaleTween());
				internalTweenInProgress = true;
			}
		}

		if (!IsOn)
			AnimateBgFrontToDownSize(false);
	}

	/// <summary>
	/// Setting the field to the opposite value first makes the IsOn setter see a change and
	/// animate; completing the tween with id iOSSwitch then jumps the handle to its final place
	/// without visible motion.
	/// </summary>
	public void InitWithOnState(bool enable = false) {
		isOn = !enable;
		IsOn = enable;
		AnimateBgFrontToDownSize(enable);
		HOTween.Complete("iOSSwitch");
	}

	/// <summary>
	/// Unlike the IsOn setter, this animates even while an earlier handle tween is still running.
	/// </summary>
	public void Switch() {
		isOn = !isOn;

		AnimateSwitchHandler(isOn);
	}

	private void TrackingTouchForSwitch() {
		if (_isPressed) {
			SWITCH_STATE switchState = GetSwitchState();
			if (IsOn && switchState == SWITCH_STATE.ON) {
				return;
			}
			if (!IsOn && switchState == SWITCH_STATE.OFF) {
				return;
			}
			switch (switchState) {
			case SWITCH_STATE.NOTHING:
				break;
			case SWITCH_STATE.ON:
				IsOn = true;
				break;
			case SWITCH_STATE.OFF:
				IsOn = false;
				break;
			}
		}
	}

	private enum SWITCH_STATE { NOTHING, ON, OFF }


	private SWITCH_STATE GetSwitchState() {

        if (cam == null)
        {
            if (useOnOverlay)
            {
                Debugger.Assert(Scene.TopOverlayCamera != null, "You don't have Overlay Camera.");
                cam = Scene.TopOverlayCamera;
            }
            else if (Scene.CurrentPopup() != null)
            {
                cam = Scene.PopupCamera;
            }
            else if (Scene.CurrentScene() != null)
            {
                cam = Scene.SceneCamera;
            } 
        }

        Vector3 currentTouchPos = cam.ScreenToWorldPoint(Input.mousePosition);
		if (startTouchPos == OUTOFSCREEN_POS) {	// initializing for the beginning
			startTouchPos = currentTouchPos;
		}

		float TOUCH_POSITION_LENIENCY_SIZE = 0.3f;

		/*
		 * The touch has to move further than the leniency size from where it started
		 * before it counts. After that, the side of the switch's center the touch is on
		 * decides whether the switch goes ON or OFF.
		 */

		if (Mathf.Abs(currentTouchPos.x - startTouchPos.x) > TOUCH_POSITION_LENIENCY_SIZE) {
			// Example: a press starting at x 1.0 that moves to 1.35 passes the 0.3 leniency; with
			// the switch at x 1.2, 1.35 - 1.2 > 0 gives ON.
			if (currentTouchPos.x - transform.position.x > 0) {
				tk2dUIItem handlerItem = handler.GetComponent<tk2dUIItem>();
				// drain it of its send message target, because it'll look jumpy when it tweens back to see this variable
				handlerItem.sendMessageTarget = null;
				return SWITCH_STATE.ON;
			}
			else if (currentTouchPos.x - transform.position.x < 0) {
				tk2dUIItem handlerItem = handler.GetComponent<tk2dUIItem>();
				// drain it of its send message target, because it'll look jumpy when it tweens back to see this variable
				handlerItem.sendMessageTarget = null;
				return SWITCH_STATE.OFF;
			}
			else {
				return SWITCH_STATE.NOTHING;
			}
		}
		else {
			return SWITCH_STATE.NOTHING;
		}
	}



	private void AnimateBgFrontToDownSize(bool state) {
		if (!showOffScaleTween) {
			return;
		}

		Vector3 scale = state ? Vector3.zero : Vector3.one;
		TweenParms tweenParms = new TweenParms().
			Prop("localScale", scale).
				Ease(EaseType.EaseOutQuad);

		HOTween.To(bgFront.transform, 0.3f, tweenParms);
	}

	/// <summary>
	/// The handle first tweens to plus or minus handlerWidePosX under its current anchor. On
	/// completion the anchor flips to the matching edge and the position jumps to plus or minus
	/// handlerSmallPosX in the same step. The collider is then recentred, because the anchor moved
	/// the drawn sprite.
	/// </summary>
	private void AnimateSwitchHandler(bool _isOn) {
		Vector3 pos = handlerPos;
		pos.x = _isOn ? handlerWidePosX : -handlerWidePosX;
		TweenParms tweenParms = new TweenParms().
				Prop("localPosition", pos).
				Id("iOSSwitch").
				Ease(EaseType.EaseInOutQuad).
				OnStart(() => {
					FixHandlerColliderBounds();
				}).
				OnComplete(() => {
					handler.anchor = _isOn ? anchorMR : anchorML;
					pos.x = _isOn ? handlerSmallPosX : -handlerSmallPosX;
					handler.transform.localPosition = pos;

					FixHandlerColliderBounds();
				});
		tweener = HOTween.To(handler.transform, handlerMovingTweenSec, tweenParms);

		tweenParms = new TweenParms().
				Prop("color", _isOn ? bgBackOnColor : bgBackOffColor).
				Ease(EaseType.EaseInOutQuad);
		HOTween.To(bgBack, ANIMATION_SEC, tweenParms);
	}

    /// <summary>
    /// Sets the BoxCollider centre to the offset between the renderer's bounds centre and the
    /// transform, keeping touches on the sprite after anchor or size changes.
    /// </summary>
    private void FixHandlerColliderBounds() {
		Vector3 diff = handler.gameObject.GetComponent<Renderer>().bounds.center;
		diff -= handler.transform.position;
		handler.GetComponent<BoxCollider>().center = diff;
	}


	/// <summary>
	/// Lerps dimensions by elapsed time over duration using tk2dUITime.deltaTime. When
	/// canButtonBeHeldDown is false no release event is subscribed, so reaching the target
	/// immediately starts a run back to the small size.
	/// </summary>
	private IEnumerator ScaleTween() {

		tweenTimeElapsed = 0;
		while (tweenTimeElapsed < _handlerScaleTweenSec) {
			handler.dimensions = Vector2.Lerp(tweenStartingScale, tweenTargetScale, tweenTimeElapsed / _handlerScaleTweenSec);
			yield return null;
			tweenTimeElapsed += tk2dUITime.deltaTime;
		}
		handler.dimensions = tweenTargetScale;
		internalTweenInProgress = false;

		if (!canButtonBeHeldDown) {
			if (_handlerScaleTweenSec <= 0)
				handler.dimensions = handlerSmallSize;
			else {
			tweenTargetScale = handlerSmallSize;
			tweenStartingScale = handler.dimensions;
			StartCoroutine(ScaleTween());
			internalTweenInProgress = true;				
			}

		}
	}

    private float handlerWidePosX;
    private float handlerSmallPosX;

	private void InitData() {

		float handlerWidth = Scene.GetRenderBound(handler.gameObject).size.x;
		float bgBackWidth = Scene.GetRenderBound(bgBack.gameObject).size.x;

		handlerPos = handler.transform.localPosition;

		// Example: a bgBack width of 2.0, a handle width of 0.5 and an offset of 0.1 give a wide X
		// of 2.0 - 1.0 - 0.2 = 0.8 and a small X of 2.0 - 0.5 - 0.1 = 1.4.
		handlerWidePosX = bgBackWidth - handlerWidth * 2 - Mathf.Abs(handlerOffsetX) * 2;

		handlerSmallPosX = bgBackWidth - handlerWidth - handlerOffsetX;

		bgFront.gameObject.SetActive(showOffScaleTween);
		handlerSmallSize = handler.dimensions;
		handlerWideSize = new Vector2(handler.dimensions.x * 1.2f, handler.dimensions.y);
		tweenTargetScale = handler.dimensions;
		tweenStartingScale = handler.dimensions;
	}

	/// <summary>
	/// Takes effect only at the next OnEnable, which is where the release or up event is chosen.
	/// </summary>
	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) {
		useOnReleaseInsteadOfOnUp = state;
	}

}

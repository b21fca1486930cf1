/*
 * Drives a black full-screen overlay image through HOTween color tweens, and toggles a
 * busy-message panel with the device activity indicator. Only one fade tween lives at a time: a
 * new fade first completes the running one, so the overlay snaps to that tween's end before
 * heading to the new target. A negative duration skips tweening and sets the color directly.
 * Indicator setup runs lazily, once, on the first show or hide call.
 */
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

public class UGUIAlwaysOnHandler : CachedMonoBehaviour {

    public Canvas overlayCanvas;
    public RectTransform rtfmStretchedOverlay;
    /// <summary>
    /// Found in Awake, so fades called before Awake have no image to change.
    /// </summary>
    private Image sprStretchedOverlay;
    public Canvas cameraSpaceCanvas;
    public RectTransform rtfmStretchedCameraSpace;
    public Button btnStretchedCameraSpace;
    public Image sprStretchedCameraSpace;

    [Header("Indicator")]
    public GameObject objIndicatorRoot;
    public RectTransform rtfmIndicatorText;
    public Text lblIndicator;
    private bool __isInitializedIndicator;

    Tweener fadeTweener;

    void Awake () {
        sprStretchedOverlay = rtfmStretchedOverlay.GetComponent<Image> ();
    }

    public void FadeIn (float duration) {
        if (fadeTweener != null) {
            fadeTweener.Complete ();
            fadeTweener = null;
        }
        // Only a negative duration skips the tween; zero still builds a zero-length tween.
        if (duration < 0f) {
            sprStretchedOverlay.color = new Color (0f, 0f, 0f, 0f);
            return;
        }
        // Alpha 0 makes the overlay fully transparent, revealing the scene beneath.
        TweenParms tp = new TweenParms ().Prop ("color", new Color (0f, 0f, 0f, 0f));
        fadeTweener = HOTween.To (sprStretchedOverlay, duration, tp);
    }

    public void FadeOut (float duration) {
        if (fadeTweener != null) {
            fadeTweener.Complete ();
            fadeTweener = null;
        }
        if (duration < 0f) {
            sprStretchedOverlay.color = new Color (0f, 0f, 0f, 1f);
            return;
        }
        TweenParms tp = new TweenParms ().Prop ("color", new Color (0f, 0f, 0f, 1f));
        fadeTweener = HOTween.To (sprStretchedOverlay, duration, tp);
    }

    private void InitializeIndicator () {
        if (__isInitializedIndicator) {
            return;
        }
        __isInitializedIndicator = true;

        // Centred pivot, set once before the first message appears.
        rtfmIndicatorText.pivot = Vector2.one * 0.5f;
        Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
    }

    public void ShowIndicatorWithMessage (string message, bool showIndicator = true) {
        InitializeIndicator ();

        CBUtility.SetActiveOptimizely (objIndicatorRoot, true);
        lblIndicator.text = message;
        if (showIndicator) {
            Handheld.StartActivityIndicator ();
        }
    }

    public void HideINdicatorWithMessage () {
        InitializeIndicator ();

        CBUtility.SetActiveOptimizely (objIndicatorRoot, false);
        // Stopped even when the message was shown without the spinner.
        Handheld.StopActivityIndicator ();
    }
}

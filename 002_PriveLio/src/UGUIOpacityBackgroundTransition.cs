/*
 * Tweens the view's backCurtain image color to translucent black when a view opens, and to fully
 * transparent when it closes. Each direction takes 0.5 seconds and waits that long.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class UGUIOpacityBackgroundTransition : UGUITransitionBase
{
    #region implemented abstract members of UGUITransitionBase
    /// <summary>
    /// Holds the last tween this transition started. A new tween first completes it, snapping to
    /// its end color, so two tweens never drive the same color at once.
    /// </summary>
    Tweener __tweener;
    public override IEnumerator CoTranslateIn(UGUIViewController viewController)
    {
        const float duration = 0.5f;

        if (__tweener != null)
        {
            __tweener.Complete();
            __tweener = null;
        }

        // Alpha 200/255 is about 0.78.
        Color to = new Color(0f, 0f, 0f, 200f/255f);
        
        __tweener = HOTween.To(viewController.backCurtain, duration, "color", to);
        yield return new WaitForSeconds(duration);
    }

    public override IEnumerator CoTranslateOut(UGUIViewController viewController)
    {
        const float duration = 0.5f;

        if (__tweener != null)
        {
            __tweener.Complete();
            __tweener = null;
        }

        Color to = new Color(0f, 0f, 0f, 0f);

        __tweener = HOTween.To(viewController.backCurtain, duration, "color", to);
        yield return new WaitForSeconds(duration);
    }

    public override TransitionType Type
    {
        get
        {
            return TransitionType.OPACITY_BACKGROUND;
        }
    }
    #endregion
}

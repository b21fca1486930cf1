/*
 * Fades through the root's always-on handler, calling FadeIn when a view opens and FadeOut when
 * one closes. Each coroutine then waits the same 0.5 seconds.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class UGUIFadeTransition : UGUITransitionBase
{
    #region implemented abstract members of UGUITransitionBase

    public override IEnumerator CoTranslateIn(UGUIViewController viewController)
    {
        const float duraiton = 0.5f;
        UGUIRoot.Instance.alwaysOnHandler.FadeIn(duraiton);
        // Waiting the full duration makes CoOpen continue only after the fade has had its time.
        yield return new WaitForSeconds(duraiton);
    }

    public override IEnumerator CoTranslateOut(UGUIViewController viewController)
    {
        const float duraiton = 0.5f;
        UGUIRoot.Instance.alwaysOnHandler.FadeOut(duraiton);
        // CoClose calls ProcessClose only after this wait, so the view's canvases stay enabled
        // during the fade-out.
        yield return new WaitForSeconds(duraiton);
    }

    public override TransitionType Type
    {
        get
        {
            return TransitionType.FADE;
        }
    }
    #endregion
}

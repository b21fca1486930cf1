/*
 * Transition that has no visual effect: each coroutine yields once, so it ends after one frame,
 * and Type reports NONE. The factory also returns this class for any unlisted type.
 */
using System;
using System.Collections;
using UnityEngine;

public class UGUIEmptyTransition : UGUITransitionBase
{
    #region implemented abstract members of UGUITransitionBase

    public override IEnumerator CoTranslateIn(UGUIViewController viewController)
    {
        // Do nothing
        yield return null;
    }

    public override IEnumerator CoTranslateOut ( UGUIViewController viewController )
    {
        // Do nothing
        yield return null;

    }

    public override TransitionType Type
    {
        get
        {
            return TransitionType.NONE;
        }
    }

    #endregion
}

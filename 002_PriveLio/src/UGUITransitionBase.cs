/*
 * Defines the transition kinds and the factory that maps each kind to its class. Subclasses
 * provide coroutines that run when a view opens or closes, and report their own kind.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public abstract class UGUITransitionBase
{
    public enum TransitionType
    {
        NONE,
        BLUR,
        FADE,
        OPACITY_BACKGROUND
    };

    /// <summary>
    /// Returns a new instance on every call. Any value outside the four listed cases falls back to
    /// the empty transition, never null.
    /// </summary>
    public static UGUITransitionBase Create(TransitionType type)
    {
        switch (type)
        {
            case TransitionType.NONE: return new UGUIEmptyTransition();
            case TransitionType.BLUR: return new UGUIBlurTransition();
            case TransitionType.FADE: return new UGUIFadeTransition();
            case TransitionType.OPACITY_BACKGROUND: return new UGUIOpacityBackgroundTransition();
            default:
                return new UGUIEmptyTransition();
        }
    }

    /// <summary>
    /// Each subclass returns the enum value that Create maps to it.
    /// </summary>
    public abstract TransitionType Type { get; }

    public abstract IEnumerator CoTranslateIn(UGUIViewController viewController);
    public abstract IEnumerator CoTranslateOut(UGUIViewController viewController);
}

/*
 * Uses HOTween to grow the object to hoverScale while pressed and to return it to the scale
 * captured in Initialize on release. Each hover call first kills any running tween, so at most one
 * scale tween is live. OnComplete clears tweener, so IsTweening then reports false.
 */
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Button class for control selecting event.
/// </summary>
public class UButtonScale : UButton
{
    private Tweener     tweener;
    /// <summary>
    /// Captured once in Initialize, which UButton.Awake calls. OnDisable snaps back to it, so a
    /// disabled button never stays enlarged.
    /// </summary>
    private Vector3     orgScale;

    public Vector3      hoverScale = Vector3.one * 1.1f;
    public float        tweenDuration = 0.1f;

    protected override void Initialize()
    {
        orgScale = transform.localScale;
    }

    private void OnDisable()
    {
        if( IsTweening() )
        {
            HOTween.Kill( tweener );
            tweener = null;
        }

        transform.localScale = orgScale;
    }

    protected override void OnHoverOver()
    {
        if( IsTweening() )
        {
            HOTween.Kill( tweener );
            tweener = null;
        }

        // No tween starts when the object is already at the target, for example on a second press
        // after the grow has finished.
        if( transform.localScale != hoverScale )
        {
            var param = new TweenParms()
                .Prop( "localScale", hoverScale )
                .OnComplete( () =>
                {
                    tweener = null;					
                } );
            
            tweener = HOTween.To( transform, tweenDuration, param );
        }

    }

    protected override void OnHoverOut()
    {
        if( IsTweening() )
        {
            HOTween.Kill( tweener );
            tweener = null;
        }

        if( transform.localScale != orgScale )
        {
            var param = new TweenParms()
                .Prop( "localScale", orgScale )
                .OnComplete( () =>
                {
                    tweener = null;					
                } );
            
            tweener = HOTween.To( transform, tweenDuration, param );
        }
    }

    private bool IsTweening()
    {
        if( tweener == null )
            return false;

        // A non-null tweener may already be destroyed by HOTween; only a live one needs killing.
        return !tweener.destroyed;
    }
}

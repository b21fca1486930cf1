/*
 * Slides a list of UI rect transforms onto the screen when a popup opens and off it when the popup
 * closes, using HOTween sequences. CoShowAnimation first runs Initialize, which records each
 * target's anchoredPosition and a screen size measured in the targets' parent units. AnimateShow
 * puts the targets back at those positions and tweens each one in from an offset one screen height
 * or width away. AnimateClose tweens them out to such an offset and then deactivates them. Tweens
 * are appended to a single sequence, so targets move one after another, and each new show or close
 * kills the previous sequence. The coroutine wrappers end only when the sequence's completion
 * callback has fired.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class UGUIPopupAnimation : UGUIAnimationHandler
{
    /// <summary>
    /// The sequence that is currently playing. Each AnimateShow and AnimateClose call kills it and
    /// replaces it, so a show and a close never move the targets at the same time.
    /// </summary>
    private Sequence __lastSequence;

    [SerializeField]
    private PopupDirection showDirection;
    
    [SerializeField]
    private PopupDirection closeDirection;

    public enum PopupDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
        RANDOM,
    }

    public PopupDirection ShowDirection
    {
        get
        {
            return showDirection;
        }
        set
        {
            showDirection = value;
        }
    }

    public PopupDirection CloseDirection
    {
        get
        {
            return closeDirection;
        }
        set
        {
            closeDirection = value;
        }
    }

    [SerializeField]
    float showDuration = 0.7f;

    public float ShowDuration
    {
        get
        {
            return showDuration;
        }
        set
        {
            showDuration = value;
        }
    }

    [SerializeField]
    float closeDuration = 0.3f;
    
    public float CloseDuration
    {
        get
        {
            return closeDuration;
        }
        set
        {
            closeDuration = value;
        }
    }
    
    [SerializeField]
    EaseType showEase = EaseType.EaseInOutElastic;

    public EaseType ShowEase
    {
        get
        {
            return showEase;
        }
        set
        {
            showEase = value;
        }
    }

    [SerializeField]
    EaseType closeEase = EaseType.EaseInElastic;
    
    public EaseType CloseEase
    {
        get
        {
            return closeEase;
        }
        set
        {
            closeEase = value;
        }
    }
    
    Vector2 screenSize;

    /// <summary>
    /// Targets animate in list order, each one starting after the previous tween in the sequence
    /// ends. originalPosList is kept parallel to this list by index.
    /// </summary>
    [Header("start in order")]
    public List<RectTransform> rtfmTargetList = new List<RectTransform>();

    const float timeAdjustment = 0.625f;

    /// <summary>
    /// Passed to Ease for the show tween, together with 0.8. With the default showDuration of 0.7
    /// it is 0.7 * 0.625 = 0.4375.
    /// </summary>
    private float AdjustedShowTime
    {
        get
        {
            return showDuration * timeAdjustment;
        }
    }

    /// <summary>
    /// Passed to Ease for the close tween. With the default closeDuration of 0.3 it is 0.3 + 0.3 *
    /// 0.625 = 0.4875.
    /// </summary>
    private float AdjustedCloseTime
    {
        get
        {
            return closeDuration + closeDuration * timeAdjustment;
        }
    }

    /// <summary>
    /// The order matters: GetRandomDestination scales indexes 0 and 1 by screen height and indexes
    /// 2 and 3 by screen width.
    /// </summary>
    Vector2[] directions = {
        Vector2.up,
        Vector2.down,
        Vector2.left,
        Vector2.right,
    };

    /// <summary>
    /// Rest positions recorded by Initialize, indexed the same way as rtfmTargetList.
    /// </summary>
    List<Vector2> originalPosList = new List<Vector2>();

    bool __isInitialized = false;

    private void Initialize()
    {
        // Only the first call records positions. Later calls return at once, so changes made to
        // the targets' layout afterwards are not picked up.
        if (__isInitialized) return;
        __isInitialized = true;

        screenSize = GetScreenSize();

        // Dividing the canvas size by the parent's x scale gives the size in the targets' own
        // anchored units; for example, a 1080-wide canvas under a parent scale of 0.5 gives 2160.
        // At least one target is needed, because element 0 is read.
        screenSize /= rtfmTargetList[0].parent.localScale.x;

        originalPosList.Clear();
        for (int i = 0; i < rtfmTargetList.Count; i++)
        {
            originalPosList.Add(rtfmTargetList[i].anchoredPosition);
        }
    }

    public override IEnumerator CoShowAnimation()
    {
        Initialize();
        // Polls a flag once per frame that the completion callback sets. The coroutine therefore
        // ends only after the whole sequence and any deferred onComplete have run.
        bool isComplete = false;
        AnimateShow(() => 
        {
            isComplete = true;
        });
        while (isComplete == false)
        {
            yield return null;
        }
    }

    public override IEnumerator CoHideAnimation()
    {
        // Uses the same polling as CoShowAnimation. It does not call Initialize, so screenSize
        // comes from an earlier show.
        bool isComplete = false;

        AnimateClose(() => 
        {
            Debugger.Log("CoHideAnimation", "[DEBUG]", false);
            isComplete = true;
        });
        while (isComplete == false)
        {
            yield return null;
        }
    }
    
    public void AnimateShow(System.Action onComplete)
    {
        if (__lastSequence != null)
        {
            __lastSequence.Kill();
            __lastSequence = null;
        }

        // Puts every target back at its recorded rest position and activates it. A show that
        // follows a close therefore starts from the layout position, not from where the close left
        // the target.
        int index = 0;
        rtfmTargetList.ForEach(target => 
        {
            target.anchoredPosition = originalPosList[index++];
            CBUtility.SetActiveOptimizely(target.gameObject, true);
        });

        __lastSequence = new Sequence();
        var parms = new TweenParms();

        // HOTween.From starts each target at the given value and tweens it back to its current,
        // just-restored position. UP starts one screen height below and rises into place, and LEFT
        // starts on the right side. NONE adds no tweens, so the sequence holds only the callback.
        switch (showDirection)
        {
            case PopupDirection.NONE:
                break;
            case PopupDirection.UP:
                parms.Prop("anchoredPosition", Vector2.down * screenSize.y).Ease(showEase, 0.8f, AdjustedShowTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.From(target, showDuration, parms)); });
                break;
            case PopupDirection.DOWN:
                parms.Prop("anchoredPosition", Vector2.up * screenSize.y).Ease(showEase, 0.8f, AdjustedShowTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.From(target, showDuration, parms)); });
                break;
            case PopupDirection.LEFT:
                parms.Prop("anchoredPosition", Vector2.right * screenSize.x).Ease(showEase, 0.8f, AdjustedShowTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.From(target, showDuration, parms)); });
                break;
            case PopupDirection.RIGHT:
                parms.Prop("anchoredPosition", Vector2.left * screenSize.x).Ease(showEase, 0.8f, AdjustedShowTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.From(target, showDuration, parms)); });
                break;
            case PopupDirection.RANDOM:
                parms.Prop("anchoredPosition", GetRandomDestination()).Ease(showEase, 0.8f, AdjustedShowTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.From(target, showDuration, parms)); });
                break;
        }

        // Runs after the last appended tween. If the first target is still more than a tenth of
        // the screen diagonal from its rest position, onComplete is deferred through
        // TaskManager.DoNextFrame with a count of 2. For example, a 1080x1920 size has a magnitude
        // of about 2203, so any gap above about 220 units takes the deferred path.
        __lastSequence.AppendCallback((twpm)=> 
        {
            if(Vector2.Distance(rtfmTargetList[0].anchoredPosition, originalPosList[0]) > screenSize.magnitude * 0.1f)
            {
                Debugger.Log("FIXME : PopupAnimation Wait 2 frame", "[DEBUG]", true);
                TaskManager.DoNextFrame(()=>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }, 2);
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete();
                }                
            }
        });
        __lastSequence.Play();
    }
    
    public void AnimateClose(System.Action onComplete)
    {
        if (__lastSequence != null)
        {
            __lastSequence.Kill();
            __lastSequence = null;
        }

        __lastSequence = new Sequence();
        var parms = new TweenParms();

        // HOTween.To moves each target from wherever it is now to the offset. UP ends one screen
        // height up and LEFT ends one screen width to the left. With NONE, only the callback runs
        // and the targets stay in place until it deactivates them.
        switch (closeDirection)
        {
            case PopupDirection.NONE:
                break;
            case PopupDirection.UP:
                parms.Prop("anchoredPosition", Vector2.up * screenSize.y).Ease(closeEase, 0.8f, AdjustedCloseTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.To(target, closeDuration, parms)); });
                break;
            case PopupDirection.DOWN:
                parms.Prop("anchoredPosition", Vector2.down * screenSize.y).Ease(closeEase, 0.8f, AdjustedCloseTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.To(target, closeDuration, parms)); });
                break;
            case PopupDirection.LEFT:
                parms.Prop("anchoredPosition", Vector2.left * screenSize.x).Ease(closeEase, 0.8f, AdjustedCloseTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.To(target, closeDuration, parms)); });
                break;
            case PopupDirection.RIGHT:
                parms.Prop("anchoredPosition", Vector2.right * screenSize.x).Ease(closeEase, 0.8f, AdjustedCloseTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.To(target, closeDuration, parms)); });
                break;
            case PopupDirection.RANDOM:
                parms.Prop("anchoredPosition", GetRandomDestination()).Ease(closeEase, 0.8f, AdjustedCloseTime);
                rtfmTargetList.ForEach(target => { __lastSequence.Append(HOTween.To(target, closeDuration, parms)); });
                break;
        }

        // onComplete runs before the targets are deactivated, so the caller's handler still sees
        // them active.
        __lastSequence.AppendCallback((twpm)=> 
        {
            if (onComplete != null)
            {
                onComplete();
            }
            rtfmTargetList.ForEach(target =>
            {
                CBUtility.SetActiveOptimizely(target.gameObject, false);
            });
        });
        __lastSequence.Play();  
    }

    Vector2 GetScreenSize()
    {
        return UGUIViewController.CanvasRectSize;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so idx is 0 to 3. For example, idx 2
    /// gives Vector2.left * screenSize.x.
    /// </summary>
    Vector2 GetRandomDestination()
    {
        int idx = Random.Range(0, directions.Length);
        return directions[idx] * ((idx > 1) ? screenSize.x : screenSize.y);
    }
}

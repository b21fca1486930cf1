/*
 * Slides a popup's target object into place from off screen and back out again with HOTween, in
 * one of four fixed directions or a random one. Awake records the target's resting local position
 * and the world-space size of the camera view, and every slide is measured from these. Each
 * animation completes any sequence tagged with this component's instance id, so its callback still
 * reports, builds a new one under that id and appends a callback that reports completion, so a
 * show and a close on one popup never run together. The coroutine wrappers let callers yield until
 * that callback fires.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 팝업창들의 애니메이션을 담당하는 클래스
/// </summary>
public class PopupAnimation : MonoBehaviour, IAnimationHandler
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject target;
    [SerializeField]
    private GameObject bg;
    [SerializeField]
    private float showDuration = 0.7f;
    [SerializeField]
    private float closeDuration = 0.3f;

    [SerializeField]
    private DIRECTION showDirection;
    [SerializeField]
    private DIRECTION closeDirection;
    [SerializeField]
    private EaseType showEase = EaseType.EaseOutElastic;
    [SerializeField]
    private EaseType closeEase = EaseType.EaseInElastic;

    private Vector3 originalPos;
    private Vector2 screenSize; // 어떤 방향이든 간에 애니매이션이 끝난 후 화면을 벗어나기 위한 좌표값
    /// <summary>
    /// GetRandomDestination relies on this order: indices 0 and 1 are vertical and indices 2 and 3
    /// are horizontal.
    /// </summary>
    private Vector3[] directions = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };
    private const float timeAdjustment = 0.625f;    // 오브젝트의 시간을 맞추기 위한 수치

    public Camera Cam { get { return cam; } set { cam = value; } }
    public GameObject Target { get { return target; } set { target = value; } }
    public GameObject BG { get { return bg; } set { bg = value; } }
    public DIRECTION ShowDirection { get { return showDirection; } set { showDirection = value; } }
    public DIRECTION CloseDirection { get { return closeDirection; } set { closeDirection = value; } }
    public float ShowDuration { get { return showDuration; } set { showDuration = value; } }
    public float CloseDuration { get { return closeDuration; } set { closeDuration = value; } }
    public EaseType ShowEase { get { return showEase; } set { showEase = value; } }
    public EaseType CloseEase { get { return closeEase; } set { closeEase = value; } }
    /// <summary>
    /// With the default show duration of 0.7 this gives 0.4375. It is passed as the period argument
    /// of the ease, not as the tween length.
    /// </summary>
    private float AdjustedShowTime { get { return showDuration * timeAdjustment; } }
    /// <summary>
    /// With the default close duration of 0.3 this gives 0.3 + 0.1875 = 0.4875.
    /// </summary>
    private float AdjustedCloseTime { get { return closeDuration + (closeDuration * timeAdjustment); } }

    void Awake()
    {
        screenSize = GetScreenSize();
        // Both values are read only here, so cam and target must be assigned before Awake, and
        // later changes to the camera or to the target's rest position are not picked up.
        originalPos = target.transform.localPosition;
    }

    public IEnumerator CoShowAnimation()
    {
        // The completion callback sets the flag, and the loop below yields one frame at a time
        // until it flips.
        bool isComplete = false;
        AnimateShow(() => isComplete = true);
        while (!isComplete)
            yield return null;
    }

    public IEnumerator CoHideAnimation()
    {
        bool isComplete = false;
        AnimateClose(() => isComplete = true);
        while (!isComplete)
            yield return null;
    }

    public void AnimateShow(Action onComplete)
    {
        if (bg != null)
            bg.SetActive(true);

        // Show and close sequences carry this same id, so this ends whatever slide is still
        // running on this popup, and its callback releases any coroutine waiting on it.
        HOTween.Complete(GetInstanceID());

        // HOTween.From animates from the given value to the property's current value, so the
        // position is reset first. Otherwise a show that interrupts a close would end wherever the
        // close left the target.
        target.transform.localPosition = originalPos;

        Sequence sequence = new Sequence(new SequenceParms().IntId(GetInstanceID()));
        TweenParms popup = new TweenParms();

        switch (showDirection)
        {
            case DIRECTION.NONE:
                // With NONE the sequence holds only the callback, so onComplete runs without any
                // movement.
                break;

            case DIRECTION.UP:
                // The start value is an absolute local position, not an offset: for UP the target
                // begins one screen height below local zero and rises to originalPos. The 0.8 and
                // AdjustedShowTime are the amplitude and period of the ease.
                popup.Prop("localPosition", Vector3.down * screenSize.y)
                    .Ease(showEase, 0.8f, AdjustedShowTime);
                sequence.Append(HOTween.From(target.transform, showDuration, popup));
                break;

            case DIRECTION.DOWN:
                popup.Prop("localPosition", Vector3.up * screenSize.y)
                    .Ease(showEase, 0.8f, AdjustedShowTime);
                sequence.Append(HOTween.From(target.transform, showDuration, popup));
                break;

            case DIRECTION.LEFT:
                popup.Prop("localPosition", Vector3.right * screenSize.x)
                    .Ease(showEase, 0.8f, AdjustedShowTime);
                sequence.Append(HOTween.From(target.transform, showDuration, popup));
                break;

            case DIRECTION.RIGHT:
                popup.Prop("localPosition", Vector3.left * screenSize.x)
                    .Ease(showEase, 0.8f, AdjustedShowTime);
                sequence.Append(HOTween.From(target.transform, showDuration, popup));
                break;

            case DIRECTION.RANDOM:
                popup.Prop("localPosition", GetRandomDestination())
                    .Ease(showEase, 0.8f, AdjustedShowTime);
                sequence.Append(HOTween.From(target.transform, showDuration, popup));
                break;

            default:
                break;
        }

        sequence.AppendCallback((twpm) =>
        {   // 지정된 시간이 지나도 애니매이션이 종료되지 않았다면, 끝난 뒤 실행해야하는 명령들을 처리한다.
            // The threshold is a tenth of the view diagonal, which for a 17.78 by 10 view is about
            // 2.04 units.
            if (Vector3.Distance(target.transform.localPosition, originalPos) > screenSize.magnitude * 0.1f)
            {
                Debug.Log("FIXME : PopupAnimation Wait 2 frame");
                TaskManager.DoNextFrame(() =>
                {
                    if (onComplete != null)
                        onComplete();
                }, 2);
            }
            else if (onComplete != null)
            {
                onComplete();
            }
        });

        sequence.Play();
    }


    public void AnimateClose(Action onComplete)
    {
        // The backdrop is hidden as soon as closing starts, not after the slide ends.
        if (bg != null)
            bg.SetActive(false);

        HOTween.Complete(GetInstanceID());

        Sequence sequence = new Sequence(new SequenceParms().IntId(GetInstanceID()));
        TweenParms popup = new TweenParms();
        switch (closeDirection)
        {
            case DIRECTION.NONE:
                break;

            case DIRECTION.UP:
                popup.Prop("localPosition", Vector3.up * screenSize.y)
                    .Ease(closeEase, 0.8f, AdjustedCloseTime);
                // HOTween.To moves from the current position to a point one screen height above
                // local zero, which carries the target past the view edge.
                sequence.Append(HOTween.To(target.transform, closeDuration, popup));
                break;

            case DIRECTION.DOWN:
                popup.Prop("localPosition", Vector3.down * screenSize.y)
                    .Ease(closeEase, 0.8f, AdjustedCloseTime);
                sequence.Append(HOTween.To(target.transform, closeDuration, popup));
                break;

            case DIRECTION.LEFT:
                popup.Prop("localPosition", Vector3.left * screenSize.x)
                    .Ease(closeEase, 0.8f, AdjustedCloseTime);

                sequence.Append(HOTween.To(target.transform, closeDuration, popup));
                break;

            case DIRECTION.RIGHT:
                popup.Prop("localPosition", Vector3.right * screenSize.x)
                    .Ease(closeEase, 0.8f, AdjustedCloseTime);
                sequence.Append(HOTween.To(target.transform, closeDuration, popup));
                break;

            case DIRECTION.RANDOM:
                popup.Prop("localPosition", GetRandomDestination())
                    .Ease(closeEase, 0.8f, AdjustedCloseTime);
                sequence.Append(HOTween.To(target.transform, closeDuration, popup));
                break;

            default:
                break;
        }

        sequence.AppendCallback((twpm) =>
        {
            if (onComplete != null)
                onComplete();
        });

        sequence.Play();
    }

    private Vector2 GetScreenSize()
    {
        Vector3 startScreenSize = cam.ViewportToWorldPoint(new Vector3(0f, 0f, cam.nearClipPlane));
        Vector3 endScreenSize = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        // Subtracting the viewport corners at the near clip plane gives the view's width and
        // height in world units.
        return new Vector2(endScreenSize.x - startScreenSize.x, endScreenSize.y - startScreenSize.y);
    }

    private Vector3 GetRandomDestination()
    {
        int index = UnityEngine.Random.Range(0, directions.Length);
        // Indices 2 and 3 pick left or right and scale by width, while 0 and 1 pick up or down and
        // scale by height; for example, index 2 on a 17.78-wide view gives (-17.78, 0, 0).
        return directions[index] * ((index > 1) ? screenSize.x : screenSize.y);
    }
}

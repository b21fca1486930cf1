/*
 * Plays an animated credits screen. On entry it shuffles the developer entries into a random
 * order, fades in the backgrounds and slides in the title. It then starts a looping blink on the
 * studio label, opens a scroll of every cleared level, and pans that scroll to its end at a fixed
 * speed. Each tween it starts goes onto one of two queues, so Clear can complete them and reset
 * every element to its hidden start state. Clear runs before the show coroutine starts and again
 * when the view is left.
 */
using UnityEngine;
using System.Collections;
using UGUIPopupCommons;
using System;
using System.Linq;

public class AboutUsPopupHandler : UGUIPopup
{
    public UnityEngine.UI.Image sprBackground;
    public UnityEngine.UI.Image sprInnerBackground;
    public RectTransform rtfmTitle;
    public TMPro.TextMeshProUGUI sprStudioL;
    public CanvasGroup canvasGroup;
    /// <summary>
    /// CoShowCredit reorders and activates the parent transform of each entry, so each entry needs
    /// a parent under the shared layout.
    /// </summary>
    public GameObject[] objDeveloperArray;

    [Header("Scroll")]
    public InfiniteScroll scroll;
    public SnapScrollRect scrollRoot;
    public RectTransform rtfmContent;

    /// <summary>
    /// Holds the tweens started by CoShowCredit and ScrollToEnd; Clear dequeues and completes each
    /// one so a reopened view does not keep animations from the previous run.
    /// </summary>
    private System.Collections.Generic.Queue<Holoville.HOTween.Tweener> executedQueue = new System.Collections.Generic.Queue<Holoville.HOTween.Tweener>();
    /// <summary>
    /// Kept so Clear can complete the blink sequence, which is set to loop without end.
    /// </summary>
    private System.Collections.Generic.Queue<Holoville.HOTween.Sequence> executedSequenceQueue = new System.Collections.Generic.Queue<Holoville.HOTween.Sequence>();
    private bool isPlayScene;

    public override UGUITransitionBase.TransitionType GetTransitionInType()
    {
        return UGUITransitionBase.TransitionType.NONE;
    }

    public override UGUITransitionBase.TransitionType GetTransitionOutType()
    {
        return UGUITransitionBase.TransitionType.NONE;
    }

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        // Escape behaves like tapping the screen: the popup closes.
        HandleOnClickScreen();
    }

    public override void OnLeaveView()
    {
        Clear();
        // Line and dot objects are cleared on leave only when the popup was not opened from the
        // play scene.
        if (!isPlayScene)
        {
            LineObject.ClearAll(true);
            DotObject.ClearAll(true);
        }
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // The unboxing cast requires a bool stored under isPlayScene in the enter parameter.
        isPlayScene = (bool)enterParameter["isPlayScene"];
        // Clear resets everything to the hidden start state, so reopening restarts the show from
        // scratch rather than from where a previous run stopped.
        Clear();
        // Started by name so that Clear's StopCoroutine("CoShowCredit") can stop it; the string
        // overload does not stop a coroutine started from an IEnumerator.
        StartCoroutine("CoShowCredit");
    }

    IEnumerator CoShowCredit()
    {
        System.Collections.Generic.List<int> indexList = new System.Collections.Generic.List<int>();
        for(int i = 0; i < objDeveloperArray.Length; i++)
        {
            indexList.Add(i);
        }
        
        int count = indexList.Count;
        // Each pass draws one of the remaining indices and moves that entry's parent to sibling
        // position i. For example, with three entries, drawing 2, then 0, then 1 places entry 2
        // first, entry 0 second and entry 1 third. Range with int arguments excludes its upper
        // bound, so the drawn index is always valid.
        for (int i = 0; i < count; i++)
        {
            int index = UnityEngine.Random.Range(0, indexList.Count);
            int randomIndex = indexList[index];
            var parentTf = objDeveloperArray[randomIndex].transform.parent;
            parentTf.SetSiblingIndex(i);
            parentTf.gameObject.SetActiveOptimizely(true);
            indexList.RemoveAt(index);
        }

        // 등장
        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(sprBackground, 0.5f, "color", new Color(sprBackground.color.r, sprBackground.color.g, sprBackground.color.b, 1)));
        // Some waits are shorter than the 0.5 s tweens, so steps overlap; the title starts sliding
        // 0.3 s into the background fade.
        yield return new WaitForSeconds(0.3f);

        // Slides the title from the y=180 set by Clear down to y=-28.
        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(rtfmTitle, 0.5f, "localPosition", new Vector3(0, -28, 0)));
        yield return new WaitForSeconds(0.5f);

        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(sprInnerBackground, 0.5f, "color", new Color(sprInnerBackground.color.r, sprInnerBackground.color.g, sprInnerBackground.color.b, 1)));
        yield return new WaitForSeconds(0.3f);

        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(canvasGroup, 0.5f, "alpha", 1f));
        yield return new WaitForSeconds(0.5f);

        // Loops(-1) repeats the 0.2 s fade-in and 0.2 s fade-out of the studio label without end.
        var seq = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().Loops(-1));
        seq.Append(Holoville.HOTween.HOTween.To(sprStudioL, 0.2f, "color", new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 1)));
        seq.Append(Holoville.HOTween.HOTween.To(sprStudioL, 0.2f, "color", new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 0)));
        seq.Play();
        executedSequenceQueue.Enqueue(seq);
        
        yield return new WaitForSeconds(0.5f);
        // The scroll is activated and grown from the 0.01 scale set by Clear to full size while
        // UpdateScroll fills it.
        scrollRoot.gameObject.SetActiveOptimizely(true);
        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(scrollRoot.transform, 0.5f, "localScale", new Vector3(1, 1, 1f)));
        UpdateScroll();

        yield return new WaitForSeconds(0.2f);
        ScrollToEnd();
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    /// <summary>
    /// Stops the show, completes every queued tween and sequence, then forces each element back to
    /// its start values. The resets come after the completes because completing moves properties to
    /// their tween end values.
    /// </summary>
    private void Clear()
    {
        StopCoroutine("CoShowCredit");
        while (executedQueue.Count > 0)
        {
            var completeTween = executedQueue.Dequeue();
            completeTween.Complete();
        }

        while (executedSequenceQueue.Count > 0)
        {
            var completeSequence = executedSequenceQueue.Dequeue();
            completeSequence.Complete();
        }

        sprBackground.color = new Color(sprBackground.color.r, sprBackground.color.g, sprBackground.color.b, 0);
        sprInnerBackground.color = new Color(sprInnerBackground.color.r, sprInnerBackground.color.g, sprInnerBackground.color.b, 0);

        scrollRoot.gameObject.SetActiveOptimizely(false);
        scrollRoot.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        rtfmContent.localPosition = Vector3.zero;
        canvasGroup.alpha = 0;
        sprStudioL.color = new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 0);
        rtfmTitle.localPosition = new Vector3(0, 180, 0);
    }

    void UpdateScroll()
    {
        // The scroll limit equals the number of cleared levels; for example, 12 cleared levels
        // give max 12. ClearPuzzleContainer.UpdateItemImpl indexes that same list.
        var countList = ClearPuzzleContainer.GetAllClearedLevel();
        var indexLast = countList.Count;
        scrollRoot.infiniteScroll.limited.max = indexLast;

        // The first call builds the scroll with Set and marks it started; later openings only
        // Refresh it with the new limit.
        if (!scrollRoot.infiniteScroll.started)
        {
            scrollRoot.infiniteScroll.started = true;
            scrollRoot.infiniteScroll.Set();
        }
        else
        {
            scrollRoot.infiniteScroll.Refresh();
        }
    }

    void ScrollToEnd()
    {
        // Resets the content to x=0 and tweens it linearly to -width over width/100 seconds, which
        // is 100 units per second; a 2200-wide content pans for 22 s.
        float width = rtfmContent.sizeDelta.x;
        rtfmContent.localPosition = Vector3.zero;

        var tp = new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(-width, 0, 0)).Ease(Holoville.HOTween.EaseType.Linear).OnComplete(HandleOnSuccessEnding);
        executedQueue.Enqueue(Holoville.HOTween.HOTween.To(rtfmContent, width / 100.0f, tp));
    }

    void HandleOnSuccessEnding()
    {
        // Runs when the pan tween completes and only writes a log entry.
        Debugger.Log("HandleOnSuccessEnding");
    }
    
    public void HandleOnClickScreen()
    {
        Close(null);
    }
}

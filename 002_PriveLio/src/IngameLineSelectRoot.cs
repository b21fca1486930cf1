/*
 * Pooled list of line options with an open and close tween. ClearOption deactivates every option,
 * and AddOption reuses the first inactive one or clones the template. Value moves the checkmark,
 * and IndexOf finds an option's position among the active ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class IngameLineSelectRoot : CachedMonoBehaviour
{
    public PlaySceneHandler playSceneHandler;
    [SerializeField]
    public UGUIButton btnBackground;

    public IngameLineSelectContainer itemSource;

    [NonSerialized]
    public List<IngameLineSelectContainer> containerList = new List<IngameLineSelectContainer>();

    bool __wasSet = false;
    bool isOpen = false;

    public Transform tfmTweenPivot;

    int __value;

    Queue<Tweener> tweenQueue = new Queue<Tweener>();

    public int Value
    {
        get
        {
            return __value;
        }

        set
        {
            __value = value;

            // The checkmark position uses the raw list index. This matches IndexOf's active-only
            // count as long as active options form a prefix, which ClearOption followed by
            // AddOption keeps, since AddOption fills the first inactive slot.
            for (int i = 0; i < containerList.Count; i++)
            {
                if (false == containerList[i].ObjCached.activeSelf)
                    continue;

                containerList[i].objCheckMark.SetActiveOptimizely(i == value);
            }
        }
    }

    /// <summary>
    /// Counts only active options: with active colors 5, 7 and 9, IndexOf(7) returns 1, and a color
    /// that is not found returns 0, not -1.
    /// </summary>
    public int IndexOf(int color)
    {
        int index = -1;
        for(int i=0; i< containerList.Count; i++)
        {
            if (false == containerList[i].ObjCached.activeSelf)
                continue;

            index++;
            if(color == containerList[i].Color)
            {
                return index;
            }
        }
        return 0;
    }

    public void ClearOption()
    {
        for (int i = 0; i < containerList.Count; i++)
        {
            containerList[i].ObjCached.SetActiveOptimizely(false);
        }
    }

    public void AddOption(int color, int index)
    {
        // Inactive containers act as a free pool left behind by ClearOption.
        IngameLineSelectContainer container = containerList.Find(item => false == item.ObjCached.activeSelf);

        if (null == container)
        {
            // The template is hidden so that it never shows as an option itself.
            itemSource.ObjCached.SetActiveOptimizely(false);
            container = Instantiate(itemSource, itemSource.TfmCached.parent);
            containerList.Add(container);
        }

        container.ObjCached.SetActiveOptimizely(true);

        container.SetItem(color, index);
    }

    public void HandleOnClickRoot()
    {
        isOpen = !isOpen;

        btnBackground.ChangeInteractableTo(isOpen);

        // Pending tweens finish first so that each toggle starts from a settled scale.
        while (tweenQueue.Count > 0)
        {
            Tweener tween = tweenQueue.Dequeue();

            if (null != tween)
                HOTween.Complete(tween);
        }

        tfmTweenPivot.gameObject.SetActiveOptimizely(true);
        TweenParms tweenParm = new TweenParms()
                .Prop("localScale", isOpen ? Vector3.one : new Vector3(1, 0, 1))
                .OnComplete(() =>
                {
                    if (false == isOpen)
                        tfmTweenPivot.gameObject.SetActiveOptimizely(false);
                });

        Tweener tweener = HOTween.To(tfmTweenPivot, 0.1f, tweenParm);
        tweenQueue.Enqueue(tweener);

        if (false == isOpen)
        {
            playSceneHandler.ActiveLineSelectRootBack(false);
        }
        else
        {
            playSceneHandler.ActiveLineSelectRootBack(true);
        }

        // The tutorial step runs only when the list opens.
        if (isOpen)
            playSceneHandler.TwoColorTutorialStep2_1();
    }

    public void HandleOnClickBackground()
    {
        // The background only closes the list; it never opens it.
        if (isOpen)
        {
            HandleOnClickRoot();
        }
    }
}

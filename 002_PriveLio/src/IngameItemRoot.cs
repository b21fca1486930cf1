/*
 * Top-level panel holding one item row per inventory list. SetAllItem builds the rows once,
 * UpdateAllItem refreshes them, and HandleOnClickRoot opens or closes the panel with a short scale
 * tween.
 */
using PriveLio;
using Data;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameItemRoot : CachedMonoBehaviour
{
    public PlaySceneHandler playSceneHandler;
    [SerializeField]
    public UGUIButton btnBackground;

    public IngameItemContainer itemSource;

    [NonSerialized]
    public List<IngameItemContainer> containerList = new List<IngameItemContainer>();

    bool __wasSet = false;
    bool isOpen = false;

    public Transform tfmTweenPivot;

    Queue<Tweener> tweenQueue = new Queue<Tweener>();

    public void SetAllItem()
    {
        // Rows are built only once; later calls return so that no duplicate rows are cloned.
        if (__wasSet)
        {
            return;
        }
        __wasSet = true;

        for (int i = 0; i < DataContainer<Root>.Data.inventoryArray.Length; i++)
        {
            IngameItemContainer container = Instantiate(itemSource, itemSource.TfmCached.parent);
            container.SetItem(DataContainer<Root>.Data.inventoryArray[i].itemType);
            containerList.Add(container);
            // Sibling order follows inventory order, and UpdateAllItem relies on row i matching
            // inventoryArray[i].
            container.TfmCached.SetSiblingIndex(i);
            container.Show();
        }

        itemSource.ObjCached.SetActiveOptimizely(false);
    }

    [ContextMenu("Update")]
    public void UpdateAllItem()
    {
        for (int i = 0; i < containerList.Count; i++)
        {
            IngameItemContainer container = containerList[i];
            container.UpdateItem(DataContainer<Root>.Data.inventoryArray[i].itemType);
        }
    }

    public void HandleOnClickRoot()
    {
        isOpen = !isOpen;

        btnBackground.ChangeInteractableTo(isOpen);

        // Pending tweens are finished first. A close tween completed here runs its OnComplete, but
        // isOpen is already true by then, so the pivot stays active.
        while (tweenQueue.Count > 0)
        {
            Tweener tween = tweenQueue.Dequeue();

            if (null != tween)
                HOTween.Complete(tween);
        }

        tfmTweenPivot.gameObject.SetActiveOptimizely(true);
        // Opening scales to one and closing flattens Y to zero over 0.1 seconds; the pivot is
        // deactivated only when a close finishes.
        TweenParms tweenParm = new TweenParms()
                .Prop("localScale", isOpen ? Vector3.one : new Vector3(1, 0, 1))
                .OnComplete(() =>
                {
                    if (false == isOpen)
                        tfmTweenPivot.gameObject.SetActiveOptimizely(false);
                });

        Tweener tweener = HOTween.To(tfmTweenPivot, 0.1f, tweenParm);
        tweenQueue.Enqueue(tweener);

        // The scene handler's back layer follows the new open state.
        if (false == isOpen)
        {
            playSceneHandler.ActiveItemRootBack(false);
        }
        else
        {
            playSceneHandler.ActiveItemRootBack(true);
        }
    }

    public void HandleOnClickBackground()
    {
        HandleOnClickRoot();
    }
}

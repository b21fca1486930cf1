/*
 * Shows one level inside a scroll item. The first Set initializes the control with the camera of
 * the nearest parent view controller. Each Set then clears the previous level, loads the new one
 * and finishes loading in a coroutine two frames later.
 */
using UnityEngine;
using System.Collections;
using UGUIPopupCommons;

public class ClearedPuzzleCtrl : MiniCtrl
{
    private bool __isAlloc = false;

    /// <summary>
    /// The __isAlloc guard makes Initialize run once. GetComponentsInParent(true) also searches
    /// inactive parents, and the first match is used.
    /// </summary>
    void Alloc()
    {
        if (__isAlloc)
        {
            return;
        }

        __isAlloc = true;

        UGUIViewController owner = GetComponentsInParent<UGUIViewController>(true)[0];
        this.Initialize(owner.sceneMainCamera);
    }

    public void Set(Data.Level level)
    {
        Alloc();
        ProcessLeaveOrClear();

        LoadLevel(level);

        StopCoroutine("CoLoad");
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("CoLoad");
        }
        else
        {
            // A coroutine cannot start on an inactive object, so the start is handed to
            // MainThreadKeeper with a delay argument of 1 and is skipped if the object is still
            // inactive then.
            MainThreadKeeper.AddQueueAfterSeveralFrames(1, delegate ()
            {
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine("CoLoad");
                }
            });
        }
    }

    IEnumerator CoLoad()
    {
        // 현재 스코프에서 즉시 로드되어도 아마 대기해야 한다.
        yield return null;
        yield return null;
        PostProcessOfLoadLevel(false);
        CachingDotScreenPos();
    }
}

/*
 * Blurs the view underneath when a view opens, and removes that blur when a view closes.
 * CoTranslateIn runs after CoOpen has pushed the new view, so it reads the second stack entry.
 * CoTranslateOut runs after ClearStack has removed the closing view, so it peeks at the view being
 * revealed. In both cases the canvas cameras of that view are collected, cameras that are null are
 * dropped, and the highest-depth camera goes to SetBlur. That call uses a Blur image effect, or a
 * MessageBlock overlay on devices where SupportsFastBlur is false, and then waits 0.5 seconds.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class UGUIBlurTransition : UGUITransitionBase
{
    #region implemented abstract members of UGUITransitionBase

    public override IEnumerator CoTranslateIn(UGUIViewController viewController)
    {
        Debugger.Log("UGUIBlurTransition:" + viewController.gameObject.name);

        // With fewer than two entries, only the new view is on the stack and nothing lies
        // underneath to blur, so the coroutine ends at once without waiting.
        if (UGUIViewController.canvasViewStack.Count < 2)
        {
            yield break;
        }

        // The top two entries are popped and pushed back in the same order, so the stack is
        // unchanged; the entry below the new view is read without being removed.
        UGUIViewController tracker = UGUIViewController.canvasViewStack.Pop();
        UGUIViewController lastShown = UGUIViewController.canvasViewStack.Pop();
        UGUIViewController.canvasViewStack.Push(lastShown);
        UGUIViewController.canvasViewStack.Push(tracker);

        List<Camera> cameraList = new List<Camera>();
        cameraList.Add(lastShown.sceneMainCanvas.worldCamera);

        if (lastShown.sceneSubCanvasArray != null)
        {
            Array.ForEach(lastShown.sceneSubCanvasArray, (canvas) =>
            {
                cameraList.Add(canvas.worldCamera);
            });
        }

        // Remove null
        for (int i = cameraList.Count - 1; i > -1; --i)
        {
            // Overlay canvases, and camera canvases with no camera assigned, contribute null here
            // and are removed before sorting.
            if (cameraList[i] == null) { cameraList.RemoveAt(i); }
        }

        // After sorting, index 0 holds the camera with the greatest depth; for example depths 0
        // and 1 put the depth-1 camera first.
        cameraList.Sort(SortCameraByDepthAndCullingMask);

        if (cameraList.Count > 0)    // screen-space overlay canvases have no camera to blur
        {
            SetBlur(cameraList[0], true, new Color(0, 0, 0, 0.5f));
        }

        // The caller's yield resumes only after this fixed wait; the 0.3 second blur tween
        // finishes inside it.
        yield return new WaitForSeconds(0.5f);
    }

    public override IEnumerator CoTranslateOut ( UGUIViewController viewController )
    {
        Debugger.Log("UGUIBlurTransition:" + viewController.gameObject.name);

        // The closing view has already been removed from the stack, so an empty stack means no
        // view is left to un-blur.
        if (UGUIViewController.canvasViewStack.Count < 1)
        {
            yield break;
        }

        UGUIViewController lastShown = 
            UGUIViewController.canvasViewStack.Peek();

        List<Camera> cameraList = new List<Camera>();
        cameraList.Add(lastShown.sceneMainCanvas.worldCamera);

        if (lastShown.sceneSubCanvasArray != null)
        {
            Array.ForEach(lastShown.sceneSubCanvasArray, (canvas) =>
            {
                cameraList.Add(canvas.worldCamera);
            });
        }

        // Remove null
        for (int i = cameraList.Count - 1; i > -1; --i)
        {
            if (cameraList[i] == null) { cameraList.RemoveAt(i); }
        }

        cameraList.Sort(SortCameraByDepthAndCullingMask);

        if (cameraList.Count > 0)
        {
            SetBlur(cameraList[0], false, new Color(0, 0, 0, 0.75f));
        }

        yield return new WaitForSeconds(0.5f);
    }

    #endregion

    /// <summary>
    /// Sorts in descending order: higher depth first, and when depths are equal, the larger integer
    /// cullingMask first; 0 means the two are equal.
    /// </summary>
    private int SortCameraByDepthAndCullingMask(Camera cam1, Camera cam2)
    {
        if (cam1.depth > cam2.depth)
        {
            return -1;
        }
        else if (cam1.depth < cam2.depth)
        {
            return 1;
        }
        else
        {
            if (cam1.cullingMask > cam2.cullingMask)
            {
                return -1;
            }
            else if (cam1.cullingMask < cam2.cullingMask)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// The color goes to the MessageBlock only when a replacement object has been created, which
    /// happens only on the non-fast-blur path; on the fast path this overload just calls the
    /// two-argument SetBlur.
    /// </summary>
    public static void SetBlur(Camera cam, bool on, Color color)
    {
        SetBlur(cam, on);

        if (UGUIRoot.Instance.blurReplacement != null)
        {
            MessageBlock messageBlock = UGUIRoot.Instance.blurReplacement.GetComponent<MessageBlock>();
            messageBlock.SetPlaneColor(color);
        }
    }

    public static void SetBlur(Camera cam, bool on)
    {
        // Fast path: a Blur component is kept on the camera and tweened; otherwise a shared
        // MessageBlock object is shown over the camera instead.
        if (SupportsFastBlur())
        {
            Blur blur = cam.GetComponent<Blur>();
            if (on)
            {
                if (blur == null)
                {
                    blur = cam.gameObject.AddComponent<Blur>();
                }
                // The blur is reset to zero size and one iteration each time it is turned on, so
                // it always animates up from a clear image.
                blur.downsample = 2;
                blur.blurShader = Shader.Find("Hidden/FastBlur");
                blur.blurSize = 0.0f;
                blur.blurIterations = 1;
                // Any tween still running on this Blur, such as an earlier fade-out whose
                // completion would disable the component, is stopped before the new tweens start.
                HOTween.Kill(blur);
                HOTween.To(blur, 0.3f, "blurSize", 9);
                HOTween.To(blur, 0.3f, "blurIterations", 3);
                blur.enabled = true;
            }
            else if (blur != null)
            {
                HOTween.Kill(blur);
                // The component is disabled only when the size tween completes, so the image fades
                // back to sharp over 0.3 seconds. When no Blur exists, turning blur off does
                // nothing.
                HOTween.To(blur, 0.3f, new TweenParms().Prop("blurSize", 0).OnComplete((twevent) =>
                {
                    blur.enabled = false;
                }));
                HOTween.To(blur, 0.3f, "blurIterations", 1);
            }
        }
        else
        {
            if (on)
            {
                // The replacement is loaded from Resources and instantiated once, stored on
                // UGUIRoot, and reused for later calls.
                if (UGUIRoot.Instance.blurReplacement == null)
                {
                    GameObject replacementTemplate = Resources.Load("messageBlock") as GameObject;
                    UGUIRoot.Instance.blurReplacement = GameObject.Instantiate(replacementTemplate);
                    UGUIRoot.Instance.blurReplacement.name = "blurReplacement";
                }
                UGUIRoot.Instance.blurReplacement.SetActive(true);
                MessageBlock messageBlock = UGUIRoot.Instance.blurReplacement.GetComponent<MessageBlock>();
                messageBlock.fadeTarget = 0.85f;
                messageBlock.Show(cam);
            }
            else
            {
                // Turning the fallback off before it was ever created triggers the assert and then
                // returns without doing anything.
                Debugger.Assert(UGUIRoot.Instance.blurReplacement != null);
                if (UGUIRoot.Instance.blurReplacement == null) return;
                UGUIRoot.Instance.blurReplacement.SetActive(false);
            }
        }
    }

    public static bool SupportsFastBlur()
    {
        // The device name is compared in lower case, so any capitalisation of "adreno" selects the
        // fallback.
        return !SystemInfo.graphicsDeviceName.ToLower().Contains("adreno");
    }

    public override TransitionType Type
    {
        get
        {
            return TransitionType.BLUR;
        }
    }
}

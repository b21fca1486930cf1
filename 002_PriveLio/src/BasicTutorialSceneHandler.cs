/*
 * Runs a short scripted tutorial on top of the normal play scene. Each step locks input, swaps the
 * highlight and message, limits which dot or line the player may use, and loops an animated
 * pointer from one board dot to another. Steps are written to player prefs through LastStep, and
 * the first step comes from the enter parameter. Clearing step 0's level loads level 1 for step 1,
 * and a puzzle-success event moves step 1 to step 2. Clearing at step 2 opens the clear popup,
 * whose next action ends the tutorial. Finish stores completion and moves to the scene picked by
 * the zone parameter.
 */
using static PriveLio.Context;
using Data;
using GameCore;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BasicTutorialSceneHandler : PlaySceneHandler
{
    /// <summary>
    /// Groups the objects that pop in while ProcessStep runs the step equal to showStep;
    /// HighlightOn uses the first entry whose showStep matches.
    /// </summary>
    [System.Serializable]
    public class HighlightObject
    {
        public int showStep;
        public List<GameObject> objTargetList = new List<GameObject>();
    }

    [Header("BasicTutorial.General")]
    public GameObject objUndoButton;
    public GameObject objHighlightBackground;
    public TextMeshProUGUI lblMessage;
    /// <summary>
    /// Tweens for the message's slide and fade, kept so a new message can first force the previous
    /// ones to their end.
    /// </summary>
    private Tweener __messageTweener;
    private Tweener __colorTweener;

    public GameObject objTutorialParent;

    /// <summary>
    /// Both are filled on first use from the pointer object by the properties below.
    /// </summary>
    private TrailRenderer __tutorialTrailRenderer;
    private Animator __tutorialAnimator;

    public List<HighlightObject> highlightObjectList = new List<HighlightObject>();

    public Transform tfmDestinationParent;

    /// <summary>
    /// Created on first access by Destination; it marks where the pointer's movement ends.
    /// </summary>
    private DotObject __destination;
    /// <summary>
    /// Read from the open parameter; "firstscene", "playscene" and "mainscene" select the
    /// transition in and the scene Finish moves to.
    /// </summary>
    private string __zone;
    private string __lastPackageName;
    private int __lastLevelIndex;
    private int __lastGameMode;

    /// <summary>
    /// Pointer movement tweens, completed at the start of each guide so a previous movement jumps
    /// to its target before the next one starts.
    /// </summary>
    private Queue<Tweener> tutorialGuideTweenerQueue = new Queue<Tweener>();
    /// <summary>
    /// Endless blink sequences for the step 1 guide line images; ClearAll kills them.
    /// </summary>
    private Queue<Sequence> guideSequenceQueue = new Queue<Sequence>();

    [Header("")]
    public GameObject objSkipButton;
    public GameObject guideLine;
    public Image[] sprGuideLineArray;

    /// <summary>
    /// From the play or main scene a fade transition is used; from any other zone the always-on
    /// overlay is faded out and then faded in over three seconds, and no scene transition is
    /// requested.
    /// </summary>
    public override UGUITransitionBase.TransitionType GetTransitionInType()
    {
        if ("playscene".Equals(__zone) || "mainscene".Equals(__zone))
        {
            return UGUITransitionBase.TransitionType.FADE;
        }
        else
        {
            SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut(-1.0f);
            SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn(3.0f);
            return UGUITransitionBase.TransitionType.NONE;
        }
    }

    /// <summary>
    /// Adds "_Again" once the tutorial has been completed, so a step 1 log on a repeat run becomes
    /// "Flow_Tutorial_1_Again".
    /// </summary>
    private string LogPostfix { get { return (IsExecuted) ? "_Again" : string.Empty; } }

    private void LogStep(int step)
    {
        LogManager.Log("Flow_Tutorial_" + step + LogPostfix);
    }

    private void LogSkip()
    {
        // The skip event carries the step at which the player left; Finish calls this before
        // LastStep is overwritten.
        LogManager.Log("Flow_Tutorial_Skip" + LogPostfix, LastStep.ToString());
    }

    private void LogFinish()
    {
        LogManager.Log("Flow_Tutorial_Last" + LogPostfix);
    }

    /// <summary>
    /// Current step, kept in player prefs so it outlives the scene: -1 when never stored, the step
    /// number while running, and -2 after Finish.
    /// </summary>
    public static int LastStep
    {
        get
        {
            const string KEY = "key.tutorial.intro";
            if (PlayerPrefsHelper.HasKey(KEY) == false)
                return -1;

            return PlayerPrefsHelper.intValue[KEY];
        }
        set
        {
            PlayerPrefsHelper.intValue["key.tutorial.intro"] = value;
        }
    }

    /// <summary>
    /// Completion is the presence of the key alone; the stored value is never read.
    /// </summary>
    public static bool IsExecuted
    {
        get
        {
            string KEY = "key.tutorial.executed";
            return PlayerPrefsHelper.HasKey(KEY);
        }
        set
        {
            PlayerPrefsHelper.intValue["key.tutorial.executed"] = 0;
        }
    }

#region [ Tutorial ]
    /// <summary>
    /// Looked up again on each access through the resource linker, under objTutorialParent.
    /// </summary>
    public GameObject TutorialPointer
    {
        get
        {
            return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetTutorialPointer(objTutorialParent.transform);
        }
    }

    public TrailRenderer TutorialTrailRenderer
    {
        get
        {
            if (__tutorialTrailRenderer == null)
                __tutorialTrailRenderer = TutorialPointer.GetComponentInChildren<TrailRenderer>();
            return __tutorialTrailRenderer;
        }
    }

    public Animator TutorialAnimator
    {
        get
        {
            if (__tutorialAnimator == null)
                __tutorialAnimator = TutorialPointer.GetComponent<Animator>();
            return __tutorialAnimator;
        }
    }

    public DotObject Destination
    {
        get
        {
            if (__destination == null)
            {
                // Placed under tfmDestinationParent and shown as an empty dot tinted to half
                // opacity.
                __destination = DotObject.GetOrCreateItem("Destination", tfmDestinationParent);
                __destination.ShowEmptyDot();
                __destination.objDotEmpty.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }

            return __destination;
        }
    }

    /// <summary>
    /// Input stays locked from the start of the step until UnlockStep runs 0.2 seconds after setup.
    /// The common part clears the old guide and message and shows the new highlight and text; the
    /// switch then sets which dot may be targeted and which line may be dragged, and starts a
    /// pointer guide between two dots. Steps with no case, such as 4 to 7, run only the common part
    /// and the log.
    /// </summary>
    public void ProcessStep(int step)
    {
        LockImpl(string.Empty);

        HideGuide();

        PrepareMessage();

        HighlightOn(step);

        SetMessage(step);

        switch (step)
        {
            case 0:
                // Only step 0 hides undo and shows the skip button, which is why OnEnterView runs
                // step 0 before any later starting step.
                HideUndoButton();

                GameConfiguration.allowPressDot = false;
                GameConfiguration.allowDragLine = true;

                // ActiveOnlyOneDot takes (y, x), so (0, 1) enables board[1, 0], the same dot the
                // guide below points at.
                ActiveOnlyOneDot(0, 1);

                {
                    Vector3 src = puzzleCtrl.board[1, 1].dotObject.TfmCached.position;
                    Vector3 dst = puzzleCtrl.board[1, 0].dotObject.TfmCached.position;

                    ShowGuide(src, dst, 0.7f);
                }

                objSkipButton.SetActiveOptimizely(true);
                break;
            case 1:
                // (2, 1) enables board[1, 2], the guide's target dot for both step 1 and step 2.
                ActiveOnlyOneDot(2, 1);

                {
                    // Picks the first line in the board's list with an endpoint in row 1 and makes
                    // it the only draggable line.
                    Line targetLine = puzzleCtrl.board.allLineList.Find(o => o.dot1.y == 1 || o.dot2.y == 1);
                    GameConfiguration.AllowDragOnlyOneLine(targetLine);

                    Vector3 src = puzzleCtrl.board[1, 1].dotObject.TfmCached.position;
                    Vector3 dst = puzzleCtrl.board[1, 2].dotObject.TfmCached.position;

                    ShowGuide(src, dst, 0.7f);
                }
                guideLine.SetActiveOptimizely(true);

                {
                    // Each guide line image starts transparent and loops forever between that and
                    // a low-alpha white, one second each way, until ClearAll kills the sequence.
                    Color off = new Color(1, 1, 1, 0.0f);
                    Color on = new Color(1, 1, 1, 0.19607843f);

                    for (int i = 0; i < sprGuideLineArray.Length; i++)
                    {
                        sprGuideLineArray[i].color = off;

                        Sequence sequence = new Sequence(new SequenceParms().Loops(-1));
                        sequence.Append(HOTween.To(sprGuideLineArray[i], 1.0f, "color", on));
                        sequence.Append(HOTween.To(sprGuideLineArray[i], 1.0f, "color", off));
                        sequence.Play();
                        guideSequenceQueue.Enqueue(sequence);
                    }
                }

                // Finishing the puzzle in this step moves the tutorial to step 2 through
                // Step2Callback; ClearAll clears the manager's callbacks.
                SingletonMonoBehaviour<EventCallbackManager>.Instance.RegisterPuzzleOneSucceededStepEvent(Step2Callback);
                break;
            case 2:
                GameConfiguration.allowPressDot = false;
                GameConfiguration.allowDragLine = true;
                {
                    // Same rule as step 1 but for row 3; the pointer here runs from board[1, 3] to
                    // board[1, 2].
                    Line targetLine = puzzleCtrl.board.allLineList.Find(o => o.dot1.y == 3 || o.dot2.y == 3);
                    GameConfiguration.AllowDragOnlyOneLine(targetLine);
                }

                ActiveOnlyOneDot(2, 1);

                {
                    Vector3 src = puzzleCtrl.board[1, 3].dotObject.TfmCached.position;
                    Vector3 dst = puzzleCtrl.board[1, 2].dotObject.TfmCached.position;

                    ShowGuide(src, dst, 0.7f);
                }
                break;
            //마무리
            case 3:
                // Step 3 ends the guidance by restoring full input and every dot through ClearAll.
                puzzleCtrl.ClearCursor();
                ClearAll();
                break;
        }

        LogStep(step);

        // Cancelling first leaves one pending unlock even when steps follow each other quickly, as
        // in OnEnterView's step 0 then starting step.
        CancelInvoke(nameof(UnlockStep));
        Invoke(nameof(UnlockStep), 0.2f);
    }

    private void UnlockStep()
    {
        UnlockImpl();
    }

    /// <summary>
    /// The coroutine is started by name so StopCoroutine with the same name can stop it, since
    /// Unity only stops string-started coroutines that way; a new guide therefore replaces any
    /// running one.
    /// </summary>
    public void ShowGuide(Vector3 src, Vector3 dst, float delay)
    {
        UGUIRoot.Parameter param = new UGUIRoot.Parameter()
        {
            paramMap = new Dictionary<string, object>()
            {
                {"dst", dst},
                {"src", src},
                {"delay", delay},
            }
        };

        StopCoroutine(nameof(CoShowTutorialGuide));
        StartCoroutine(nameof(CoShowTutorialGuide), param);
    }

    /// <summary>
    /// Stops the pointer loop and hides the pointer, its parent and the destination dot at once.
    /// </summary>
    public void HideGuide()
    {
        StopCoroutine(nameof(CoShowTutorialGuide));

        objTutorialParent.SetActiveOptimizely(false);
        TutorialPointer.SetActiveOptimizely(false);
        Destination.ObjCached.SetActiveOptimizely(false);
    }

    /// <summary>
    /// Completes any earlier pointer tweens, waits delay seconds, then places the pointer at src
    /// and the destination dot at dst. It then loops without end: each pass restarts the pointer
    /// animation with the trail on, tweens the pointer to dst over one second, turns the trail off
    /// and waits half a second, so one pass lasts about 1.5 seconds. Only StopCoroutine ends it.
    /// </summary>
    private IEnumerator CoShowTutorialGuide(UGUIRoot.Parameter parameter)
    {
        var dst = (Vector3)parameter["dst"];
        var src = (Vector3)parameter["src"];

        var delay = (float)parameter["delay"];

        while (tutorialGuideTweenerQueue.Count > 0)
        {
            Tweener tweener = tutorialGuideTweenerQueue.Dequeue();
            tweener.Complete();
        }

        yield return new WaitForSeconds(delay);

        objTutorialParent.SetActiveOptimizely(false);

        TutorialPointer.SetActiveOptimizely(true);

        //별
        Transform tfmTarget = TutorialPointer.transform;
        tfmTarget.position = src;

        //별
        Destination.ObjCached.SetActiveOptimizely(true);
        Destination.TfmCached.position = dst;

        var duration = 1.0f;
        while (true)
        {
            TutorialTrailRenderer.enabled = true;
            TutorialAnimator.Play("play", 0, 0.0f);

            // Reset to src each pass so every tween starts from the source dot.
            tfmTarget.position = src;
            tutorialGuideTweenerQueue.Enqueue(HOTween.To(tfmTarget, duration, new TweenParms().Prop("position", dst)));

            var destination = Time.time + duration;
            while (Time.time < destination)
            {
                yield return null;

                // The pointer's parent is hidden on every frame the player drags a line or presses
                // a dot, and shown again on the next frame with neither.
                objTutorialParent.SetActiveOptimizely(!puzzleCtrl.isDraggingLine && !puzzleCtrl.isPressingDot);
            }

            TutorialTrailRenderer.enabled = false;

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Forces running message tweens to their end, then hides and empties the label before the new
    /// step's highlight and text.
    /// </summary>
    private void PrepareMessage()
    {
        if (__messageTweener != null)
        {
            __messageTweener.Complete();
            __messageTweener = null;
        }

        if (__colorTweener != null)
        {
            __colorTweener.Complete();
            __colorTweener = null;
        }

        lblMessage.gameObject.SetActiveOptimizely(false);
        lblMessage.text = string.Empty;
    }

    /// <summary>
    /// Steps 0 to 2 have a message. The label starts at src with zero alpha and, after 0.7 seconds,
    /// slides to dst and fades to full white over 0.5 seconds; for step 0 it moves from y 363 down
    /// to y 211. Any other step leaves the label hidden.
    /// </summary>
    private void SetMessage(int step)
    {
        if (__messageTweener != null)
        {
            __messageTweener.Complete();
            __messageTweener = null;
        }

        if (__colorTweener != null)
        {
            __colorTweener.Complete();
            __colorTweener = null;
        }

        string message = string.Empty;
        Vector3 src = Vector3.zero;
        Vector3 dst = Vector3.zero;

        switch (step)
        {
            case 0:
                message = "Drag the line and make\nsame shape as above.";
                src = new Vector3(0, 363, 0);
                dst = new Vector3(0, 211, 0);
                break;
            case 1:
                message = "Drag the line to the point.";
                src = new Vector3(0, 363, 0);
                dst = new Vector3(0, 211, 0);
                break;
            case 2:
                message = "Drag lines to make \nthe same shape as above.";
                src = new Vector3(0, 327, 0);
                dst = new Vector3(0, 177, 0);
                break;
            default:
                lblMessage.gameObject.SetActiveOptimizely(false);
                return;
        }

        lblMessage.gameObject.SetActiveOptimizely(true);
        lblMessage.text = message;

        {
            TweenParms tweenParms = new TweenParms().Prop("localPosition", dst).Delay(0.7f);

            Transform tfmTarget = lblMessage.transform;
            tfmTarget.localPosition = src;
            __messageTweener = HOTween.To(tfmTarget, 0.5f, tweenParms);
        }

        {
            TweenParms tweenParms = new TweenParms().Prop("color", new Color(1, 1, 1, 1.0f)).Delay(0.7f);
            lblMessage.color = new Color(1, 1, 1, 0);
            __colorTweener = HOTween.To(lblMessage, 0.5f, tweenParms);
        }
    }

    /// <summary>
    /// Returns the board to normal play: every line and dot usable, the event manager's callbacks
    /// cleared, every dot targetable, guide blinking killed, and the tutorial coroutines and
    /// pending unlock stopped.
    /// </summary>
    private void ClearAll()
    {
        GameConfiguration.allowDragLine = true;
        GameConfiguration.AllowDragOnlyOneLine(null);
        GameConfiguration.allowPressDot = true;

        SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();

        ActiveAllDot();

        //가이드 라인 종료
        while (guideSequenceQueue.Count > 0)
        {
            Sequence sequence = guideSequenceQueue.Dequeue();
            sequence.Kill();    // the guide lines blink in endless loops, which Complete does not end
        }

        StopCoroutine(nameof(CoShowTutorialGuide));
        StopCoroutine("CoFadeOutAndIn");
        StopCoroutine(nameof(CoFadeAndSwapLevel));
        CancelInvoke(nameof(UnlockStep));
    }
#endregion

#region [ Play ]
    protected override void ResetZoom()
    {
        //스텝마다 레벨이 변경되므로 하지 않음
    }

    protected override void SetLevelText(Level level)
    {
        //스텝마다 레벨이 변경되므로 무시한다.
    }

    public override void HideHint()
    {
    }

    /// <summary>
    /// Clearing the level at step 0 swaps to level 1 for step 1. Clearing at step 2 opens the
    /// tutorial clear popup, whose next action finishes the tutorial, and skips the next
    /// interstitial once. At any other step, clearing does nothing.
    /// </summary>
    public override void HandleOnClearLevel()
    {
        switch (LastStep)
        {
            case 0:
                ChangeNextLevel();
                break;
            case 2:
                var parameter = new UGUIRoot.Parameter();
                parameter.Set("replay", null);
                parameter.Set("next", new System.Action(HandleOnClickFinishTutorialButton));
                parameter.Set("style", ClearPopupHandler.Style.TUTORIAL);
                parameter.Set("levelIndex", -1);
                parameter.Set("packageName", string.Empty);
                UGUIPopup.ShowPopup("ClearPopup", parameter, null);
                AdManager.SkipInterstitialOnce();
                break;
        }
    }
#endregion

#region [ Puzzlectrl ]
    /// <summary>
    /// Skips cells with no dot object.
    /// </summary>
    private void ActiveAllDot()
    {
        puzzleCtrl.board.dotArray.ForEach2D((dot) =>
        {
            if (dot.dotObject != null)
                dot.dotObject.allowSearchCursorTarget = true;
        });
    }

    /// <summary>
    /// Disables cursor targeting on every dot, then enables only board[x, y]; the arguments come y
    /// first.
    /// </summary>
    private void ActiveOnlyOneDot(int y, int x)
    {
        puzzleCtrl.board.dotArray.ForEach2D((dot) =>
        {
            dot.dotObject.allowSearchCursorTarget = false;
        });

        puzzleCtrl.board[x, y].dotObject.allowSearchCursorTarget = true;
    }
#endregion

#region [ PlaySceneHandler.GameLogic ]
    /// <summary>
    /// These hint, button-status and color hooks have empty bodies, so the base behaviors do not
    /// run in this scene.
    /// </summary>
    public override void CheckButtonStatus(PuzzleCtrl.ActionType actionType)
    {
    }

    public override void UpdateHintButtonStatus(bool enableHintButton)
    {
    }

    protected override void HintTongTong()
    {
    }

    /// <summary>
    /// Resets the hint index and tells the puzzle and minimap controllers; the stage event reports
    /// 1 for a clear and -1 otherwise.
    /// </summary>
    public override void LeaveLevel(bool isClear = false, bool sendStageEvent = true)
    {
        lastHintIndexPossibleToShow = -1;

        puzzleCtrl.ProcessLeaveOrClear();
        minimapCtrl.ProcessLeaveOrClear();
        if (sendStageEvent)
            EndStageEvent(isClear, isClear ? 1 : -1);
    }
#endregion

    public override void SetBoardColor(int color, bool updateInventory = true)
    {

    }

    public override void SetLineColor(int inventoryIndex, bool updateInventory = true)
    {

    }

    public override void SetDotColor(int color, bool updateInventory = true)
    {

    }

    /// <summary>
    /// Ignored while any popup is open; confirming the exit leaves the level uncleared and finishes
    /// the tutorial as a skip.
    /// </summary>
    public override void OnEscape()
    {
        if (UGUIPopup.IsOpen())
            return;

        ExitPopupHandler.ShowExitPopup("BasicTutorialScene", _currentPackageName, () =>
        {
            LeaveLevel(false, true);
            Finish();
        });
    }

    /// <summary>
    /// zone and lastGameMode are read before the view enters; coming from the first scene, the
    /// activity indicator is stopped half a second later.
    /// </summary>
    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);
        __zone = _storedOpenParameter["zone"].ToString();
        __lastGameMode = (int)_storedOpenParameter["lastGameMode"];
        if (__zone.Equals("firstscene"))
        {
            Invoke(nameof(StopActivityIndicator), 0.5f);
        }
    }

    private void StopActivityIndicator()
    {
        Director.StopActivityIndicator();
    }

    /// <summary>
    /// startStep is stored as LastStep first. For a start past step 0, step 0 runs first so its
    /// setup (hidden undo, visible skip button) applies, and the starting step then replaces its
    /// guide and message; for startStep 2 this is ProcessStep(0) then ProcessStep(2).
    /// </summary>
    public override void OnEnterView (UGUIRoot.Parameter enterParameter)
    {
        base.OnEnterView(enterParameter);

        __lastPackageName = _storedOpenParameter["lastPackageName"].ToString();
        __lastLevelIndex = (int)_storedOpenParameter["lastLevelIndex"];
        LastStep = (int)enterParameter["startStep"];
        if (LastStep > 0)
        {
            ProcessStep(0);
        }
        ProcessStep(LastStep);
    }

    /// <summary>
    /// Hides every highlight first, then pops in the entry for this step: its targets grow from
    /// near-zero scale to full over 0.4 seconds after a 0.3 second delay. With no matching entry,
    /// the background stays hidden.
    /// </summary>
    public void HighlightOn(int step)
    {
        HighlightOff();

        HighlightObject showObject = highlightObjectList.Find((HighlightObject obj) => { return obj.showStep == step; });
        if (showObject == null)
        {
            objHighlightBackground.SetActiveOptimizely(false);
            return;
        }

        objHighlightBackground.SetActiveOptimizely(true);
        Vector3 from = new Vector3(0.001f, 0.001f, 1);
        Vector3 to = new Vector3(1, 1, 1);

        showObject.objTargetList.ForEach((GameObject go) =>
        {
            Transform tfm = go.transform;
            tfm.localScale = from;
            HOTween.To(tfm, 0.4f, new TweenParms().Prop("localScale", to).Delay(0.3f));
            go.SetActiveOptimizely(true);
        });
    }

    /// <summary>
    /// Shrinks every active highlight target over 0.3 seconds and deactivates it when the tween
    /// completes; inactive targets are left alone.
    /// </summary>
    public void HighlightOff()
    {
        objHighlightBackground.SetActiveOptimizely(false);

        Vector3 to = new Vector3(0.001f, 0.001f, 1);

        highlightObjectList.ForEach(delegate(HighlightObject obj)
        {
            obj.objTargetList.ForEach(delegate (GameObject go)
            {
                if (go.activeSelf == true)
                {
                    HOTween.To(go.transform, 0.3f, new TweenParms()
                        .Prop("localScale", to)
                        .OnComplete(() => go.SetActiveOptimizely(false)));
                }

            }); //foreach
        });
    }

    /// <summary>
    /// Same confirmation flow as the escape key.
    /// </summary>
    public void HandleOnClickSkipTutorialButton()
    {
        ExitPopupHandler.ShowExitPopup("BasicTutorialScene", _currentPackageName, () =>
        {
            LeaveLevel(false, true);
            Finish();
        });
    }

    private void HideUndoButton()
    {
        objUndoButton.SetActiveOptimizely(false);
    }

    /// <summary>
    /// Saves step 1 before the fade, and the level swap then runs that step.
    /// </summary>
    private void ChangeNextLevel()
    {
        LastStep = 1;

        StopCoroutine(nameof(CoFadeAndSwapLevel));
        StartCoroutine(nameof(CoFadeAndSwapLevel));
    }

    /// <summary>
    /// Locks input and fades out for half a second, leaves the cleared level, loads level index 1
    /// of the current package, fades back in and runs the saved step; ProcessStep's delayed unlock
    /// then frees input.
    /// </summary>
    private IEnumerator CoFadeAndSwapLevel()
    {
        HideGuide();
        LockImpl(string.Empty);
        SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut(0.5f);

        yield return new WaitForSeconds(0.5f);

        LeaveLevel(isClear: true, sendStageEvent: true);

        var level = DataContainer<Root>.Data.FindLevel(_currentPackageName, 1);
        LoadLevel(level, false);

        SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn(0.5f);
        ProcessStep(LastStep);
    }

    private void ShowUndoButton()
    {
        objUndoButton.SetActiveOptimizely(true);
    }

    /// <summary>
    /// Each callback saves its step before running it, so LastStep matches the step on screen.
    /// </summary>
    private void Step2Callback()
    {
        LastStep = 2;
        ProcessStep(LastStep);
    }

    private void Step3Callback()
    {
        LastStep = 3;
        ProcessStep(LastStep);
    }

    private void Step4Callback()
    {
        LastStep = 4;
        ProcessStep(LastStep);
    }

    /// <summary>
    /// Performs the normal undo, then moves to step 5 and hides undo again, unless the tutorial is
    /// already past step 4.
    /// </summary>
    public void HandleOnClickTutorialUndoButton()
    {
        HandleOnClickUndoButton();

        //5가 넘어가는 경우는 잘못된 호출임
        if (LastStep > 4)
            return;

        LastStep = 5;

        ProcessStep(LastStep);

        HideUndoButton();
    }

    public void Step6Callback()
    {
        LastStep = 6;
        ProcessStep(LastStep);
    }

    public void Step7Callback()
    {
        LastStep = 7;
        ProcessStep(LastStep);
    }

    /// <summary>
    /// Leaves the level as cleared and finishes without the skip log.
    /// </summary>
    public void HandleOnClickFinishTutorialButton()
    {
        LeaveLevel(true, true);
        Finish(skip: false);
    }

    /// <summary>
    /// Removing the cache entry means the next open of the tutorial scene builds a new instance.
    /// </summary>
    public void RemoveTutorialScene()
    {
        SingletonMonoBehaviour<UGUIRoot>.Instance.sceneCache.Remove("BasicTutorialScene");
        Destroy(gameObject);
    }

    /// <summary>
    /// Logs before anything changes, because LogSkip reads LastStep and LogPostfix reads
    /// IsExecuted, so a first completion logs without "_Again". The step is then set to -2 and the
    /// tutorial marked executed. From the first scene the player gains 3 hints and starts level 0
    /// of the first package on page 0; from the play scene the stored mode, package and level
    /// reopen; otherwise the main scene opens.
    /// </summary>
    public void Finish(bool skip = true)
    {
        if (skip)
            LogSkip();
        else
            LogFinish();

        LogManager.Log("Flow_Tutorial_End" + LogPostfix);

        //겹치는 코드 지우지 말아줘!
        ClearAll();

        LastStep = -2;

        IsExecuted = true;

        if (BMPlatform.isFirstRun)
        {
            AdManager.SkipInterstitial(90.0f);
        }

        if ("firstscene".Equals(__zone))
        {
            Package package = DataContainer<Root>.Data.GetPackageByPage(0)[0];
            CBUtility.Gain("hint", 3, "FirstTutorialFinish");
            MoveToPlayScene(PlaySceneGameMode.PACKAGE, package.packageName, 0);
        }
        else if ("playscene".Equals(__zone))
        {
            Debugger.Log("package:" + __lastPackageName + ",level:" + __lastLevelIndex, "[DEBUG]", true);
            MoveToPlayScene(__lastGameMode, __lastPackageName, __lastLevelIndex);
        }
        else
        {
            UGUIScene.ChangeTo("MainScene", null, null);
        }
    }

    /// <summary>
    /// Waits for the base close, run through the Director instance, and only then removes this
    /// scene from the cache and destroys it.
    /// </summary>
    protected override IEnumerator CoClose(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose)
    {
        yield return UGUIDirector<Director>.Instance.StartCoroutine(base.CoClose(parameter, onClose));

        RemoveTutorialScene();
    }
}

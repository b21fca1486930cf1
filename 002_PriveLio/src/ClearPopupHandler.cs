/*
 * Shows the level-clear popup in one of three styles, plays its appear animation and, for the
 * level and package styles, moves a roulette gauge from its previous value to its current one.
 * OnPreEnterView resets the top and bottom groups, hides the gauge and turns on only the chosen
 * style's objects. OnShowAnim starts the animator and StartTopTween, which fades in the top group
 * and then calls FillGauge. FillGauge grows the bar, updates the label and spin button, fades in
 * the bottom group and opens the roulette popup when the gauge is full. The tutorial style skips
 * the gauge and fades in the bottom group directly.
 */
using System;
using System.Collections.Generic;
using SeltaVex;
using PriveLio;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Data;

public class ClearPopupHandler : UGUIPopup
{
    public enum Style
    {
        LEVEL = 0,
        PACKAGE = 1,
        TUTORIAL = 2
    }

    /// <summary>
    /// Bar width for each gauge value, indexed directly by that value, so only values 0 to 5 are
    /// valid; a gauge of 3, for example, gives a width of 171.
    /// </summary>
    static readonly int[] SIZE_ARRAY =
    {
        0, 56, 112, 171, 230, 285
    };

    public ParticleSystem[] effArray;

    // make
    private int __clearLevelIndex;
    private Action onClickReplay;
    private Action onClickNext;

    // component
    public TextMeshProUGUI lblContent;
    public TextMeshProUGUI lblContentPackage;
    public TextMeshProUGUI lblContentTutorial;
    public Animator popupAnimator;
    public CanvasGroup tfmTopOffset;
    public CanvasGroup tfmBottomOffset;
    public GameObject objGaugeRoot;
    public RectTransform rtfmGaugeForeground;
    public TextMeshProUGUI lblSpinCount;
    public UGUIButton btnSpin;

    public List<GameObject> objLevelStyleList = new List<GameObject>();
    public List<GameObject> objPackageStyleList = new List<GameObject>();
    public List<GameObject> objTutorialStyleList = new List<GameObject>();

    // method
    public override void DoDataExchange()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // These callbacks are read on every enter and are called later by the replay and next
        // buttons; OnEscape also reaches onClickNext.
        onClickReplay = (Action)enterParameter["replay"];
        onClickNext = (Action)enterParameter["next"];

        BMSoundHelper.Play("7_clear", false);

        // The lock key "ClearPopup" is taken only when the gauge is already full, which is the
        // same case in which FillGauge later opens the roulette popup.
        if (DataCenter.roulette.GaugeValue == Roulette.GAUGE_MAX)
        {
            // wait for spinning roulette
            LockImpl("ClearPopup");
        }
    }

    // method
    public void ResetTopBottom()
    {
        // Running fades are killed before the alpha reset so that an unfinished tween from an
        // earlier showing cannot write over the zero values.
        HOTween.Kill(tfmTopOffset);
        HOTween.Kill(tfmBottomOffset);

        tfmTopOffset.alpha = 0;
        tfmBottomOffset.alpha = 0;

        // With no argument SetGauge shows prevGaugeValue, so the bar starts at its value from
        // before this clear.
        SetGauge();
    }

    private void StartTopTween()
    {
        HOTween.Kill(tfmTopOffset);
        tfmTopOffset.alpha = 0;

        // _storedOpenParameter holds the parameters the popup was opened with, and its "style"
        // entry must hold a Style value.
        var style = (Style)_storedOpenParameter["style"];
        if (style != Style.LEVEL && style != Style.PACKAGE)
        {
            HideGauge();
            StartBottomTween();
            return;
        }

        // Killing the bar tween and completing the label's colour tween puts both in a settled
        // state before SetGauge writes the previous value.
        HOTween.Kill(rtfmGaugeForeground);
        HOTween.Complete(lblSpinCount);

        SetGauge();
        // The spin button stays off until FillGauge's completion callback checks whether the gauge
        // is full.
        btnSpin.ChangeInteractableTo(false);
        objGaugeRoot.SetActiveOptimizely(true);

        // FillGauge starts only after the 0.3 s top fade has finished, so the bar grows once the
        // top group is visible.
        TweenParms parms = new TweenParms()
            .Prop("alpha", 1)
            .OnComplete(() => { FillGauge(); });
        HOTween.To(tfmTopOffset, 0.3f, parms);
    }

    private void StartBottomTween()
    {
        HOTween.Kill(tfmBottomOffset);
        tfmBottomOffset.alpha = 0;

        // The 0.3 s delay and the 0.3 s duration mean the bottom group is fully visible 0.6 s
        // after this call.
        HOTween.To(tfmBottomOffset, 0.3f, new TweenParms().Prop("alpha", 1).Delay(0.3f));
    }

    public void HideGauge()
    {
        objGaugeRoot.SetActiveOptimizely(false);
    }

    private void SetGauge(int? value = null)
    {
        // For example, a prevGaugeValue of 2 shows "2/" followed by GAUGE_MAX on the label and
        // sets the bar width to 112.
        int gage = value == null ? DataCenter.roulette.prevGaugeValue : (int)value;

        lblSpinCount.text = string.Format("{0}/{1}", gage.ToString(), Roulette.GAUGE_MAX);
        rtfmGaugeForeground.sizeDelta = rtfmGaugeForeground.sizeDelta.SetX(SIZE_ARRAY[gage]);
    }

    public void FillGauge()
    {
        var strBlue = new Color(0.97647060f, 0.71372550f, 0, 1);
        var strGray = new Color(0.31764707f, 0.18431373f, 0.10980392f, 1);

        // The bar width moves to the entry for the current GaugeValue over 0.3 s after a 0.2 s
        // delay, and its height is kept.
        var hwTween = new TweenParms()
            .Prop("sizeDelta", new Vector2(SIZE_ARRAY[DataCenter.roulette.GaugeValue], rtfmGaugeForeground.sizeDelta.y))
            .Delay(0.2f)
            .OnComplete(() =>
                {
                    lblSpinCount.text = string.Format("{0}/{1}", DataCenter.roulette.GaugeValue, Roulette.GAUGE_MAX);
                    // The spin button becomes usable only when the gauge has reached GAUGE_MAX.
                    btnSpin.ChangeInteractableTo(DataCenter.roulette.GaugeValue == Roulette.GAUGE_MAX);
                    StartBottomTween();

                    if (DataCenter.roulette.GaugeValue == Roulette.GAUGE_MAX)
                        OpenRoulettePopup();
                }
            );
        HOTween.To(rtfmGaugeForeground, 0.3f, hwTween);

        // The label colour is strBlue below 3 and strGray above 3. At exactly 3 it fades from
        // strBlue to strGray over 0.3 s when the previous value was 2, and is otherwise set to
        // strGray at once. This colour change starts immediately, without waiting for the bar
        // tween's delay.
        if (DataCenter.roulette.GaugeValue == 3)
        {
            if (DataCenter.roulette.prevGaugeValue == 2)
            {
                lblSpinCount.color = strBlue;
                HOTween.To(lblSpinCount, 0.3f, "color", strGray);
            }
            else
                lblSpinCount.color = strGray;
        }
        else if (DataCenter.roulette.GaugeValue < 3)
            lblSpinCount.color = strBlue;
        else
            lblSpinCount.color = strGray;
    }

    // animation
    private string GetAnimName()
    {
        var name = string.Empty;

        // A style outside the three cases leaves the name empty.
        switch ((Style)_storedOpenParameter["style"])
        {
            case Style.LEVEL:
                name = "appear";
                break;

            case Style.PACKAGE:
                name = "appear_package";
                break;

            case Style.TUTORIAL:
                name = "appear_tutorial";
                break;
        }

        return name;
    }

    public override void OnPreShowAnim()
    {
        popupAnimator.enabled = true;

        var animName = GetAnimName();

        // Playing from time 0 at speed 0 holds the popup on its first animation frame until
        // OnShowAnim replays the same clip at speed 1.
        popupAnimator.Play(animName, 0, 0.0f);
        popupAnimator.speed = 0;
    }

    public override void OnShowAnim()
    {
        popupAnimator.enabled = true;

        var animName = GetAnimName();

        popupAnimator.Play(animName, 0, 0.0f);
        popupAnimator.speed = 1;

        StartTopTween();
    }

    private void PlayAnimation()
    {
    }

    // override
    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);

        ResetTopBottom();
        HideGauge();

        var style = (Style)enterParameter["style"];
        SetUI(style);

        // The level number read here is shown on the label and is later used by
        // IsAvailableReviewPopup.
        __clearLevelIndex = (int)enterParameter["levelIndex"];
        lblContent.text = string.Format("level {0} clear!", __clearLevelIndex.ToString());

        string packageName = enterParameter["packageName"].ToString();
    }

    public override void OnLeaveView()
    {
        popupAnimator.enabled = false;
    }

    private void SetUI(Style style)
    {
        // All three lists are turned off before the chosen one is turned on, so an object listed
        // under two styles ends up active whenever one of its styles is chosen.
        objLevelStyleList.ForEach(item => { item.SetActiveOptimizely(false); });
        objPackageStyleList.ForEach(item => { item.SetActiveOptimizely(false); });
        objTutorialStyleList.ForEach(item => { item.SetActiveOptimizely(false); });

        if (style == Style.LEVEL)
            objLevelStyleList.ForEach(item => { item.SetActiveOptimizely(true); });
        else if (style == Style.PACKAGE)
            objPackageStyleList.ForEach(item => { item.SetActiveOptimizely(true); });
        else if (style == Style.TUTORIAL)
            objTutorialStyleList.ForEach(item => { item.SetActiveOptimizely(true); });
    }

    private bool IsAvailableReviewPopup()
    {
        // A review popup is considered only after clearing level 30 or 50.
        switch (__clearLevelIndex)
        {
            case 30:
            case 50:
                break;

            default:
                return false;
        }

        // 50 확율 (때에 따라서는 더 적을 수 있음)
        if (UnityEngine.Random.Range(0, 2) > 0)
            return false;

        // Once both the level check and the random check have passed,
        // ReviewPopupHandler.IsAvailable gives the final answer.
        if (ReviewPopupHandler.IsAvailable == false)
            return false;

        return true;
    }

    private bool ShowReviewPopup()
    {
        if (IsAvailableReviewPopup() == false)
            return false;

        UGUIPopup.ShowPopup("ReviewPopup");
        return true;
    }

    // event handler
    public void HandleOnClickReplayButton()
    {
        HideGauge();

        BMSoundHelper.Play("13_refresh", false);
        // The replay callback runs before the close starts, while the review popup is requested
        // only from the close-completion callback.
        onClickReplay();

        Close(null, (parameter) =>
        {
            ShowReviewPopup();
        });
    }

    public void HandleOnClickNextButton()
    {
        HideGauge();

        // The package and tutorial styles only run the next callback after closing; the level
        // style also tries to show the review popup.
        if ((Style)_storedOpenParameter["style"] == Style.PACKAGE)
        {
            Close(null, (dummyParam) =>
            {
                onClickNext();
            });
        }
        else if ((Style)_storedOpenParameter["style"] == Style.TUTORIAL)
        {
            Close(null, (dummyParam) =>
            {
                onClickNext();
            });
        }
        else
        {
            Close(null, (parameter) =>
            {
                onClickNext();
                ShowReviewPopup();
            });
        }
    }

    public void HandleOnClickHomeButton()
    {
        HideGauge();

        // The play scene is captured before closing, then both this popup and the play scene are
        // locked with the same key before leaving the level.
        var playScene = UGUIRoot.Instance.GetPlayScene();
        LockImpl("PlaySceneHandler:HandleOnFailure");

        Close(null, (param) =>
        {
            playScene.LockImpl("PlaySceneHandler:HandleOnFailure");
            playScene.LeaveLevel(true);

            bool showReviewPopup = IsAvailableReviewPopup();

            // mainscene
            UGUIScene.ChangeTo("MainScene", new UGUIRoot.Parameter().Set("popup", showReviewPopup ? "ReviewPopup" : string.Empty));
        });
    }

    private void HandleOnEarnHint()
    {
        CBUtility.Gain("hint", 1, "ClearPopupVideoButton");
    }

    public override void OnEscape()
    {
        HandleOnClickNextButton();
    }

    public override void OnHideAnim()
    {
    }

    public void HandleClickedSpinButton()
    {
    }

    private void OpenRoulettePopup()
    {
        // The particle effects are shrunk to zero while the roulette popup is open and are set
        // back to a scale of 0.1 in its close callback.
        effArray.SafeArrayForEach((ParticleSystem eff) => eff.transform.localScale = Vector3.zero);

        UGUIPopup.ShowPopup("RoulettePopup",
            null,
            (UGUIRoot.Parameter parameter) =>
            {
                effArray.SafeArrayForEach((ParticleSystem eff) => eff.transform.localScale = Vector3.one * 0.1f);
            }
        );
    }

    private void HandleOnClosePopup(UGUIRoot.Parameter parameter)
    {
    }
}

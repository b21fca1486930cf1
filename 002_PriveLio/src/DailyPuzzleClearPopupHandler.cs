/*
 * Shows the clear popup for a daily puzzle difficulty, with a title taken from the daily puzzle
 * data, a gift-to-hint animation and an optional rewarded-video button. OpenDailyClearPopup passes
 * the difficulty, which OnPreEnterView reads while SetUI shows the bottom video area only when a
 * video can be shown. OnShowAnim starts the animator and restarts CoHintAnimation. After a
 * successful video from the reward button, the popup grants one hint and shows HintPopup, then the
 * special offer reward popup when that closes.
 */
using System.Collections;
using SeltaVex;
using UnityEngine;
using TMPro;
using PriveLio;
using Holoville.HOTween;

public class DailyPuzzleClearPopupHandler : UGUIPopup
{
    // make
    int __lastSelectedDifficulty;

    // component
    public TextMeshProUGUI lblContent;
    public UGUIButton btnWatch;
    public RectTransform rtfmBottom;

    public Animator popupAnimator;

    public GameObject objRoot;
    public GameObject objGift;
    public GameObject objRibbon;
    public GameObject objHint;

    public static void OpenDailyClearPopup(int lastSelectedDifficulty, UGUIRoot.UGUIParamDelegate onClose = null)
    {
        UGUIPopup.ShowPopup("DailyPuzzleClearPopup",
            new UGUIRoot.Parameter().Set("difficulty", lastSelectedDifficulty),
            onClose
        );
    }

    // method
    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        HandleOnClickOKButton();
    }

    // override
    public override void OnLeaveView()
    {
        popupAnimator.enabled = false;
        objRoot.SetActiveOptimizely(false);
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);
        SetUI();
        // The difficulty is used as an index into the dailyPuzzle data, so it must be a valid
        // index there.
        __lastSelectedDifficulty = (int)enterParameter["difficulty"];

        lblContent.text = string.Format(
            "{0} Clear!",
            DataContainer<Data.Root>.Data.dailyPuzzle[__lastSelectedDifficulty].dailyPuzzleName
        );
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        BMSoundHelper.Play("7_clear", false);
    }

    // animation
    private string GetAnimName()
    {
        var name = "appear";

        return name;
    }

    public override void OnPreShowAnim()
    {
        popupAnimator.enabled = true;

        var animName = GetAnimName();

        popupAnimator.Play(animName, 0, 0.0f);
        popupAnimator.speed = 0;
    }

    public override void OnShowAnim()
    {
        popupAnimator.enabled = true;

        var animName = GetAnimName();

        popupAnimator.Play(animName, 0, 0.0f);
        popupAnimator.speed = 1;

        // The coroutine is stopped by name before it starts, so showing the popup again runs only
        // one copy of the animation.
        StopCoroutine("CoHintAnimation");
        StartCoroutine("CoHintAnimation");
    }

    public override void OnHideAnim()
    {
    }

    private void SetUI()
    {
        bool isPossibleToShowVideo = CBUtility.IsPossibleToShowVideo();
        // A zero scale hides the bottom area without deactivating it.
        rtfmBottom.localScale = isPossibleToShowVideo ? Vector3.one : Vector3.zero;
        
        btnWatch.ChangeOnlyTransitionTo(isPossibleToShowVideo);
    }

    // event handler
    public void HandleOnClickOKButton()
    {
        BMSoundHelper.Play("14_reward_get", false);

        Close(null);
    }

    public void HandleOnClickRewardButton()
    {
        var isVideoAvailable = btnWatch.markedStatus;

        // markedStatus is a nullable flag. The Oops popup opens only when it is explicitly false,
        // and both null and true go on to play the video.
        if (!isVideoAvailable.GetValueOrDefault() && isVideoAvailable != null)
        {
            OopsPopupHandler.Open(SetUI);
        }
        else
        {
            Debugger.Log("HandleOnClickRewardButton", "[DEBUG]");

            // The video area is hidden and the button is disabled before the video plays, so the
            // reward cannot be requested twice.
            rtfmBottom.localScale = Vector3.zero;
            btnWatch.ChangeOnlyTransitionTo(false);

            LockImpl("DailyPuzzleClearPopup");
            UGUIRoot.Instance.ShowIndicatorWithMessage("Loading...", true);

            CBUtility.ShowVideo("playscene", delegate (bool success)
            {
                // The unlock and the indicator hide run whether or not the video succeeded.
                UnlockImpl();
                UGUIRoot.Instance.HideIndicatorWithMessage();

                if (success)
                {
                    DataCenter.UpdateRewardContext();

                    HandleOnEarnHint();

                    UGUIPopup.ShowPopup("HintPopup", null,
                        delegate (UGUIRoot.Parameter param)
                        {
                            SpecialOfferRewardPopupHandler.OpenRewardPopup();
                        }
                    );
                }
            });
        }
    }

    private void HandleOnEarnHint()
    {
        CBUtility.Gain("hint", 1, "DailyClearPopupVideoButton");
    }

    private IEnumerator CoHintAnimation()
    {
        // In this timeline the ribbon grows from (0, 0.5, 1) to full size over 0.3 s, and the gift
        // pops in at 0.2 s. At 0.8 s the gift bounces and shakes. At 1.2 s its rotation is reset
        // and it grows to 1.2 over 0.2 s. At 1.6 s the gift is hidden and the hint is shown.
        objRoot.SetActiveOptimizely(true);

        objGift.SetActiveOptimizely(true);
        objHint.SetActiveOptimizely(false);

        objGift.transform.localPosition = Vector3.zero;
        objGift.transform.localScale = Vector3.zero;
        objRibbon.transform.localScale = new Vector3(0, 0.5f, 1);

        HOTween.To(objRibbon.transform, 0.3f, new TweenParms()
            .Prop("localScale", new Vector3(1, 1, 1))
            .Ease(EaseType.EaseOutBack)
        );

        yield return new WaitForSeconds(0.2f);

        objGift.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(0.5f);

        objGift.BounceInLocal(20, 2, 0.2f);
        objGift.ShakeRot(1, 7);

        yield return new WaitForSeconds(0.4f);

        objGift.transform.localRotation = Quaternion.identity;
        HOTween.To(objGift.transform, 0.2f, new TweenParms()
            .Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f))
            .Ease(EaseType.EaseInBack)
        );

        yield return new WaitForSeconds(0.4f);
        objGift.SetActiveOptimizely(false);
        objHint.SetActiveOptimizely(true);
    }
}

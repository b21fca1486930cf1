/*
 * Runs a roulette reward popup: the player spins a board tweened to the slot of the picked reward,
 * then either claims the reward or watches a video for one more spin. SetUI(int) is the single
 * switch for which buttons are visible, and each handler moves through its numbered states (0
 * ready, 1 spinning, 2 first result, 3 reward flying, 5 waiting, 6 second result). StartSpin reads
 * DataCenter.roulette.lastReceivedReward, so both spin entry points call PickReward and Use first.
 * The board angle and lastRewardIndex persist between openings, so each spin is measured from
 * where the last one stopped.
 */
using System;
using static PriveLio.Context;
using UnityEngine;
using UnityEngine.UI;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using TMPro;

public class RoulettePopupHandler : UGUIPopup
{
    private int __dummy;
    private int DummyProperty
    {
        set
        {
            __dummy = value;
        }
        get
        {
            return __dummy;
        }
    }

    public int uiFlag;

    /// <summary>
    /// The board is tweened through its "Angle" property by name, so renaming that property on
    /// RigidbodyPropertyWrapper breaks every spin tween.
    /// </summary>
    public Rigidbody2D pinBody;
    public RigidbodyPropertyWrapper boardBody;
    /// <summary>
    /// Slot index the board currently rests on. It starts at 0 and is never reset on reopening,
    /// which matches OnLeaveView keeping the board angle modulo 360 rather than zeroing it.
    /// </summary>
    int lastRewardIndex;
    public CanvasGroup canvasGroup;
    public RectTransform rtfmRouletteBoard;
    public UGUIButton btnStartSpin;
    public GameObject objClaimParent;
    public UGUIButton btnClaim;
    public UGUIButton btnSecondClaim;
    public Graphic[] sprClaimArray;
    public UGUIButton btnMoreSpin;
    public UGUIButton btnClose;
    public GameObject objStarCountRoot;
    public TextMeshProUGUI lblStarCount;
    public GameObject objAnimationStartPointSource;
    public ParticleSystem particle;
    int lastStarCount;
    /// <summary>
    /// True until the player takes a video spin. It decides whether a finished spin shows the claim
    /// state (2) or the second-claim state (6).
    /// </summary>
    private bool isFirst = true;
    public void ReadyRoulette()
    {
        // Stops any spin still running so its completion callback cannot change the UI after the
        // reset.
        HOTween.Kill(boardBody);
        SetUI(0);
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        isFirst = true;
        ReadyRoulette();

        base.OnPreEnterView(enterParameter);

        DoDataExchange();

        // The star label shows the total at entry; StartAnimation later refreshes it to the
        // post-reward total.
        lastStarCount = DataCenter.star.GetTotalStarCount();
        lblStarCount.text = lastStarCount.ToString();
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        HOTween.Kill(this.canvasGroup);
        this.canvasGroup.alpha = 0.0f;
        HOTween.To(this.canvasGroup, 0.5f, "alpha", 1.0f);

        DoDataExchange();
    }

    public override void OnLeaveView()
    {
        HOTween.Complete(this.canvasGroup);
        this.canvasGroup.alpha = 0.0f;

        // Folds the accumulated angle back into one turn while keeping the slot position, e.g.
        // 1350 becomes 270, so repeated spins do not grow the value without bound.
        boardBody.Angle = boardBody.Angle % 360f;
    }

    /// <summary>
    /// Clones the animation template under the same parent with the same local position and
    /// rotation. The caller owns the clone; StartAnimation destroys it after 1.1 s.
    /// </summary>
    public GameObject CreateAnimationStartPoint()
    {
        var instantiated = GameObject.Instantiate(objAnimationStartPointSource);
        Debugger.Assert(instantiated != null);
        instantiated.transform.SetParent(this.objAnimationStartPointSource.transform.parent);
        instantiated.transform.localPosition = this.objAnimationStartPointSource.transform.localPosition;
        instantiated.transform.localRotation = this.objAnimationStartPointSource.transform.localRotation;
        instantiated.transform.localScale = Vector3.one;
        return instantiated;
    }

    void SetUI(int sequence)
    {
        switch(sequence)
        {
            case 0:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(true);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnMoreSpin.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(false);
                break;
            }
            case 1:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnMoreSpin.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(false);
                break;
            }
            // Result after the first spin: claim and more-spin show. The claim graphics fade from
            // alpha 0 to 1 over 1 s after a 1 s delay, and the claim button stays non-interactable
            // until that fade completes.
            case 2:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(true);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnMoreSpin.gameObject.SetActiveOptimizely(true);
                var parms = new TweenParms()
                    .Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f))
                    .Delay(1.0f)
                    .OnComplete(delegate(){
                        this.btnClaim.ChangeInteractableTo(true);
                    });
                CBUtility.SafeArrayForEach(this.sprClaimArray, delegate(Graphic spr)
                {
                    HOTween.Kill(spr);
                    spr.color = new Color(1f, 1f, 1f, 0.0f);
                    HOTween.To(spr, 1.0f, parms);
                });
                this.btnClaim.ChangeInteractableTo(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(false);
                break;
            }
            case 3:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnMoreSpin.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(true);

                break;
            }
            // The only state that shows btnClose, and so the only one in which OnEscape closes the
            // popup.
            case 4:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(true);
                objStarCountRoot.SetActiveOptimizely(true);
                btnMoreSpin.gameObject.SetActiveOptimizely(true);
                break;
            }
            case 5:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(false);
                btnMoreSpin.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(false);

                break;
            }
            case 6:
            {
                btnStartSpin.gameObject.SetActiveOptimizely(false);
                objClaimParent.gameObject.SetActiveOptimizely(false);
                btnSecondClaim.gameObject.SetActiveOptimizely(true);
                btnMoreSpin.gameObject.SetActiveOptimizely(false);
                btnClose.gameObject.SetActiveOptimizely(false);
                objStarCountRoot.SetActiveOptimizely(false);

                break;
            }
        }
    }

    public void StartSpin()
    {
        // The popup stays locked for the whole 0.5 s delay and the 3.6 s spin, until the tween's
        // completion unlocks it.
        LockImpl();

        SetUI(1);

        MainThreadKeeper.AddQueueAfterSeveralSeconds(0.5f, delegate
        {
            BMSoundHelper.Play("16_rewardSpin");
            particle.gameObject.SetActiveOptimizely(true);

            var indexToMove = DataCenter.roulette.lastReceivedReward.item4;
            int distance = indexToMove - this.lastRewardIndex;
            this.lastRewardIndex = indexToMove;
            // Wraps a backward move into a forward one. For example, with 8 rewards, going from
            // index 6 to index 2 gives -4, which becomes 4.
            distance = distance < 0 ? distance + Roulette.rewardList.Count : distance;

            // Random.Range on ints excludes the maximum, so the board makes 2, 3 or 4 extra full
            // turns.
            var numOfTurn = UnityEngine.Random.Range(2, 5);
            const float duration = 3.6f;
            // Each slot spans 45 degrees. From angle 90, with 3 turns and a distance of 4: 90 +
            // 1080 + 180 = 1350, which lands four slots ahead.
            float targetAngle = this.boardBody.Angle + (numOfTurn * 360.0f) + (distance * 45f);

            TweenParms parms = new TweenParms()
                .Prop("Angle", targetAngle)
                .OnComplete(delegate ()
                {
                    particle.gameObject.SetActiveOptimizely(false);

                    HandleEndedSpin();
                    if(isFirst)
                    {
                        SetUI(2);
                    }
                    else
                    {
                        SetUI(6);
                    }
                    UnlockImpl();   
                })
                .Ease(EaseType.EaseOutCubic);

            HOTween.To(this.boardBody, duration, parms);
        });
    }

    void HandleEndedSpin()
    {
        BMSoundHelper.Stop("16_rewardSpin");
    }

    void HandleEndedAnimation()
    {
        CloseRoulettePopup();
    }

    public override void DoDataExchange()
    {
        this.btnMoreSpin.ChangeOnlyTransitionTo(CBUtility.IsPossibleToShowVideo());
    }

    
    public override void OnEscape()
    {
        if(btnClose.gameObject.activeInHierarchy)
        {
            CloseRoulettePopup();
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    public void HandleClickedStartSpinButton()
    {
        lastStarCount = DataCenter.star.GetTotalStarCount();

        DataCenter.roulette.PickReward();
        DataCenter.roulette.Use();
        StartSpin();
    }

    public void HandleClickedCloseButton()
    {
        CloseRoulettePopup();
    }

    public void HandleClickedMoreSpinButton()
    {
        // Only an explicit false markedStatus opens the oops popup; true or null go on to the
        // video flow.
        if(!btnMoreSpin.markedStatus ?? false)
        {
            OopsPopupHandler.Open(DoDataExchange);
            return;
        }
        
        SetUI(3);

        var reward = DataCenter.roulette.lastReceivedReward;
        // This reward id bypasses the fly animation and the video. It shows its own popup and
        // parks the UI in state 5, leaving isFirst unchanged.
        if(reward.item1.Equals("line_christmas3"))
        {
            SpecialOfferRewardPopupHandler.OpenFakeRewardPopup("line_christmas3", delegate()
            {   
                this.SetUI(5);
            });
            return;
        }

        // Cleared before the video so that the spin it grants ends in state 6 instead of offering
        // the first claim again.
        isFirst = false;

        StartAnimation(reward, () =>
        {
            LockImpl();

            SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...", true);
            CBUtility.ShowVideo("roulette", delegate (bool success)
            {
                UnlockImpl();
                SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();

                if (success)
                {
                    SetUI(5);

                    // On success, rewards are refreshed and a new reward is picked and used before
                    // spinning, matching the order in HandleClickedStartSpinButton.
                    DataCenter.UpdateRewardContext();

                    lastStarCount = DataCenter.star.GetTotalStarCount();

                    DataCenter.roulette.PickReward();
                    DataCenter.roulette.Use();
                    StartSpin();
                }
                else
                {
                    // A failed or cancelled video closes the popup outright, without the fade-out
                    // used by CloseRoulettePopup.
                    this.Close(null);
                }
            }, 0);
        });
    }

    public void HandleClickedClaimButton()
    {
        SetUI(3);

        var reward = DataCenter.roulette.lastReceivedReward;
        if(reward.item1.Equals("line_christmas3"))
        {
            // After the special popup finishes, HandleEndedAnimation closes the roulette, the same
            // ending as a normal claim.
            SpecialOfferRewardPopupHandler.OpenFakeRewardPopup("line_christmas3", this.HandleEndedAnimation);
            return;
        }

        StartAnimation(reward, this.HandleEndedAnimation);
    }

    /// <summary>
    /// Flies the images of the reward's slot from a clone of the start point to the star counter.
    /// The clone needs a child named after reward.item4 (the slot index), or the lookup has nothing
    /// to search. The callback runs at 1.1 s, after the 1 s move has finished and the clone is
    /// destroyed.
    /// </summary>
    void StartAnimation(QuadruplePoint<string, int, float, int> reward, System.Action callback)
    {
        BMSoundHelper.Play("15_clear_level");

        var instantiated = CreateAnimationStartPoint();
        instantiated.SetActiveOptimizely(true);

        var rewardRootObj = instantiated.transform.Find(reward.item4.ToString());
        // The labels are hidden so that only the images travel toward the star icon.
        var rewardLabels = rewardRootObj.GetComponentsInChildren<TextMeshProUGUI>(true);
        CBUtility.SafeArrayForEach(rewardLabels, delegate (TextMeshProUGUI lbl)
        {
            lbl.gameObject.SetActiveOptimizely(false);
        });

        var rewardImgs = rewardRootObj.GetComponentsInChildren<Image>(true);
        // The star icon's world position is taken once, so every image flies to the same point.
        var destination = objStarCountRoot.transform.Find("sprStar (1)").position;
        CBUtility.SafeArrayForEach(rewardImgs, delegate(Image img)
        {
            SingletonMonoBehaviour<UGUIResourceLinker>.Instance.CreateStarTrailObject(img.transform).localPosition = Vector3.zero;

            //모션 적용하고 사라짐.
            //비율
            Sequence seq1 = new Sequence(new SequenceParms());
            var parms1 = new TweenParms().Prop("localScale", new Vector3(3f, 3f, 1f)).Ease(EaseType.EaseOutExpo);
            seq1.Append(HOTween.To(img.transform, 0.2f, parms1));
            seq1.Append(HOTween.To(img.transform, 0.7f, "localScale", new Vector3(1f, 1f, 1f)));
            seq1.Play();

            Sequence seq2 = new Sequence(new SequenceParms());
            seq2.Append(HOTween.To(img, 0.7f, "color", new Color(1.0f, 1.0f, 1.0f, 0.8f)));
            seq2.Append(HOTween.To(img, 0.3f, "color", new Color(1.0f, 1.0f, 1.0f, 0.3f)));
            seq2.Play();

            //위치
            var parms2 = new TweenParms().Prop("position", destination);
            HOTween.To(img.transform, 1f, parms2);
        });

        MainThreadKeeper.AddQueueAfterSeveralSeconds(0.7f, delegate
        {
            // At 0.7 s, part-way through the 1 s flight, the counter switches to the new star
            // total.
            lblStarCount.text = DataCenter.star.GetTotalStarCount().ToString();
        });

        MainThreadKeeper.AddQueueAfterSeveralSeconds(1.1f, delegate
        {
            GameObject.Destroy(instantiated);
            
            if (callback != null)
            {
                callback();
            }
        });
    }

    void CloseRoulettePopup()
    {
        LockImpl();
        HOTween.Kill(this.canvasGroup);
        // The fade-out is started, but Close runs at once. OnLeaveView then completes this tween
        // and forces alpha to 0.
        HOTween.To(this.canvasGroup, 0.5f, "alpha", 0.0f);

        this.Close(null);
    }
}

/*
 * Shows a bonus-hint reward popup with a random title and a gift-opening animation. OnEnterView
 * reads the hint count from the parameter. OnShowAnim fills the labels with that count and
 * restarts the animation coroutine. Leaving or hiding the view deactivates objRoot, and OK and
 * escape both play a reward sound and close the popup.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Holoville.HOTween;
using SeltaVex;

/// <summary>
/// Hint popup handler
/// </summary>
public class HintPopupHandler : UGUIPopup
{
    #region Serialize fields

    public TextMeshProUGUI lblTitle;

    public TextMeshProUGUI lblContent;

    public GameObject objRoot;

    public GameObject objGift;

    public GameObject objRibbon;

    public GameObject objHint;

    #endregion

    #region Private variables

    /// <summary>
    /// Reset on every entry, so a count from an earlier showing never carries over; it is excluded
    /// from serialization.
    /// </summary>
    [System.NonSerialized]
    public int hintCount = 1;

    private readonly string[] TITLEARRAY = new string[] { "Congrats!", "Bravo!", "Hooray!" };

    #endregion

    #region Implemented from UGUIPopup

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        this.HandleOnClickOkButton();
    }

    public override void OnLeaveView()
    {
        objRoot.SetActiveOptimizely(false);
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        BMSoundHelper.Play("8_popup", false, 1f);

        // A null parameter, or one without "hintCount", yields 1; otherwise the stored value must
        // be a boxed int for the cast to succeed.
        if (enterParameter == null 
            || enterParameter.paramMap.ContainsKey("hintCount") == false)
        {
            hintCount = 1;
        }
        else
        {
            hintCount = (int)enterParameter["hintCount"];
        }
    }

    public override void OnShowAnim()
    {
        Set();
    }

    public override void OnHideAnim()
    {
        objRoot.SetActiveOptimizely(false);
    }

    #endregion

    #region Public methods

    public void Set()
    {
        // Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2 for the
        // three titles.
        lblTitle.text = TITLEARRAY[UnityEngine.Random.Range(0, TITLEARRAY.Length)];
        lblContent.text = string.Format("You got the {0} Bonus Hint", hintCount);

        // Stopping first means a repeated Set restarts the animation from the beginning instead of
        // running two copies.
        StopCoroutine("CoHintAnimation");
        StartCoroutine("CoHintAnimation");
    }

    IEnumerator CoHintAnimation()
    {
        objRoot.SetActiveOptimizely(true);
        objGift.SetActiveOptimizely(true);
        objHint.SetActiveOptimizely(false);
        // Position, scale and ribbon are reset so each run starts from the same pose, including
        // after a run that was stopped midway.
        objGift.transform.localPosition = Vector3.zero;
        objGift.transform.localScale = Vector3.zero;
        objRibbon.transform.localScale = new Vector3(0f, 0.5f, 1f);

        HOTween.To(objRibbon.transform
                , 0.3f
                , new TweenParms()
                .Prop("localScale", new Vector3(1f, 1f, 1f))
                .Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(0.2f);

        objGift.Popup(0.5f);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(0.5f);

        objGift.BounceInLocal(20f, 2, 0.2f);
        objGift.ShakeRot(1f, 7f);

        yield return new WaitForSeconds(0.4f);

        objGift.transform.localRotation = Quaternion.identity;

        HOTween.To(objGift.transform
                , 0.2f
                , new TweenParms()
                .Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f))
                .Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.4f);

        objGift.SetActiveOptimizely(false);
        objHint.SetActiveOptimizely(true);
    }

    #endregion

    #region Inspector Events

    public void HandleOnClickOkButton()
    {
        BMSoundHelper.Play("14_reward_get", false, 1f);

        Close(null, null);
    }

    #endregion
}

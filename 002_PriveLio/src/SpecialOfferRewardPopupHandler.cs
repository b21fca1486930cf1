/*
 * Shows the reward popup for a newly granted skin item. The enter parameters give the item name, a
 * count and an optional camera depth, and the name selects one of four display categories that set
 * the message. On show, the animator plays from its start and a coroutine runs a gift-box reveal,
 * then activates only the item objects of that category. OpenRewardPopup opens it only when the
 * binder reports a pending item; OpenFakeRewardPopup opens it for any name at depth 26 and calls
 * back on close.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using UGUIPopupCommons;
using SeltaVex;

public class SpecialOfferRewardPopupHandler : UGUIPopup
{
    int __count;
    string __itemName;
    /// <summary>
    /// Set to Nail, String, Board or Bundle in OnPreEnterView, or left empty for other names;
    /// SetReward compares against these exact words.
    /// </summary>
    string __itemDisplayName;
    
    public TextMeshProUGUI lblContent;
    public Animator popupAnimator;

    public GameObject objRoot;
    public GameObject objGift;
    public GameObject objRibbon;
    public GameObject objRewardRoot;

    public List<GameObject> dotObjectItemList;

    public List<GameObject> lineObjectItemList;

    public List<GameObject> boardObjectItemList;

    public List<GameObject> bundleObjectItemList;


    public static bool OpenRewardPopup()
    {
        // A null or empty name means no reward is pending, so nothing opens and false is returned.
        var itemDifinitionName = DataCenter.rewardedItemBinder.CheckRewardPopup();
        if (string.IsNullOrEmpty(itemDifinitionName))
        {
            return false;
        }

        UGUIPopup.ShowPopup("SpecialOfferRewardPopup", new UGUIRoot.Parameter().Set("name", itemDifinitionName).Set("count", 1));
        return true;
    }

    public static bool OpenFakeRewardPopup(string itemName, System.Action callback)
    {
        // Depth 26 overrides the default camera depth of 22, and the callback is invoked on close
        // only when it is not null.
        UGUIPopup.ShowPopup("SpecialOfferRewardPopup", new UGUIRoot.Parameter().Set("name", itemName).Set("count", 1).Set("depth", 26), delegate (UGUIRoot.Parameter param)
        {
            if (callback != null)
            {
                callback();
            }
        });
        return true;
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
    }

    public override void OnHideAnim()
    {
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
    {
        base.OnPreEnterView(enterParameter);

        // The camera depth defaults to 22 unless the parameter map has a depth key, such as the 26
        // sent by OpenFakeRewardPopup.
        int depth = 22;
        if (enterParameter.paramMap.ContainsKey("depth"))
        {
            depth = (int)enterParameter["depth"];
        }
        this.sceneMainCamera.depth = depth;
        
        __itemName = enterParameter["name"].ToString();
        // count is read with an int unboxing cast, so it must be stored as an int.
        __count = (int)enterParameter["count"];
        __itemDisplayName = string.Empty;

        string contentString = "You got a new type of {0}!\nGo & try it while you play levels!";

        // Categories are tested in order and the first matching branch wins: dot names, then line
        // names, then board, then bundle.
        if (CBUtility.Contains(__itemName, "dot_christmas1", "dot_christmas2"))
        {
            __itemDisplayName = "Nail";
            lblContent.text = string.Format(contentString, __itemDisplayName);
        }
        else if (CBUtility.Contains(__itemName, "line_christmas1", "line_christmas2", "line_christmas3"))
        {
            __itemDisplayName = "String";
            lblContent.text = string.Format(contentString, __itemDisplayName);
        }
        else if (__itemName.Contains("board_christmas1"))
        {
            __itemDisplayName = "Board";
            lblContent.text = string.Format(contentString, __itemDisplayName);
        }
        else if (__itemName.Contains("christmasSkinPackage"))
        {
            __itemDisplayName = "Bundle";
            lblContent.text = "You got some new skin items!\nGo & try it while you play levels!";
        }
        else
        {
            // An unknown name leaves the display name empty and the message text unchanged, so
            // SetReward later hides every item list.
            Debugger.Assert(false);
        }
    }

    public void HandleOnClickCloseButton()
    {
        Close(null);
    }

    public override void DoDataExchange()
    {
    }

    string GetAnimName()
    {
        string ret = "appear";
        return ret;
    }

    /// <summary>
    /// Plays the appear state at time 0 with speed 0, holding its first frame; OnShowAnim replays
    /// it from 0 at speed 1.
    /// </summary>
    public override void OnPreShowAnim()
    {
        popupAnimator.enabled = true;
        var animName = GetAnimName();
        popupAnimator.Play(animName, 0, 0);
        popupAnimator.speed = 0;
    }

    public override void OnShowAnim()
    {
        popupAnimator.enabled = true;
        var animName = GetAnimName();
        popupAnimator.Play(animName, 0, 0);
        popupAnimator.speed = 1;

        // Stopping by name first keeps only one reveal running if show is called again, and the
        // string start lets that string stop find it.
        StopCoroutine("CoItemAnimation");
        StartCoroutine("CoItemAnimation");
    }

    private void PlayAnimation()
    {

    }

    public override void OnLeaveView()
    {
        // Disabling objRoot hides the reveal; CoItemAnimation reactivates it when it starts.
        popupAnimator.enabled = false;
        objRoot.SetActiveOptimizely(false);
    }

    public override void OnEscape()
    {
        Close(null);
    }

    /// <summary>
    /// The waits add up to 1.6 s. The ribbon grows from x=0 over 0.3 s, and the gift pops in at 0.2
    /// s, then bounces and shakes 0.6 s later. Its rotation is reset at 1.2 s as it scales to 1.2,
    /// and it is hidden at 1.6 s, when the reward objects appear.
    /// </summary>
    IEnumerator CoItemAnimation()
    {
        objRoot.SetActiveOptimizely(true);

        objGift.SetActiveOptimizely(true);
        objRewardRoot.SetActiveOptimizely(false);
        objGift.transform.localPosition = Vector3.zero;
        objGift.transform.localScale = Vector3.zero;
        objRibbon.transform.localScale = new Vector3(0, 0.5f, 1);
        Holoville.HOTween.HOTween.To(objRibbon.transform, 0.3f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1f, 1, 1)).Ease(Holoville.HOTween.EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.2f);

        objGift.Popup(0.5f);
        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(0.5f);

        objGift.BounceInLocal(20, 2, 0.2f);
        objGift.ShakeRot(1, 7);
        yield return new WaitForSeconds(0.4f);
        objGift.transform.localRotation = Quaternion.identity;
        Holoville.HOTween.HOTween.To(objGift.transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1.2f)).Ease(Holoville.HOTween.EaseType.EaseInBack));
        yield return new WaitForSeconds(0.4f);
        objGift.SetActiveOptimizely(false);

        SetReward();
        objRewardRoot.SetActiveOptimizely(true);
    }

    void SetReward()
    {
        // Each of the four lists is shown only for its own category, so at most one list stays
        // active, or none for an unknown name.
        bool isString = __itemDisplayName.Equals("String");
        bool isNail = __itemDisplayName.Equals("Nail");
        bool isBoard = __itemDisplayName.Equals("Board");
        bool isBundle = __itemDisplayName.Equals("Bundle");

        for (int i = 0; i < dotObjectItemList.Count; i++)
        {
            dotObjectItemList[i].SetActiveOptimizely(isNail);
        }
        for (int i = 0; i < lineObjectItemList.Count; i++)
        {
            lineObjectItemList[i].SetActiveOptimizely(isString);
        }
        for (int i = 0; i < boardObjectItemList.Count; i++)
        {
            boardObjectItemList[i].SetActiveOptimizely(isBoard);
        }
        for (int i = 0; i < bundleObjectItemList.Count; i++)
        {
            bundleObjectItemList[i].SetActiveOptimizely(isBundle);
        }
    }

    public void HandleOnClickClosePopup()
    {
        Close(null);
    }

}

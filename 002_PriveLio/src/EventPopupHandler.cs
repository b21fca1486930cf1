/*
 * Shows at most one pending event notification per call, passes its item to CBUtility.Gain when
 * the popup enters view, and plays a gift-opening animation. OpenEventPopup scans the notification
 * array, skips entries meant for the other platform, and opens the first one whose PlayerPrefs key
 * has never been written. The parameters set there are read back by OnEnterView. Clear stops the
 * tween sequence and the coroutine on entering and on leaving view.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using SeltaVex;
using TMPro;

public class EventPopupHandler : UGUIPopup
{
    #region Serialize fields

    public TextMeshProUGUI lblTitle;

    public TextMeshProUGUI lblContent;

    public GameObject objRoot;

    public GameObject objGift;

    public GameObject objRibbon;

    public GameObject objHint;

    public TextMeshProUGUI lblMessage;

    #endregion
    
    #region Private variables

    /// <summary>
    /// Holds the bounce-and-shake sequence built in CoHintAnimation so Clear can complete it early;
    /// it is null when no sequence has been built since the last Clear.
    /// </summary>
    private Sequence __seq;
    
    #endregion

    #region Static methods

    public static bool OpenEventPopup(System.Action callback)
    {
        // A null array means there is nothing to show, so the caller gets false and the callback
        // is never invoked.
        if (DataContainer<Data.Root>.Data.eventNotificationArray == null)
        {
            return false;
        }

        for (int i = 0; i < DataContainer<Data.Root>.Data.eventNotificationArray.Length; i++)
        {
            Data.EventNotification notification = DataContainer<Data.Root>.Data.eventNotificationArray[i];

            // In the editor and on Android devices only Android entries pass, and on iOS only
            // non-Android entries pass. On any other platform no entry is skipped.
            if (DefineHelper.IsEditor)
            {
                if (notification.isAndroid == false) continue;
            }
            if (DefineHelper.IsAndroidDevice)
            {
                if (notification.isAndroid == false) continue;
            }
            if (DefineHelper.IsIOSDevice)
            {
                if (notification.isAndroid) continue;
            }

            var key = string.Format("key.eventnoti.{0}", notification.uniqueKey);

            // The key is written before the popup opens, so the notification counts as seen even
            // if the popup is dismissed without a button. For uniqueKey 7 the key is
            // "key.eventnoti.7".
            if (PlayerPrefsHelper.HasKey(key) == false)
            {
                PlayerPrefsHelper.intValue[key] = 0;

                UGUIPopup.ShowPopup("EventPopup"
                    , new UGUIRoot.Parameter()
                    .Set("itemKey", notification.itemKey)
                    .Set("itemCount", notification.itemCount)
                    .Set("title", notification.title)
                    .Set("content", notification.content)
                    .Set("message", notification.message)
                    , delegate (UGUIRoot.Parameter param)
                    {
                        // The callback is invoked without a null check, so callers that reach a
                        // pending notification must pass one.
                        callback();
                    });

                return true;
            }
        }
        return false;
    }
    #endregion

    #region Private logics

    void Clear()
    {
        if (__seq != null)
        {
            __seq.Complete();
            __seq = null;
        }

        // StopCoroutine is called only while the object is active, the same condition under which
        // OnPreShowAnim starts the coroutine.
        if (ObjCached.activeInHierarchy)
        {
            StopCoroutine("CoHintAnimation");
        }
    }

    #endregion

    #region Coroutine

    IEnumerator CoHintAnimation()
    {
        objRoot.SetActiveOptimizely(true);
        objGift.SetActiveOptimizely(true);
        objHint.SetActiveOptimizely(false);
        objGift.transform.localScale = Vector3.zero;
        objRibbon.transform.localScale = new Vector3(0f, 0.5f, 1f);

        HOTween.To(objRibbon.transform
                , 0.3f
                , new TweenParms()
                .Prop("localScale", new Vector3(1f, 1f, 1f))
                .Ease(EaseType.EaseOutBack));

        yield return new WaitForSeconds(0.2f);

        objGift.Popup(0.5f);

        // The waits of 0.2, 0.1 and 0.5 seconds place the bounce and shake 0.8 seconds after the
        // coroutine starts.
        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(0.5f);

        this.__seq = new Sequence();

        this.__seq.Insert(0f, objGift.Bounce(0.2f, 2, 0.2f));
        this.__seq.Insert(0f, objGift.ShakeRot(1f, 7f));

        objGift.transform.localRotation = Quaternion.identity;

        this.__seq.Play();

        yield return new WaitForSeconds(0.4f);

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

    #region Public methods

    public void Set(UGUIRoot.Parameter parameter)
    {
        lblTitle.text = parameter["title"].ToString();
        lblContent.text = parameter["content"].ToString();
        lblMessage.text = parameter["message"].ToString();
    }

    #endregion

    #region Implemented from UGUIPopup

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        CloseEventPopup();
    }

    public override void OnLeaveView()
    {
        Clear();
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        BMSoundHelper.Play("8_popup", false, 1f);

        // Clear runs before the labels and the item are set, so an animation left from an earlier
        // showing is completed first.
        Clear();

        Set(enterParameter);
        // The item is handed over as soon as the popup enters view, before the player presses OK
        // or close.
        ReceiveItem(enterParameter["itemKey"].ToString(), (int)enterParameter["itemCount"]);
    }

    private void ReceiveItem(string item, int count)
    {
        CBUtility.Gain(item, count, "EventPopup");
    }

    public override void OnPreShowAnim()
    {
        if (ObjCached.activeInHierarchy)
        {
            // The coroutine is started by name so that Clear's string-based StopCoroutine call can
            // stop it.
            StartCoroutine("CoHintAnimation");
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    #endregion

    #region Inspector Events

    public void HandleOnClickOK()
    {
        CloseEventPopup();
    }

    public void HandleOnClickClose()
    {
        CloseEventPopup();
    }

    #endregion

    #region Private methods

    private void CloseEventPopup()
    {
        Close(null, null);
    }

    #endregion
}

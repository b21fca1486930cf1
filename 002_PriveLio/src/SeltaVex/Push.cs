/*
 * FIRMImpl is a base with no-op virtual members, and Create builds the Firebase-backed subclass.
 * Push's static constructor wires token and message handlers into that object on first use. Each
 * message's data dictionary becomes a Msg that is validated before it reaches subscribers. The
 * Enable flag is kept in PlayerPrefs and reported to Firebase Analytics as a user property.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;
using Firebase.Messaging;
using PriveLio;

namespace SeltaVex {
public class FIRMImpl{

    public FIRMImpl() {
    }

    /// <summary>
    /// Always returns a FIRMRuntimeImpl, so every call made through Push reaches the real
    /// FirebaseMessaging events.
    /// </summary>
    public static FIRMImpl Create() {
        FIRMImpl impl = null;
        impl = new FIRMRuntimeImpl();
        return impl;
    }    


    public virtual void Subscribe(string topic) {
    }


    public virtual void UnSubscribe(string topic) {
    }

    public virtual void RemoveMessageHandler(EventHandler<MessageReceivedEventArgs> handler) {

    }

    public virtual void AddTokenReceivedEvent(EventHandler<TokenReceivedEventArgs> handler) {

    }

    public virtual void AddMessageHandler(EventHandler<MessageReceivedEventArgs> handler) {

    }

    public virtual void DoAction() {

    }
};




public static class Push
{
    public class Msg 
    {
        /// <summary>
        /// The do-while(false) serves as a block that any failed check can leave with break.
        /// isWrong starts true and is cleared only after every check passes. For example, amount
        /// "0" parses but fails the positive check, "abc" throws FormatException, and "99999999999"
        /// throws OverflowException; each of these leaves IsWrong true.
        /// </summary>
        public Msg(IDictionary<string, string> dic) {
            this.isWrong = true;
            do {

                if (!dic.ContainsKey("title") || !dic.ContainsKey("desc") || !dic.ContainsKey("item") || !dic.ContainsKey("amount")) {
                    Debugger.Assert(false, "SeltaVex.Push _ key is missing");
                    break;
                }

                // These fields are set before the item and amount checks, so a rejected Msg may
                // still carry them.
                this.title = dic["title"];
                this.desc = dic["desc"];
                this.item = dic["item"];

                // Only item keys that Wallet recognises are accepted.
                if (Wallet.Get(this.item) == null) {
                    Debugger.Assert(false, "SeltaVex.Push _ itemKey is wrong");
                    break;
                }

                int amount = -1;
                try {
                    amount = int.Parse(dic["amount"]);
                } catch (FormatException)
                {
                    Debugger.Assert(false, "SeltaVex.Push _ amount value _ wrong format");
                    break;
                }
                catch (OverflowException)
                {
                    Debugger.Assert(false, "SeltaVex.Push _ amount value _ overflow");
                    break;
                }


                if (amount <= 0) {
                    Debugger.Assert(false, "SeltaVex.Push _ item amount <= 0");
                    break;
                }

                this.amount = amount;
                this.isWrong = false;
            } while (false);
        }

        bool isWrong;
        public string title;
        public string desc;
        public string item;
        public int amount;

        public bool IsWrong {
            get { return this.isWrong; }
        }
    }


    /// <summary>
    /// Static field initializers run before this body, so impl is null here and handlers get
    /// attached exactly once.
    /// </summary>
    static Push()
    {
        if (impl == null)
        {
            impl = FIRMImpl.Create();
            impl.AddTokenReceivedEvent(OnFIRTokenReceived);
            impl.AddMessageHandler(OnFIRMessageReceived);
        }

        int en = PlayerPrefs.GetInt("push_noti", 0);
        // Assigning through the property, not the field, writes the value back to PlayerPrefs and
        // sends the "noti" user property every time Push is first used.
        Push.Enable = (en == 1) ? true : false;
    }

    // settings variable
    static FIRMImpl impl = null;
    static bool enable = false;

    static Action<Msg> onMsgReceived = null;

    public static bool Enable {
        get { return enable; }
        set {
            enable = value;

            int en = (enable) ? 1 : 0;
            PlayerPrefs.SetInt("push_noti", en);
            
            FirebaseAnalytics.SetUserProperty("noti", GetNotificationValue());
        }
    }

    /// <summary>
    /// Converts the flag to the "1"/"0" string used as the analytics user property value.
    /// </summary>
    private static string GetNotificationValue() {
        // 알람 보내기 수신 설정되어있는 사람
        if (Push.Enable)
            return "1";
        if (!Push.Enable)
            return "0";


        Debugger.Assert(false, "SeltaVex.Push enable error");
        return "0";
    }

    static 
    void ProcessMessageData(IDictionary<string, string> dic) {

        Msg msg = new Msg(dic);

        // Malformed messages are only asserted and then dropped, so subscribers receive only
        // validated Msg objects.
        if (msg.IsWrong) {
            Debugger.Assert(false, "---- SeltaVex.Push _  Message is wrong format");
        }else if (onMsgReceived != null) {
            onMsgReceived(msg);
        }
    }


    // --------------- FIR
    static void OnFIRMessageReceived(System.Object sender, MessageReceivedEventArgs args) {
        if (args.Message.Data != null) {
            ProcessMessageData(args.Message.Data);
        }
    }

    static void OnFIRTokenReceived(System.Object sender, TokenReceivedEventArgs token) {

        Debugger.Log("devicetoken : " + token.Token, "[DEBUG]", true);
        // Sends the device token as an analytics event through DWATTHelper.
        DWATTHelper.logEvent("devicetoken", token.Token);
    }

    /// <summary>
    /// Credits the message's item and amount, then saves the wallet at once so the grant persists.
    /// </summary>
    public static void ProcessGainItem(Msg msg) {
        Wallet.Gain(msg.item, msg.amount);
        Wallet.Save();
    }

    // ---- msg action
    public static void AddMessageHandler(Action<Msg> handler) {
        // Delegates are multicast, so adding the same handler twice makes it run twice per
        // message, and each removal takes away one copy.
        onMsgReceived += handler;
    }

    public static void RemoveMessageHandler(Action<Msg> handler) {
        onMsgReceived -= handler;
    }
}
}

/*
 * Forwards each FIRMImpl operation to the static FirebaseMessaging API. Handlers are therefore
 * attached to global events rather than to this instance, and DoAction does nothing here.
 */
using System;
using UnityEngine;
using Firebase.Analytics;
using Firebase.Messaging;

namespace SeltaVex
{
    public class FIRMRuntimeImpl : FIRMImpl
    {
        public FIRMRuntimeImpl()
        {
        }

        public override void Subscribe(string topic)
        {
            FirebaseMessaging.Subscribe(topic);
        }


        public override void UnSubscribe(string topic)
        {
            FirebaseMessaging.Unsubscribe(topic);
        }


        public override void RemoveMessageHandler(EventHandler<MessageReceivedEventArgs> handler)
        {
            // Removing a handler that was never added leaves the event unchanged, as for any C#
            // event.
            FirebaseMessaging.MessageReceived -= handler;
        }

        public override void AddTokenReceivedEvent(EventHandler<TokenReceivedEventArgs> handler)
        {
            FirebaseMessaging.TokenReceived += handler;
        }

        public override void AddMessageHandler(EventHandler<MessageReceivedEventArgs> handler)
        {
            FirebaseMessaging.MessageReceived += handler;
        }

        public override void DoAction()
        {
        }
    }
}

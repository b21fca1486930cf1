/*
 * Implements the FIRMImpl operations without Firebase calls. Topic subscriptions are kept as flags
 * in a dictionary, and handlers are combined into instance delegates. DoAction lets code raise a
 * message event by hand.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Firebase.Analytics;
using Firebase.Messaging;

namespace SeltaVex
{
    public class FIRMDummyImpl : FIRMImpl
    {
        EventHandler<MessageReceivedEventArgs> messageHandler = null;
        EventHandler<TokenReceivedEventArgs> tokenHandler = null;

        /// <summary>
        /// Maps each topic to whether it is currently subscribed. Unsubscribing a topic never seen
        /// before still adds it with false, so the dictionary keeps every topic ever named.
        /// </summary>
        Dictionary<string, bool> topics = new Dictionary<string, bool>();


        public FIRMDummyImpl()
        {
        }

        /// <summary>
        /// Sets the topic's flag to true whether or not the key already exists. For example,
        /// Subscribe("a") then UnSubscribe("a") leaves one entry, a=false.
        /// </summary>
        public override void Subscribe(string topic)
        {
            if (!this.topics.ContainsKey(topic))
            {
                this.topics.Add(topic, true);
                return;
            }

            this.topics[topic] = true;
        }


        public override void UnSubscribe(string topic)
        {
            if (!this.topics.ContainsKey(topic))
            {
                this.topics.Add(topic, false);
                return;
            }

            this.topics[topic] = false;
        }


        public override void RemoveMessageHandler(EventHandler<MessageReceivedEventArgs> handler)
        {
            this.messageHandler -= handler;
        }

        public override void AddTokenReceivedEvent(EventHandler<TokenReceivedEventArgs> handler)
        {
            this.tokenHandler += handler;
        }

        public override void AddMessageHandler(EventHandler<MessageReceivedEventArgs> handler)
        {
            this.messageHandler += handler;
        }

        /// <summary>
        /// Raises the message event with an empty FirebaseMessage only when some handler is
        /// attached. Push.OnFIRMessageReceived passes it on only if its Data is non-null.
        /// </summary>
        public override void DoAction()
        {
            if (messageHandler != null)
            {
                this.messageHandler(this, new MessageReceivedEventArgs(new FirebaseMessage()));
                UnityEngine.Debug.Log("call event handler");
            }
        }
    }
}

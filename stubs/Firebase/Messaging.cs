// Stand-in for Firebase.Messaging: with no messaging server, topics are only logged, and no
// token or message ever arrives; the event and argument types let handlers be added and raised.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public enum Error
	{
		None = 0,
		Unknown = 1,
		NoRegistrationToken = 2,
		InvalidTopicName = 3
	}

	public class FirebaseMessage
	{
		public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage msg) { Message = msg; }
		public FirebaseMessage Message { get; private set; }
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token) { Token = token; }
		public string Token { get; private set; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static void Subscribe(string topic) { UnityEngine.Debug.Log("[Messaging] subscribe " + topic); }
		public static void Unsubscribe(string topic) { UnityEngine.Debug.Log("[Messaging] unsubscribe " + topic); }
	}
}

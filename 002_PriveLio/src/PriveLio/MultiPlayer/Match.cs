/*
 * Match is a static front for one active MatchImplBase, so SetActive must run before any other
 * member, because each forwarding call and TypeName dereferences impl. Calls such as Open, Ready,
 * Send, Fin, ReMatch and Close pass straight to that implementation. Its OnRecv, OnFin and OnClose
 * delegates are re-raised here as events. The two users and the master flag live here but are
 * written by the implementation when a room opens.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;

namespace PriveLio.MultiPlayer
{
	public static class Match
	{
		[Serializable]
		public class User
		{
			//가리고자하는 닉네임이나 프리팹 인덱스 등을 담는다.
			public object userData;
			//Ready가 불려졌는지.
			public bool	ready;
			//연장전 0,1,2  0:대답안함 1:거절 2:승낙
			public int rematchAnswer;
		}
		/// <summary>
		/// Both users are created by the active implementation when the room opens; Ready, ReMatch
		/// and incoming packets then read and write them.
		/// </summary>
		public static User Me, Opponent;

		//방장이냐?
		static bool isMaster = false;
		//겜 변형을위한 인덱스.
		public static int gameVariant = 0;

		//이벤트, 상위로 전달하는 이벤트임.
		public static event Action<object> OnSend;
		public static event Action<object> OnRecv;
		public static event Action<object> OnFin;
		public static event Action<bool> OnClose;

		public static bool IsMaster
		{
			get{return isMaster;}
			set{ isMaster = value;}
		}
		public static string TypeName{get{return impl.GetType().FullName;}}
		static MatchImplBase impl;

		public static void SetActive (MatchImplBase _impl)
		{
			Debugger.Log ("Match.SetActive : " + _impl.GetType().FullName, "[DEBUG]");
			// Detaching the previous implementation's delegates stops a replaced implementation
			// from still raising Match events.
			if (impl != null)
			{
				impl.OnRecv -= FireOnRecv;
				impl.OnFin -= FireOnFin;
				impl.OnClose -= FireOnClose;
			}
			impl = _impl;
			impl.OnRecv += FireOnRecv;
			impl.OnFin += FireOnFin;
			impl.OnClose += FireOnClose;
		}
		/// <summary>
		/// Clears both ready flags and both rematch answers, so the next Ready and ReMatch
		/// handshake starts from zero; the base class calls it when a rematch resolves.
		/// </summary>
		public static void InitUser()
		{
			Debugger.Assert (Me != null, "Match101.InitUser :: Me. is null");
			Debugger.Assert (Opponent != null, "Match101.InitUser :: Me. is null");
			Me.ready = false;
			Me.rematchAnswer = 0;
			Opponent.ready = false;
			Opponent.rematchAnswer = 0;
		}
		public static bool IsOpen{get { return impl.IsOpen; }}
		public static void Open(int _gameVariant, Action<bool> callback)
		{
			gameVariant = _gameVariant;
			impl.Open (_gameVariant, callback);
		}
		public static void Ready(object userData, object pkt, Action<User, object> callback)
		{		
			impl.Ready (userData, pkt, callback);
		}
		public static void Send(object msg)
		{
			impl.Send(msg);
			// OnSend fires only after the implementation has sent a PLAY message; READY, FIN and
			// REMATCH packets never raise it.
			FireOnSend(msg);
		}
		public static void ReMatch(bool answer, Action<bool> callback)
		{
			impl.ReMatch(answer, callback);
		}
		public static void Close(bool opponent)
		{
			impl.Close(opponent);
		}
		public static void Fin(object pkt)
		{		
			impl.Fin(pkt);
		}

		static void FireOnSend(object msg){if(OnSend != null) OnSend(msg);}
		static void FireOnRecv(object msg){if(OnRecv != null) OnRecv(msg);}
		static void FireOnFin(object msg){if(OnFin != null) OnFin(msg);}
		static void FireOnClose(bool opponent){if(OnClose != null) OnClose(opponent);}
	}
}

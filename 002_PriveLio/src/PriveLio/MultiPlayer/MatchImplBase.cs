/*
 * MatchImplBase drives one two-player match through the states NONE, OPEN, OPENED, READY, PLAY,
 * FIN and REMATCH, then back to OPENED. Subclasses supply OpenImpl, CloseImpl and
 * SendInternalImpl, and report back through OnOpenInternal and OnRecvInternal. The ready and
 * rematch handshakes finish on whichever side learns both answers last. Each packet is one command
 * byte followed by a BinaryFormatter payload, and decoding accepts only a limited set of types.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;

using System;
using System.IO;

namespace PriveLio.MultiPlayer
{
	public class MatchImplBase
	{
		/// <summary>
		/// 각각의 플랫폼에서 만들 클라이언트(Ex.GPGS, Local...)는 이 클래스를 상속받아야한다.
		/// </summary>
		public enum STATE
		{
			NONE	= 0,
			OPEN	,
			OPENED	,
			READY	,
			PLAY	,
			FIN		,
			REMATCH ,
		}
		[Serializable]
		public class ReadyPacket
		{
			public object userData;
			public object message;
		}
		/// <summary>
		/// The state is static, so every implementation shares it, and swapping implementations
		/// through Match.SetActive does not reset it.
		/// </summary>
		private static STATE state;
		public static STATE State
		{
			get{return state;}
			private set
			{
				Debug.Log ("Match101.Set state called : " + state + "->" + value);
				state = value;
			}
		}
		protected object opponentReadyMessage;

		public Action<object> OnRecv;
		public Action<object> OnFin;
		public Action<bool> OnClose;
		protected Action<bool> openCallback;

		/// <summary>
		/// Given the enum order, OPENED through REMATCH (2 to 6) all count as open.
		/// </summary>
		public bool IsOpen{ get{return (int)state  >= (int)STATE.OPENED;}}
		public void Open(int _gameVariant, Action<bool> callback)
		{
			Debugger.Assert (state == STATE.NONE, "Match101.Open state:" + state);
			Debugger.Assert(callback != null);
			// The callback is kept so that Close can still report false if the match closes before
			// OnOpenInternal runs.
			openCallback = callback;
			State = STATE.OPEN;
			OpenImpl (_gameVariant, callback);
		}
	
		protected virtual void OpenImpl (int _gameVariant, Action<bool> callback)
		{
			Debugger.Assert (false, "MatchImplBase.OpenImpl called");
		}

		/// <summary>
		/// A subclass calls this once the connection is settled. Success moves to OPENED and
		/// failure returns to NONE, so Open can be called again. Clearing the callback afterwards
		/// stops a later Close from calling it a second time.
		/// </summary>
		protected void OnOpenInternal (bool success)
		{
			Debugger.Assert (state == STATE.OPEN, "Match101.OnOpenInternal state: " + state);
			Debugger.Assert (openCallback != null, "MatchImplBase.OnOpenInternal : openCallback is null");
			if(State != STATE.OPENED) //Open이 2번 연속 불렸을때... (데이터 넘겨줄때)
				State = success ? STATE.OPENED : STATE.NONE;
			
			Platform.SafeCallback(openCallback, success);

			openCallback = null;
		}
		
		/// <summary>
		/// The early return on NONE makes repeated closes do nothing. Otherwise a pending open
		/// callback receives false, the ready and rematch callbacks are dropped without being
		/// called, OnClose is raised, and CloseImpl runs last.
		/// </summary>
		public void Close(bool opponent)
		{
			Debugger.Log ("Match101.Close called " + state, "[DEBUG]");
			//openCallback, readycallback, rematchcallback을 여기서 처리함.
			if(state == STATE.NONE) //GPGS OnLeftRooom check.
				return;

			state = STATE.NONE;
			Platform.SafeCallback(openCallback, false);
			openCallback = null;
			readyCallback = null;
			rematchCallback = null;

			OnClose(opponent);

			CloseImpl (opponent);
		}
		protected virtual void CloseImpl (bool opponent)
		{
			Debugger.Assert (false, "MatchImplBase.CloseImpl called");
		}
		protected Action<Match.User, object> readyCallback;
		public void Ready(object userData, object pkt, Action<Match.User, object> callback)
		{
			// The state must be at least OPENED.
			Debugger.Assert (state > STATE.OPEN, "Match101.Ready state:" + state);
			Debugger.Log ("Match101.Ready called " + state, "[DEBUG]");
			//내 정보 세팅하고, ready packet보냄.
			Match.Me.userData = userData;
			Match.Me.ready = true;
			var pktReady = new ReadyPacket ();
			pktReady.userData = userData;
			pktReady.message = pkt;
			SendInternal((byte)PACKET.READY, pktReady);

			State = STATE.READY;
			readyCallback = callback;
			// If the opponent's READY arrived first, its message was stored by OnRecvInternal and
			// play starts now. Otherwise OnRecvInternal finishes the handshake when that packet
			// arrives.
			if(Match.Opponent.ready)
			{
				Debugger.Assert(readyCallback != null);
				Debugger.Assert(opponentReadyMessage != null);
				State = STATE.PLAY;
				// The callback runs a frame later, after Ready has returned.
				TaskManager.DoNextFrame (()=>
				{
					readyCallback(Match.Opponent, opponentReadyMessage);
					readyCallback = null;
				});
			}
		}
		public void Send(object msg)
		{
			SendInternal ((byte)PACKET.PLAY, msg);
		}
		void SendInternal(byte cmd, object msg)
		{
			Debugger.Log ("Match101.Send : cmd(" + cmd + "), msg type" + msg.GetType().FullName, "[DEBUG]");
			SendInternalImpl (cmd, msg);
		}
		protected virtual void SendInternalImpl (byte cmd, object msg)
		{
			Debugger.Assert (false, "MatchImplBase.SendInternalImpl called");
		}
		public void Fin(object pkt)
		{
			Debugger.Assert (state == STATE.PLAY, "Match101.Fin state is not PLAY : " + state);
			Debugger.Log ("Match101.Fin isMaster(" + Match.IsMaster + "), pkt(" + pkt.GetType ().FullName + ")", "[DEBUG]");
            // Only the master ends the game. A non-master sends REQFIN and stays in PLAY until the
            // master's FIN arrives; the master sends FIN and finishes locally.
            if(Match.IsMaster == false)
			{
				SendInternal ((byte)PACKET.REQFIN, pkt);
			}else
			{
				SendInternal ((byte)PACKET.FIN, pkt);
				FinInternal (pkt);
			}
		}
		//state를 FIN로 바꾼다.
		protected void FinInternal(object msg)
		{
			Debugger.Assert (state == STATE.PLAY, "Match101.FinInternal state is not PLAY : " + state);
			State = STATE.FIN;
			if(OnFin != null)
				OnFin(msg);
		}
		//FIN상태에서 양측에서 모두 불러줘야한다.
		protected Action<bool> rematchCallback;
		public void ReMatch(bool answer, Action<bool> callback)
		{
			Debugger.Assert (state == STATE.FIN);
			Debugger.Log ("Match101.ReMatch , state " + state, "[DEBUG]");
			State = STATE.REMATCH;
			// An answer of 1 means accept and 2 means refuse, while 0 stays reserved for not yet
			// answered.
			Match.Me.rematchAnswer = answer == true ? 1 : 2;
			rematchCallback = callback;
			SendInternal ((byte)PACKET.REMATCH, Match.Me.rematchAnswer);
			//양측 의사가 정해지면 OPENED로 돌아간다.
			if(Match.Opponent.rematchAnswer == 1 || Match.Opponent.rematchAnswer == 2)
			{
				// For example, my 1 with the opponent's 2 gives false, and only 1 on both sides
				// gives true.
				var matched = (Match.Me.rematchAnswer == 1) && (Match.Opponent.rematchAnswer == 1);
				State = STATE.OPENED;
				Match.InitUser ();
				Platform.SafeCallback (rematchCallback, matched);
				rematchCallback = null;
			}
		}

		//protected 형태로 돌리고, 외부의 행위는 OnRecv로 넘겨줌.

		protected void OnRecvInternal(byte cmd, object msg)
		{
			Debugger.Log ("Match101.OnRecvInternal : " + (PACKET)cmd, "[DEBUG]");
			// The command byte chooses the handler, and the payload has already been deserialized
			// by the subclass.
			switch((PACKET)cmd)
			{			
			case PACKET.READY:
				{
					var packet = msg as ReadyPacket;
					Debugger.Assert(packet != null, "OnRealTimeMessageReceived.packet is null:" + msg.GetType().FullName);
					Debugger.Assert(Match.Me != null, "OnRealTimeMessageReceived.PACKET.READY me null");
					Debugger.Assert(Match.Opponent != null, "OnRealTimeMessageReceived.PACKET.READY opponent null");
					Debugger.Assert(state == STATE.OPENED || state == STATE.READY, "OnRealTimeMessageReceived opened nor ready" + state);
					//내가 READY 상태고 다른 socket이므로.
					Match.Opponent.ready = true;
					Match.Opponent.userData = packet.userData;
					opponentReadyMessage = packet.message;
					if(Match.Me.ready)
					{
						Debugger.Assert(readyCallback != null, "OnRealTimeMessageReceived.readycallback is null");
						State = STATE.PLAY;
						readyCallback(Match.Opponent, packet.message);
						readyCallback = null;
					}
				}
				break;
			case PACKET.FIN:
				{
					Debugger.Assert(Match.IsMaster == false);
					FinInternal(msg);
				}
				break;
			case PACKET.REQFIN:
				{
					Debugger.Assert(Match.IsMaster == true);
					// A repeated REQFIN after the game has already finished is logged and ignored.
					// Otherwise the master runs Fin, which sends FIN back.
					if(State == STATE.PLAY)
					{
						Fin(msg);
					}
					else{
						Debug.LogWarning("Match101.OnRealTimeMessageReceived : packet.reqfin dupplicated" + State);
					}
				}
				break;
			case PACKET.REMATCH:
				{
					Debugger.Assert(state == STATE.FIN || state == STATE.REMATCH);
					// The payload is the boxed int that ReMatch sends.
					var ans = (int)msg;
					Debugger.Assert(ans != 0, "MatchImplBase.OnRecv[Packet.REMATCH] Recieve message must 1 or 2,msg is" + ans);
					Match.Opponent.rematchAnswer = ans;
					//양측 의사가 정해지면 OPENED로 돌아간다.
					//아직 내가 대답하지 않았는데, 상대가 대답했으면 무시한다.
					if(Match.Me.rematchAnswer != 0)
					{
						var matched = (Match.Me.rematchAnswer == 1) && (Match.Opponent.rematchAnswer == 1);
						State = STATE.OPENED;
						Match.InitUser ();
						Platform.SafeCallback (rematchCallback, matched);
						rematchCallback = null;
					}
				}
				break;
			case PACKET.PLAY:
				// PLAY payloads go straight to OnRecv, which Match.SetActive subscribes to.
				OnRecv(msg);
				break;
			default:
				Debugger.Assert(false, "Match101.OnReceive Unknown command : " + cmd);
				break;
			}
		}
		//helper
		public static byte[] ObjectToByteArray (byte cmd, object obj)
		{
			var bf = new BinaryFormatter();
			byte[] buf;
			using (MemoryStream ms = new MemoryStream())
			{
				// Byte 0 holds the command, and the serialized object follows it.
				// ByteArrayToObject is called with offset 1 to skip that byte.
				ms.WriteByte(cmd);
				bf.Serialize(ms, obj);
				buf = ms.ToArray();
			}
			return buf;
		}
		public static object ByteArrayToObject(byte[] arrBytes, int offset)
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				var binForm = new BinaryFormatter();
				binForm.Binder = new MessageTypeBinder();
				// The bytes from offset to the end are copied into the stream, which is then
				// rewound so Deserialize reads from the start.
				memStream.Write(arrBytes, offset, arrBytes.Length - offset);
				memStream.Seek(0, SeekOrigin.Begin);
				return binForm.Deserialize(memStream);
			}
		}
		// A message from the opponent may hold only this game's own types, primitives and strings.
		sealed class MessageTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = Type.GetType(typeName + ", " + assemblyName);
				// For example, System.Int32 passes as a primitive, and that is the type REMATCH
				// sends. A type that cannot be resolved throws SerializationException, which
				// propagates out of Deserialize.
				if (type == null || (type.Assembly != typeof(MatchImplBase).Assembly && !type.IsPrimitive && type != typeof(string)))
					throw new SerializationException("MatchImplBase.ByteArrayToObject refused type : " + typeName);
				return type;
			}
		}
	}
}

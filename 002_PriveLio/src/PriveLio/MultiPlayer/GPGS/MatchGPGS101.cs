using UnityEngine;
using System;

#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

namespace PriveLio.MultiPlayer.GPGS
{
	public class MatchGPGS101 : MatchImplBase, RealTimeMultiplayerListener
	{
		int gameVariant;
		public MatchGPGS101()
		{
		}
		protected override void OpenImpl (int _gameVariant, Action<bool> callback)
		{
			if(PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
			{
				PlayGamesPlatform.Instance.RealTime.LeaveRoom();
			}

			PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)_gameVariant, this);
		}
		protected override void CloseImpl (bool opponent)
		{
			Debugger.Log ("MatchGPGS101.CloseImpl called", "[DEBUG]", true);
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
		protected override void SendInternalImpl (byte cmd, object msg)
		{	
			byte[] data = ObjectToByteArray(cmd, msg );			
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll (true, data);
		}

		void OnAuthenticated(bool success)
		{
			Debugger.Log ("MatchGPGS101.OnAuthenticated : " + success, "[DEBUG]", true);
			
			Debugger.Assert (State == MatchImplBase.STATE.OPEN, "MatchGPGS101.OnAuthenticated state:" + State);
			if(success)
			{
				PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)gameVariant, this);
			}else
			{
				OnOpenInternal(success);
			}
		}

		// RealTimeMultiplayerListener implementation
		public void OnRoomSetupProgress(float percent)
		{
			Debugger.Log ("MatchGPGS101.OnRoomSetupProgress : " + percent, "[DEBUG]", true);
		}
		public void OnRoomConnected(bool success)
		{
			Debugger.Log ("MatchGPGS101.OnRoomConnected : " + success, "[DEBUG]", true);

			//이곳에서 Match.Me, Match.Opponent, isMaster를 초기화 해 줌.
			if(State != MatchImplBase.STATE.OPEN)
				return;
			if(success)
			{
				var participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
				Match.Me = new Match.User();
				Match.Opponent = new Match.User();

				Debugger.Assert (participants.Count == 2, "MatchGPGS101.OnRoomConencted participant length not 2: " + participants.Count);
				if(participants[0].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
				{
					Match.IsMaster = true;
				}else if(participants[1].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
				{
					Match.IsMaster = false;
				}else
				{
					var user = PlayGamesPlatform.Instance.RealTime.GetSelf();
					Debugger.Assert(false, "MatchGPGS101.OnRoomConencted any match " + user.ParticipantId + "," + participants[0].ParticipantId + "," + participants[1].ParticipantId);
				}
				Debugger.Log ("MatchGPGS101.OnRoomConencted IsMaster set : " + Match.IsMaster, "[DEBUG]", true);
			}
			OnOpenInternal(success);			
		}
		public void OnLeftRoom()
		{
			Debugger.Log ("MatchGPGS101.OnLeftRoom", "[DEBUG]", true);
			//자기 자신이 나갔을때. 
			if(State != MatchImplBase.STATE.NONE)
				Platform.SafeCallback(Close, false);
		}
		public void OnParticipantLeft(Participant participant)
		{
			//opponent가 나갔을때
			Debugger.Log ("MatchGPGS101.OnParticipantLeft : " + participant.DisplayName, "[DEBUG]", true);
			Close(true);
		}
		public void OnPeersConnected(string[] participantIds)
		{
			Debugger.Log ("MatchGPGS101.OnPeersConnected : " + participantIds.Length, "[DEBUG]", true);
		}
		public void OnPeersDisconnected(string[] participantIds)
		{
			Debugger.Log ("MatchGPGS101.OnPeersDisconnected : " + participantIds.Length, "[DEBUG]", true);
			Close(true);
		}

		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
		{
			byte cmd = data[0];
			object msg = ByteArrayToObject(data, 1);
			Debugger.Log ("MatchGPGS101.OnRealTimeMessageReceived : cmd(" + cmd + ") isReliable(" + isReliable +") senderId(" + senderId + ") dateLen(" + data.Length + ")", "[DEBUG]", true);
			OnRecvInternal(cmd, msg);
		}
	}
}
#endif

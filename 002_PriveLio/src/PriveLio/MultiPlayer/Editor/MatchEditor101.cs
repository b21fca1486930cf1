#if UNITY_EDITOR
using UnityEngine;
using PriveLio.MultiPlayer;

namespace PriveLio.MultiPlayer.Editor 
{
	public class MatchEditor101 : MatchImplBase
	{
		protected override void OpenImpl (int _gameVariant, System.Action<bool> callback)
		{
			Debug.Log ("MatchEditor101.OpenImpl");
			Match.Me = new Match.User ();
			Match.Opponent = new Match.User ();
			Match.IsMaster = true;

			TaskManager.DoSecondsAfter(()=>{
					OnOpenInternal(true);
			}, 1);
		}
		protected override void CloseImpl (bool opponent)
		{
			Debug.Log ("MatchEditor101.CloseImpl");
		}
		protected override void SendInternalImpl (byte cmd, object msg)
		{			
			Debug.Log ("MatchEditor101.SendInternalImpl : "+(PACKET)cmd);
			TaskManager.DoSecondsAfter(()=>{
				if(cmd == (byte)PACKET.READY)
				{
					var ready = msg as MatchImplBase.ReadyPacket;
					Match.Me.userData = ready.userData;
					Match.Opponent.userData = ready.userData; //상대와 나를 동일하게 세팅.
				}
				if(cmd != (byte)PACKET.FIN)
					OnRecvInternal(cmd, msg);
			},1);					
		}	
	}
}
#endif

/*
 * Handles the boss server's connection callbacks through the inherited m_IsConnectWaiting and
 * m_IsConnected flags. A finished join always closes the waiting page and clears the waiting flag.
 * Only an Ok result marks the client connected. A failure closes an open matching page and shows a
 * message box.
 */
using UnityEngine;

using Nettention.Proud;

namespace FenviDex
{
	public class BossClientEventSink : ClientEventSink
	{
		public BossClientEventSink(NetClient Client) : base(Client)
		{
			
		}

		public override void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
		{
			// 대기창 제거
			if ( PageWaiting.obj )
				PageMgr.RemoveTop(true );
			
			m_IsConnectWaiting = false;

			if ( info.errorType == ErrorType.Ok )
			{
				m_IsConnected = true;
				Debug.Log("[Boss] Succeed to connet server. My HostID = " + m_Client.GetLocalHostID());
			}
			else
			{
				// 연결 실패
				Debug.LogError("[Boss] Failed to connect server.\n" + info.errorType + " / " + info.detailType);
				//마지막 화면으로 돌아가기
				if ( PageMgr.obj != null )
				{
					if ( PageLenusMatching.obj != null )		PageMgr.RemoveTop();

					var pageMsg = PageMgr.AddMsgBox();
					pageMsg.SetConfirm("Failed to connect server.", null);
				}
			}
		}

		/// <summary>
		/// Leaving clears both flags whatever the error info holds.
		/// </summary>
		public override void OnLeaveServer(ErrorInfo errorInfo)
		{
			Debug.Log("[Boss] OnLeaveServer");
			m_IsConnectWaiting = false;
			m_IsConnected = false;
		}
	}
}

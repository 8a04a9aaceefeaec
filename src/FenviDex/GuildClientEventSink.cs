/*
 * Handles the guild-war client's connection callbacks. When joining the server completes, it
 * closes any waiting page and clears the waiting flag. On success it marks the client connected
 * and loads the guild-war scene. On failure it shows a system message and logs the error. Leaving
 * the server clears both connection flags.
 */
namespace FenviDex
{
    using JEvtSys;
    using JRmiSet;
    using Nettention.Proud;
    using UnityEngine;

    public class GuildClientEventSink : ClientEventSink
    {
        public GuildClientEventSink(Nettention.Proud.NetClient Client) : base(Client)
        {
        }

        public override void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
        {
            // The waiting page is removed before the result is checked, so it closes on success
            // and failure alike.
            if (PageWaiting.obj)
                PageMgr.RemoveTop(true);

            m_IsConnectWaiting = false;

            if (info.errorType == ErrorType.ErrorType_Ok)
            {
                Debug.Log("[Guild] Succeed to connet server. My HostID = " + m_Client.GetLocalHostID());
                m_IsConnected = true;

                //Battle Scene으로 이동
                PageMgr.LoadScene("GuildWar");
                // The scene load is requested first; the music-fade flag is cleared only if a
                // scene-change page exists at that moment.
                if (PageChangeScene.obj)
                    PageChangeScene.obj.fade_music = false;
            }
            else
            {
                PageMgr.AddSystemMessage("UI0698", string.Empty, string.Empty, string.Empty);
                Debug.LogError("[Guild] Failed to connect server.\n" + info.errorType + " / " + info.detailType);
            }
        }

        public override void OnLeaveServer(ErrorInfo errorInfo)
        {
            Debug.Log("[Guild] OnLeaveServer");
            m_IsConnected = false;
            m_IsConnectWaiting = false;
        }
    }
}

namespace FenviDex
{
    using JClass;
    using JEvtSys;
    using Nettention.Proud;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Client of the chat server: channel and guild chat, chat links (replays, voice clips), the
    /// guild membership the chat server keeps, and friendly-match invitations. Requests go through
    /// the ChatC2S proxy; the ChatS2C stub hands received chat to Info.AddChatMsg /
    /// Info.AddGuildChatMsg, which fill the histories PageChat shows.
    /// </summary>
    public class JChatClient
    {
        /// <summary>
        /// Seconds (unscaled) between two reconnect attempts of CheckChatConnect.
        /// </summary>
        public const float CHECK_CONNECT_GAP = 10f;

        protected NetClient m_jClient = null;
        private ChatC2S.Proxy m_jChatC2Sproxy = null;
        private ChatS2C.Stub m_jChatS2Cstub = null;

        protected string m_strIP = "203.0.113.10";
        protected ushort m_usPort = 10254;

        private bool m_IsConnected = false;
        private bool m_IsConnectWaiting = false;
        private float m_fTimeToCheckConnect = 0f;

        #region Singleton
        private static JChatClient m_jInstance = null;
        public static JChatClient Obj
        {
            get
            {
                if (m_jInstance == null)
                    m_jInstance = new JChatClient();

                return m_jInstance;
            }
        }

        public static void Clear()
        {
            if (m_jInstance == null)
                return;

            m_jInstance.Shutdown();
            m_jInstance = null;
        }
        #endregion

        #region Connection
        /// <summary>
        /// Starts connecting with a new network client; the address comes from the server list's
        /// DBList entry of the selected server when there is one. Login_REQ is sent once the join
        /// completes. While connected or connecting this does nothing.
        /// </summary>
        public bool Connect()
        {
            if (m_IsConnected || m_IsConnectWaiting)
                return true;

            Shutdown();

            Info.DBInfo db;
            if (Info._dictDBInfo.TryGetValue(Info._sSelectServerUID, out db))
            {
                m_strIP = db.ChatIP;
                m_usPort = db.ChatPort;
            }

            m_jClient = new NetClient();
            m_jChatC2Sproxy = new ChatC2S.Proxy();
            m_jChatS2Cstub = new ChatS2C.Stub();
            _SetStub(m_jChatS2Cstub);

            m_jClient.AttachProxy(m_jChatC2Sproxy);
            m_jClient.AttachStub(m_jChatS2Cstub);
            m_jClient.JoinServerCompleteHandler = new NetClient.JoinServerCompleteDelegate(OnJoinServerComplete);
            m_jClient.LeaveServerHandler = new NetClient.LeaveServerDelegate(OnLeaveServer);

            NetConnectionParam param = new NetConnectionParam();
            param.serverIP = m_strIP;
            param.serverPort = m_usPort;
            param.protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version);

            m_IsConnectWaiting = true;
            if (m_jClient.Connect(param) == false)
            {
                m_IsConnectWaiting = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called every frame once an account is logged in: reconnects a lost link, at most once
        /// every CHECK_CONNECT_GAP seconds.
        /// </summary>
        public void CheckChatConnect()
        {
            if (m_IsConnected || m_IsConnectWaiting)
                return;
            if (Time.unscaledTime < m_fTimeToCheckConnect)
                return;

            m_fTimeToCheckConnect = Time.unscaledTime + CHECK_CONNECT_GAP;
            Connect();
        }

        /// <summary>
        /// Pumps the network client; the stub handlers below run here, on the caller's thread.
        /// </summary>
        public void FrameMove()
        {
            if (m_jClient != null)
                m_jClient.FrameMove();
        }

        public bool IsConnected()
        {
            return m_IsConnected;
        }

        public void Shutdown()
        {
            if (m_jClient != null)
                m_jClient.Disconnect();

            m_IsConnected = false;
            m_IsConnectWaiting = false;
        }

        private void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
        {
            m_IsConnectWaiting = false;

            if (info.errorType == ErrorType.Ok)
            {
                m_IsConnected = true;
                Debug.Log("[Chat] Succeed to connect server. My HostID = " + m_jClient.GetLocalHostID());

                bool bHeltantDefChannel = Info.sCurChatChannel == Info.HeltantDefEnterChatChannel;
                m_jChatC2Sproxy.Login_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, Info.jAccountInfo.m_nAccountUID, (short)Info.jAccountInfo.m_sAuthCode, bHeltantDefChannel);
            }
            else
            {
                Debug.LogError("[Chat] Failed to connect server.\n" + info.errorType + " / " + info.detailType);
            }
        }

        private void OnLeaveServer(ErrorInfo errorInfo)
        {
            Debug.Log("[Chat] OnLeaveServer");
            m_IsConnected = false;
            m_IsConnectWaiting = false;
        }
        #endregion

        #region C2S
        public bool ChatREQ(string strMsg)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.Chat_REQ(HostID.HostID_Server, RmiContext.ReliableSend, strMsg);
        }

        public bool ChatGuild_REQ(string strMsg)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.ChatGuild_REQ(HostID.HostID_Server, RmiContext.ReliableSend, strMsg);
        }

        /// <summary>
        /// A link in channel chat: byLinkType is a JChatMsg.ContentType (replay links carry the
        /// replay UID, voice clips the recorded data and lengths).
        /// </summary>
        public bool ChatLinkREQ(byte byLinkType, long nLinkUID, string strMsg = "", List<byte> listVoiceData = null, List<byte> listVoiceLength = null)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.Chat_Link_REQ(HostID.HostID_Server, RmiContext.ReliableSend, strMsg, byLinkType, nLinkUID, listVoiceData ?? new List<byte>(), listVoiceLength ?? new List<byte>());
        }

        public bool ChatGuildLink_REQ(byte byLinkType, long nLinkUID, string strMsg = "", List<byte> listVoiceData = null, List<byte> listVoiceLength = null)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.ChatGuild_Link_REQ(HostID.HostID_Server, RmiContext.ReliableSend, strMsg, byLinkType, nLinkUID, listVoiceData ?? new List<byte>(), listVoiceLength ?? new List<byte>());
        }

        public bool ChatChannelChange_REQ(short sChannelNum)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.ChatChannelChange_REQ(HostID.HostID_Server, RmiContext.ReliableSend, sChannelNum);
        }

        public bool GuildChatRead_NOT()
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildChatRead_NOT(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        public bool GuildJoin_REQ(int nJoinGuildUID)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildJoin_REQ(HostID.HostID_Server, RmiContext.ReliableSend, nJoinGuildUID);
        }

        public bool GuildJoinAccept_REQ(int nJoinAccountUID)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildJoinAccept_REQ(HostID.HostID_Server, RmiContext.ReliableSend, nJoinAccountUID);
        }

        public bool GuildWithdrawal_REQ()
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildWithdrawal_REQ(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        public bool GuildKick_REQ(int nKickAccountUID)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildKick_REQ(HostID.HostID_Server, RmiContext.ReliableSend, nKickAccountUID);
        }

        public bool GuildDisperse_REQ()
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.GuildDisperse_REQ(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        /// <summary>
        /// Invites a friend to a friendly match; the reply (FriendPVP_ACK) carries the match code.
        /// </summary>
        public bool PVPFriendMatch_REQ(short sDBIdx, int nFriendAccountUID)
        {
            if (!m_IsConnected) return false;

            return m_jChatC2Sproxy.FriendMatch_REQ(HostID.HostID_Server, RmiContext.ReliableSend, sDBIdx, nFriendAccountUID);
        }
        #endregion

        #region S2C
        private void _SetStub(ChatS2C.Stub stub)
        {
            stub.Login_ACK = Login_ACK;
            stub.Chat_ACK = Chat_ACK;
            stub.Chat_NOT = Chat_NOT;
            stub.ChatGuild_ACK = ChatGuild_ACK;
            stub.ChatGuild_NOT = ChatGuild_NOT;
            stub.GuildJoin_ACK = GuildJoin_ACK;
            stub.GuildWithdrawal_ACK = GuildWithdrawal_ACK;
            stub.GuildDisperse_ACK = GuildDisperse_ACK;
            stub.GuildJoinAccept_NOT = GuildJoinAccept_NOT;
            stub.GuildKick_NOT = GuildKick_NOT;
            stub.ChatChannelChange_ACK = ChatChannelChange_ACK;
            stub.ChatOperNotice_NOT = ChatOperNotice_NOT;
            stub.ChatUserNotice_NOT = ChatUserNotice_NOT;
            stub.ChatAchieve_ACK = ChatAchieve_ACK;
            stub.FriendPVP_ACK = FriendPVP_ACK;
            stub.FriendPVP_NOT = FriendPVP_NOT;
        }

        private static JChatMsg _ReadMsg(List<byte> listMsg)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.m_listBuff = listMsg;
            JChatMsg jMsg = new JChatMsg();
            jBuff.Get(ref jMsg);
            return jMsg;
        }

        private static void _ShowError(int nRet)
        {
            PageMgr.AddSystemMessage(STR.Get(((JError)nRet).ToString()));
        }

        /// <summary>
        /// History of the channel (and of the guild, messages of type eGuild) arrives with the
        /// login; it fills the lists without alerts.
        /// </summary>
        private bool Login_ACK(HostID remote, RmiContext rmiContext, bool bSuccess, short sChannelNum, JEventBuff listMsg)
        {
            if (!bSuccess)
            {
                Debug.LogError("[Chat] Login failed");
                return true;
            }

            Info.sCurChatChannel = sChannelNum;

            List<JChatMsg> list = new List<JChatMsg>();
            listMsg.Get(ref list);

            Info.listChatContent.Clear();
            Info.listGuildChatContent.Clear();
            foreach (JChatMsg jMsg in list)
            {
                if (jMsg.m_eType == JChatMsg.Type.eGuild)
                    Info.AddGuildChatMsg(jMsg, true);
                else
                    Info.AddChatMsg(jMsg, true);
            }
            return true;
        }

        private bool Chat_ACK(HostID remote, RmiContext rmiContext, int nRet)
        {
            if (nRet != (int)JError.PROTOCOL_RET_SUCCESS)
                _ShowError(nRet);
            return true;
        }

        /// <summary>
        /// One channel message (the sender's own line comes back here too).
        /// </summary>
        private bool Chat_NOT(HostID remote, RmiContext rmiContext, List<byte> listMsg)
        {
            Info.AddChatMsg(_ReadMsg(listMsg));
            return true;
        }

        private bool ChatGuild_ACK(HostID remote, RmiContext rmiContext, int nRet)
        {
            if (nRet != (int)JError.PROTOCOL_RET_SUCCESS)
                _ShowError(nRet);
            return true;
        }

        private bool ChatGuild_NOT(HostID remote, RmiContext rmiContext, List<byte> listMsg)
        {
            Info.AddGuildChatMsg(_ReadMsg(listMsg));
            return true;
        }

        /// <summary>
        /// Joined a guild's chat: the guild tab opens with the guild's history.
        /// </summary>
        private bool GuildJoin_ACK(HostID remote, RmiContext rmiContext, bool bSuccess, JEventBuff listMsg)
        {
            if (!bSuccess)
                return true;

            _FillGuildChat(listMsg);
            return true;
        }

        private bool GuildWithdrawal_ACK(HostID remote, RmiContext rmiContext, bool bSuccess)
        {
            if (bSuccess)
                _LeaveGuildChat();
            return true;
        }

        private bool GuildDisperse_ACK(HostID remote, RmiContext rmiContext, bool bSuccess)
        {
            if (bSuccess)
                _LeaveGuildChat();
            return true;
        }

        /// <summary>
        /// The guild master accepted this player: the guild tab opens with the guild's history.
        /// </summary>
        private bool GuildJoinAccept_NOT(HostID remote, RmiContext rmiContext, string strGuildName, JEventBuff listMsg)
        {
            Debug.Log("[Chat] Joined guild " + strGuildName);
            _FillGuildChat(listMsg);
            return true;
        }

        /// <summary>
        /// bKick: this player was sent away from the guild; otherwise another member left or was
        /// sent away, and an open guild page asks for the member list again.
        /// </summary>
        private bool GuildKick_NOT(HostID remote, RmiContext rmiContext, bool bKick)
        {
            if (bKick)
                _LeaveGuildChat();
            else if (PageGuildInfo.obj)
                JNetClient.Obj.GuildList_REQ();
            return true;
        }

        private void _FillGuildChat(JEventBuff listMsg)
        {
            List<JChatMsg> list = new List<JChatMsg>();
            listMsg.Get(ref list);

            Info.bShowChatGuildTab = true;
            Info.listGuildChatContent.Clear();
            foreach (JChatMsg jMsg in list)
                Info.AddGuildChatMsg(jMsg, true);
        }

        private void _LeaveGuildChat()
        {
            Info.bShowChatGuildTab = false;
            Info.listGuildChatContent.Clear();
            Info.sNotReadGuildChatCnt = 0;
        }

        /// <summary>
        /// The channel history is replaced by the new channel's, without alerts.
        /// </summary>
        private bool ChatChannelChange_ACK(HostID remote, RmiContext rmiContext, short sChannelNum, JEventBuff listMsg, int nRet)
        {
            if (PageWaiting.obj)
                PageMgr.RemoveTop(PageWaiting.obj);

            if (nRet != (int)JError.PROTOCOL_RET_SUCCESS)
            {
                _ShowError(nRet);
                return true;
            }

            if (PageChangeChannel.obj)
                PageMgr.RemoveTop(PageChangeChannel.obj);

            Info.sCurChatChannel = sChannelNum;

            List<JChatMsg> list = new List<JChatMsg>();
            listMsg.Get(ref list);

            Info.listChatContent.Clear();
            foreach (JChatMsg jMsg in list)
                Info.AddChatMsg(jMsg, false, false, true);

            if (PageChat.obj)
                PageChat.obj.RefreshChatBox();
            return true;
        }

        private bool ChatOperNotice_NOT(HostID remote, RmiContext rmiContext, List<byte> listMsg)
        {
            Info.AddChatMsg(_ReadMsg(listMsg));
            return true;
        }

        private bool ChatUserNotice_NOT(HostID remote, RmiContext rmiContext, JEventBuff listMsg)
        {
            List<JChatUserNoticeMsg> list = new List<JChatUserNoticeMsg>();
            listMsg.Get(ref list);
            Info.AddChatMsg(list);
            return true;
        }

        private bool ChatAchieve_ACK(HostID remote, RmiContext rmiContext, List<short> listAchieveId)
        {
            if (listAchieveId.Count == 0)
                return true;

            foreach (short id in listAchieveId)
                Info.achieveCompList.Add(id);

            Info.CheckAchieveAlarm();
            return true;
        }

        /// <summary>
        /// Reply to PVPFriendMatch_REQ: on success the inviter goes to the friendly match with the
        /// code the server made.
        /// </summary>
        private bool FriendPVP_ACK(HostID remote, RmiContext rmiContext, int nRet, string strPVPCode)
        {
            if (PageWaiting.obj)
                PageMgr.RemoveTop(PageWaiting.obj);

            if (nRet != (int)JError.PROTOCOL_RET_SUCCESS)
            {
                _ShowError(nRet);
                return true;
            }

            Info.GoPlayFriendPVP(strPVPCode);
            return true;
        }

        /// <summary>
        /// An invitation: accepting runs "go_play_friend_pvp,code" (PageMsgBox), which joins the
        /// friendly match with the inviter's code.
        /// </summary>
        private bool FriendPVP_NOT(HostID remote, RmiContext rmiContext, string strInviteNick, string strPVPCode)
        {
            PageMsgBox msg = PageMgr.AddMsgBox();
            msg.SetTitle("UI0116");
            msg.SetText(strInviteNick);
            msg.SetBtnYes("UI0004", "go_play_friend_pvp," + strPVPCode);
            msg.SetBtnNo("UI0005", null);
            return true;
        }
        #endregion
    }
}

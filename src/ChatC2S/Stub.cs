using System.Collections.Generic;

namespace ChatC2S
{
    using Nettention.Proud;

    public class Stub : Nettention.Proud.RmiStub
    {
        #region RMI names
        const string RmiName_Login_REQ = "Login_REQ";
        const string RmiName_Chat_REQ = "Chat_REQ";
        const string RmiName_ChatGuild_REQ = "ChatGuild_REQ";
        const string RmiName_GuildJoin_REQ = "GuildJoin_REQ";
        const string RmiName_GuildJoinAccept_REQ = "GuildJoinAccept_REQ";
        const string RmiName_GuildWithdrawal_REQ = "GuildWithdrawal_REQ";
        const string RmiName_GuildKick_REQ = "GuildKick_REQ";
        const string RmiName_GuildDisperse_REQ = "GuildDisperse_REQ";
        const string RmiName_ChatChannelChange_REQ = "ChatChannelChange_REQ";
        const string RmiName_GuildChatRead_NOT = "GuildChatRead_NOT";
        const string RmiName_Chat_Link_REQ = "Chat_Link_REQ";
        const string RmiName_ChatGuild_Link_REQ = "ChatGuild_Link_REQ";

        const string RmiName_FriendMatch_REQ = "FriendMatch_REQ";

        #endregion

        // This is the first C2S message.
        const string RmiName_First =  RmiName_Login_REQ;
        // the stub-side delegates to be invoked when the remote peer invokes the corresponding RMI.
        public Nettention.Proud.RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = (Nettention.Proud.AfterRmiSummary summary) => {};
        public Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = (Nettention.Proud.BeforeRmiSummary summary) => {};

        // --------
    	// handlers which should be filled by your application code.
        // --------
        public delegate bool Login_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sAuthCode, bool bHeltantDefChannel );
		public Login_REQDelegate  Login_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sAuthCode, bool bHeltantDefChannel) => {return false;};

        public delegate bool Chat_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg );
		public Chat_REQDelegate  Chat_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg) => {return false;};

        public delegate bool ChatGuild_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg );
		public ChatGuild_REQDelegate  ChatGuild_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg) => {return false;};

        public delegate bool GuildJoin_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nJoinGuildUID );
		public GuildJoin_REQDelegate  GuildJoin_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nJoinGuildUID) => {return false;};

        public delegate bool GuildJoinAccept_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nJoinAccountUID );
		public GuildJoinAccept_REQDelegate  GuildJoinAccept_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nJoinAccountUID) => {return false;};

        public delegate bool GuildWithdrawal_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext);
		public GuildWithdrawal_REQDelegate  GuildWithdrawal_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) => {return false;};

        public delegate bool GuildKick_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nKickAccountUID );
		public GuildKick_REQDelegate  GuildKick_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nKickAccountUID) => {return false;};

        public delegate bool GuildDisperse_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext);
		public GuildDisperse_REQDelegate  GuildDisperse_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) => {return false;};

        public delegate bool ChatChannelChange_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, short sChannelNum );
		public ChatChannelChange_REQDelegate  ChatChannelChange_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, short sChannelNum) => {return false;};

        public delegate bool GuildChatRead_NOTDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext);
		public GuildChatRead_NOTDelegate  GuildChatRead_NOT = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) => {return false;};

        public delegate bool Chat_Link_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg, byte byLinkType, long nLinkUID, System.Collections.Generic.List< byte> listVoiceData, System.Collections.Generic.List< byte> listVoiceLength );
		public Chat_Link_REQDelegate  Chat_Link_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg, byte byLinkType, long nLinkUID, System.Collections.Generic.List< byte> listVoiceData, System.Collections.Generic.List< byte> listVoiceLength) => {return false;};

        public delegate bool ChatGuild_Link_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg, byte byLinkType, long nLinkUID, System.Collections.Generic.List< byte> listVoiceData, System.Collections.Generic.List< byte> listVoiceLength );
		public ChatGuild_Link_REQDelegate  ChatGuild_Link_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strMsg, byte byLinkType, long nLinkUID, System.Collections.Generic.List< byte> listVoiceData, System.Collections.Generic.List< byte> listVoiceLength) => {return false;};

        public delegate bool FriendMatch_REQDelegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, short sDBIdx, int nFriendAccountUID );
		public FriendMatch_REQDelegate  FriendMatch_REQ = (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, short sDBIdx, int nFriendAccountUID) => {return false;};

        // --------
        // constructor/destructor
        // --------
        public Stub()
        {
        }
        // --------
        // RMI invocation function
        // Do not edit the code. It is supposed to be called by Proud.Net.
        // --------
        public override bool ProcessReceivedMessage(Nettention.Proud.ReceivedMessage pa, object hostTag)
        {
            Nettention.Proud.HostID remote = pa.RemoteHostID;
            if (remote == HostID.HostID_None)
            {
                ShowUnknownHostIDWarning(remote);
            }
            Nettention.Proud.Message __msg = pa.ReadOnlyMessage;
            int __readOffsetEnterRmi = __msg.ReadOffset;

            Nettention.Proud.RmiID __id;
            if (!__msg.Read(out __id))
            {
                __msg.ReadOffset = __readOffsetEnterRmi;
                return false;
            }
            switch ((int)__id)
            {
                case (int)5001:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        int nAccountUID;
                        Marshaler.Read(__msg, out nAccountUID);
                        short sAuthCode;
                        Marshaler.Read(__msg, out sAuthCode);
                        bool bHeltantDefChannel;
                        Marshaler.Read(__msg, out bHeltantDefChannel);
                        core.PostCheckReadMessage(__msg, RmiName_Login_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += nAccountUID.ToString() + ",";
                            __msgInStr += sAuthCode.ToString() + ",";
                            __msgInStr += bHeltantDefChannel.ToString() + ",";
                            NotifyCallFromStub((RmiID)5001, RmiName_Login_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5001;
                            summary.rmiName = RmiName_Login_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = Login_REQ(remote, rmiContext,nAccountUID,sAuthCode,bHeltantDefChannel);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_Login_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5001;
                            summary.rmiName = RmiName_Login_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5002:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        string strMsg;
                        Marshaler.Read(__msg, out strMsg);
                        core.PostCheckReadMessage(__msg, RmiName_Chat_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += strMsg.ToString() + ",";
                            NotifyCallFromStub((RmiID)5002, RmiName_Chat_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5002;
                            summary.rmiName = RmiName_Chat_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = Chat_REQ(remote, rmiContext,strMsg);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_Chat_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5002;
                            summary.rmiName = RmiName_Chat_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5003:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        string strMsg;
                        Marshaler.Read(__msg, out strMsg);
                        core.PostCheckReadMessage(__msg, RmiName_ChatGuild_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += strMsg.ToString() + ",";
                            NotifyCallFromStub((RmiID)5003, RmiName_ChatGuild_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5003;
                            summary.rmiName = RmiName_ChatGuild_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = ChatGuild_REQ(remote, rmiContext,strMsg);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_ChatGuild_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5003;
                            summary.rmiName = RmiName_ChatGuild_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5004:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        int nJoinGuildUID;
                        Marshaler.Read(__msg, out nJoinGuildUID);
                        core.PostCheckReadMessage(__msg, RmiName_GuildJoin_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += nJoinGuildUID.ToString() + ",";
                            NotifyCallFromStub((RmiID)5004, RmiName_GuildJoin_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5004;
                            summary.rmiName = RmiName_GuildJoin_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildJoin_REQ(remote, rmiContext,nJoinGuildUID);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildJoin_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5004;
                            summary.rmiName = RmiName_GuildJoin_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5005:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        int nJoinAccountUID;
                        Marshaler.Read(__msg, out nJoinAccountUID);
                        core.PostCheckReadMessage(__msg, RmiName_GuildJoinAccept_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += nJoinAccountUID.ToString() + ",";
                            NotifyCallFromStub((RmiID)5005, RmiName_GuildJoinAccept_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5005;
                            summary.rmiName = RmiName_GuildJoinAccept_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildJoinAccept_REQ(remote, rmiContext,nJoinAccountUID);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildJoinAccept_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5005;
                            summary.rmiName = RmiName_GuildJoinAccept_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5006:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        core.PostCheckReadMessage(__msg, RmiName_GuildWithdrawal_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            NotifyCallFromStub((RmiID)5006, RmiName_GuildWithdrawal_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5006;
                            summary.rmiName = RmiName_GuildWithdrawal_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildWithdrawal_REQ(remote, rmiContext);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildWithdrawal_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5006;
                            summary.rmiName = RmiName_GuildWithdrawal_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5007:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        int nKickAccountUID;
                        Marshaler.Read(__msg, out nKickAccountUID);
                        core.PostCheckReadMessage(__msg, RmiName_GuildKick_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += nKickAccountUID.ToString() + ",";
                            NotifyCallFromStub((RmiID)5007, RmiName_GuildKick_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5007;
                            summary.rmiName = RmiName_GuildKick_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildKick_REQ(remote, rmiContext,nKickAccountUID);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildKick_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5007;
                            summary.rmiName = RmiName_GuildKick_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5008:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        core.PostCheckReadMessage(__msg, RmiName_GuildDisperse_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            NotifyCallFromStub((RmiID)5008, RmiName_GuildDisperse_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5008;
                            summary.rmiName = RmiName_GuildDisperse_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildDisperse_REQ(remote, rmiContext);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildDisperse_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5008;
                            summary.rmiName = RmiName_GuildDisperse_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5009:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        short sChannelNum;
                        Marshaler.Read(__msg, out sChannelNum);
                        core.PostCheckReadMessage(__msg, RmiName_ChatChannelChange_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += sChannelNum.ToString() + ",";
                            NotifyCallFromStub((RmiID)5009, RmiName_ChatChannelChange_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5009;
                            summary.rmiName = RmiName_ChatChannelChange_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = ChatChannelChange_REQ(remote, rmiContext,sChannelNum);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_ChatChannelChange_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5009;
                            summary.rmiName = RmiName_ChatChannelChange_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5010:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        core.PostCheckReadMessage(__msg, RmiName_GuildChatRead_NOT);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            NotifyCallFromStub((RmiID)5010, RmiName_GuildChatRead_NOT, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5010;
                            summary.rmiName = RmiName_GuildChatRead_NOT;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = GuildChatRead_NOT(remote, rmiContext);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_GuildChatRead_NOT);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5010;
                            summary.rmiName = RmiName_GuildChatRead_NOT;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5011:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        string strMsg;
                        Marshaler.Read(__msg, out strMsg);
                        byte byLinkType;
                        Marshaler.Read(__msg, out byLinkType);
                        long nLinkUID;
                        Marshaler.Read(__msg, out nLinkUID);
                        List< byte> listVoiceData;
                        JP2P.JMarshaler.Read(__msg, out listVoiceData);
                        List< byte> listVoiceLength;
                        JP2P.JMarshaler.Read(__msg, out listVoiceLength);
                        core.PostCheckReadMessage(__msg, RmiName_Chat_Link_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += strMsg.ToString() + ",";
                            __msgInStr += byLinkType.ToString() + ",";
                            __msgInStr += nLinkUID.ToString() + ",";
                            __msgInStr += listVoiceData.ToString() + ",";
                            __msgInStr += listVoiceLength.ToString() + ",";
                            NotifyCallFromStub((RmiID)5011, RmiName_Chat_Link_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5011;
                            summary.rmiName = RmiName_Chat_Link_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = Chat_Link_REQ(remote, rmiContext,strMsg,byLinkType,nLinkUID,listVoiceData,listVoiceLength);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_Chat_Link_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5011;
                            summary.rmiName = RmiName_Chat_Link_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5012:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        string strMsg;
                        Marshaler.Read(__msg, out strMsg);
                        byte byLinkType;
                        Marshaler.Read(__msg, out byLinkType);
                        long nLinkUID;
                        Marshaler.Read(__msg, out nLinkUID);
                        List< byte> listVoiceData;
                        JP2P.JMarshaler.Read(__msg, out listVoiceData);
                        List< byte> listVoiceLength;
                        JP2P.JMarshaler.Read(__msg, out listVoiceLength);
                        core.PostCheckReadMessage(__msg, RmiName_ChatGuild_Link_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += strMsg.ToString() + ",";
                            __msgInStr += byLinkType.ToString() + ",";
                            __msgInStr += nLinkUID.ToString() + ",";
                            __msgInStr += listVoiceData.ToString() + ",";
                            __msgInStr += listVoiceLength.ToString() + ",";
                            NotifyCallFromStub((RmiID)5012, RmiName_ChatGuild_Link_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5012;
                            summary.rmiName = RmiName_ChatGuild_Link_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = ChatGuild_Link_REQ(remote, rmiContext,strMsg,byLinkType,nLinkUID,listVoiceData,listVoiceLength);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_ChatGuild_Link_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5012;
                            summary.rmiName = RmiName_ChatGuild_Link_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
                case (int)5013:
                {
                    Nettention.Proud.RmiContext rmiContext = new Nettention.Proud.RmiContext();
                    rmiContext.sentFrom = pa.RemoteHostID;
                    rmiContext.relayed = pa.IsRelayed;
                    rmiContext.hostTag = hostTag;
                    rmiContext.encryptMode = pa.EncryptMode;
                    rmiContext.compressMode = pa.CompressMode;
                    {
                        short sDBIdx;
                        Marshaler.Read(__msg, out sDBIdx);
                        int nFriendAccountUID;
                        Marshaler.Read(__msg, out nFriendAccountUID);
                        core.PostCheckReadMessage(__msg, RmiName_FriendMatch_REQ);

                        if (enableNotifyCallFromStub)
                        {
                            string __msgInStr = string.Empty;
                            __msgInStr += sDBIdx.ToString() + ",";
                            __msgInStr += nFriendAccountUID.ToString() + ",";
                            NotifyCallFromStub((RmiID)5013, RmiName_FriendMatch_REQ, __msgInStr);
                        }
                        if (enableStubProfiling)
                        {
                            BeforeRmiSummary summary = new BeforeRmiSummary();
                            summary.rmiID = (RmiID)5013;
                            summary.rmiName = RmiName_FriendMatch_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            BeforeRmiInvocation(summary);
                        }
                        long __elapsedTimeForProfiling = PreciseCurrentTime.GetTimeMs();
                        
                        bool ret = FriendMatch_REQ(remote, rmiContext,sDBIdx,nFriendAccountUID);
                        if (!ret)
                        {
                            core.ShowNotImplementedRmiWarning(RmiName_FriendMatch_REQ);
                        }
                        if (enableStubProfiling)
                        {
                            AfterRmiSummary summary = new AfterRmiSummary();
                            summary.rmiID = (RmiID)5013;
                            summary.rmiName = RmiName_FriendMatch_REQ;
                            summary.hostID = remote;
                            summary.hostTag = hostTag;
                            summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __elapsedTimeForProfiling;
                            AfterRmiInvocation(summary);
                        }
					}
					return true;
				}
            }
            __msg.ReadOffset = __readOffsetEnterRmi;
            return false;
        }

        public override RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
    } // class Stub
} // namespace ChatC2S

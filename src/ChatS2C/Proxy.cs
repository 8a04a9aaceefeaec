using Nettention.Proud;

#pragma warning disable 1591
// Namespace is the one defined in C++ and IDL.
namespace ChatS2C 
{

    #region RMI name declaration
    /// The namespace is the name of the group name
    public class Proxy : Nettention.Proud.RmiProxy
    {   
        /// <summary>
        /// This is the server-to-client sender for the chat service. Every message has two
        /// overloads: one takes a single HostID and one takes an array. Both write the same
        /// payload, so a change to one message's fields must be made in both overloads.
        /// </summary>
        private const string RmiName_Login_ACK = "Login_ACK";
        private const string RmiName_Chat_ACK = "Chat_ACK";
        private const string RmiName_Chat_NOT = "Chat_NOT";
        private const string RmiName_ChatGuild_ACK = "ChatGuild_ACK";
        private const string RmiName_ChatGuild_NOT = "ChatGuild_NOT";
        private const string RmiName_GuildJoin_ACK = "GuildJoin_ACK";
        private const string RmiName_GuildWithdrawal_ACK = "GuildWithdrawal_ACK";
        private const string RmiName_GuildDisperse_ACK = "GuildDisperse_ACK";
        private const string RmiName_GuildJoinAccept_NOT = "GuildJoinAccept_NOT";
        private const string RmiName_GuildKick_NOT = "GuildKick_NOT";
        private const string RmiName_ChatChannelChange_ACK = "ChatChannelChange_ACK";
        private const string RmiName_ChatOperNotice_NOT = "ChatOperNotice_NOT";
        private const string RmiName_ChatUserNotice_NOT = "ChatUserNotice_NOT";
        private const string RmiName_ChatAchieve_ACK = "ChatAchieve_ACK";
        private const string RmiName_FriendPVP_ACK = "FriendPVP_ACK";
        private const string RmiName_FriendPVP_NOT = "FriendPVP_NOT";
        /// <summary>
        /// This is the name of the message with the lowest ID in this group, 4001.
        /// </summary>
        private const string RmiName_First = RmiName_Login_ACK;

        /// <summary>
        /// Every send reads core, so the proxy has to be attached to a host core before any method
        /// is called.
        /// </summary>
        public Proxy()
        {
        }

        #region " Login_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 로그인 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 로그인 결과 </param>
        /// <param name='sChannelNum'>[IN] 생성된 채팅 채널 Key </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Login_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess, short sChannelNum, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            // This is set before the first Write so that the ID and every field are encoded under
            // the packet mode the core currently uses.
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4001 = (Nettention.Proud.RmiID)4001;
            // The message ID is written before any argument because the receiving stub reads it
            // first to choose a handler. Every field after it must be written in the same order
            // and with the same type that the client-side ChatS2C stub reads, or the client will
            // misread the rest of the message.
            __msg.Write(__tick4001);
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);
            // The channel key is a short, so it is limited to -32768 through 32767. Widening the
            // type changes the wire layout that clients expect.
            Nettention.Proud.Marshaler.Write(__msg, sChannelNum);
            // The event buffer goes through JP2P.JMarshaler instead of the ProudNet Marshaler, so
            // the client must decode it with the matching JMarshaler reader. Layout: ID 4001,
            // bSuccess, sChannelNum, then this buffer.
            JP2P.JMarshaler.Write(__msg, listMsg);

            // The single host is wrapped in a one-element array so that both overloads go through
            // the same array-based RmiSend call.
            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            // The ID given to RmiSend must match the one written into the message (4001 here).
            // Otherwise the name and ID reported for the send would disagree with what the client
            // dispatches on.
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_Login_ACK, (Nettention.Proud.RmiID)4001);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 로그인 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 로그인 결과 </param>
        /// <param name='sChannelNum'>[IN] 생성된 채팅 채널 Key </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Login_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess, short sChannelNum, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4001 = (Nettention.Proud.RmiID)4001;
            __msg.Write(__tick4001);
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);
            Nettention.Proud.Marshaler.Write(__msg, sChannelNum);
            JP2P.JMarshaler.Write(__msg, listMsg);

            // This sends one message to every host in remotes. rmiContext is passed through
            // unchanged, so every listed host gets the same delivery options.
            return RmiSend(remotes,rmiContext,__msg,RmiName_Login_ACK, (Nettention.Proud.RmiID)4001);

        }

        #endregion

        #region " Chat_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Chat_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4002 = (Nettention.Proud.RmiID)4002;
            __msg.Write(__tick4002);
            // The result code is the only field, so the message is just ID 4002 followed by one
            // int.
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_Chat_ACK, (Nettention.Proud.RmiID)4002);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Chat_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4002 = (Nettention.Proud.RmiID)4002;
            __msg.Write(__tick4002);
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            // The payload is identical to the single-host form: ID 4002, then nRet.
            return RmiSend(remotes,rmiContext,__msg,RmiName_Chat_ACK, (Nettention.Proud.RmiID)4002);

        }

        #endregion

        #region " Chat_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Chat_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4003 = (Nettention.Proud.RmiID)4003;
            __msg.Write(__tick4003);
            // The chat bytes are written as they are by JMarshaler, and this layer does not look
            // inside them. Layout: ID 4003, then the byte list.
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_Chat_NOT, (Nettention.Proud.RmiID)4003);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool Chat_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4003 = (Nettention.Proud.RmiID)4003;
            __msg.Write(__tick4003);
            // This uses the same layout as the single-host Chat_NOT, so the client cannot tell
            // which overload sent it.
            JP2P.JMarshaler.Write(__msg, listMsg);
            

            return RmiSend(remotes,rmiContext,__msg,RmiName_Chat_NOT, (Nettention.Proud.RmiID)4003);

        }

        #endregion

        #region " ChatGuild_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 연맹 채팅 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatGuild_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4004 = (Nettention.Proud.RmiID)4004;
            __msg.Write(__tick4004);
            // The alliance chat result mirrors Chat_ACK in shape but uses its own ID, 4004. The
            // client tells the two apart only by that ID.
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatGuild_ACK, (Nettention.Proud.RmiID)4004);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 연맹 채팅 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatGuild_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4004 = (Nettention.Proud.RmiID)4004;
            __msg.Write(__tick4004);
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatGuild_ACK, (Nettention.Proud.RmiID)4004);

        }

        #endregion

        #region " ChatGuild_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 연맹 채팅 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatGuild_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4005 = (Nettention.Proud.RmiID)4005;
            __msg.Write(__tick4005);
            // Alliance chat carries the same byte-list payload as Chat_NOT, under ID 4005 instead
            // of 4003.
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatGuild_NOT, (Nettention.Proud.RmiID)4005);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 연맹 채팅 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatGuild_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4005 = (Nettention.Proud.RmiID)4005;
            __msg.Write(__tick4005);
            // The payload here matches the single-host ChatGuild_NOT.
            JP2P.JMarshaler.Write(__msg, listMsg);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatGuild_NOT, (Nettention.Proud.RmiID)4005);

        }

        #endregion

        #region " GuildJoin_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 가입 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 로그인 결과 </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildJoin_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4006 = (Nettention.Proud.RmiID)4006;
            __msg.Write(__tick4006);
            // The flag precedes the event buffer. Layout: ID 4006, bool, then JMarshaler buffer.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_GuildJoin_ACK, (Nettention.Proud.RmiID)4006);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 가입 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 로그인 결과 </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildJoin_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4006 = (Nettention.Proud.RmiID)4006;
            __msg.Write(__tick4006);
            // This uses the same order as the single-host GuildJoin_ACK, flag first and buffer
            // second.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);
            JP2P.JMarshaler.Write(__msg, listMsg);

            return RmiSend(remotes,rmiContext,__msg,RmiName_GuildJoin_ACK, (Nettention.Proud.RmiID)4006);

        }

        #endregion

        #region " GuildWithdrawal_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 탈퇴 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 탈퇴 결과 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildWithdrawal_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4007 = (Nettention.Proud.RmiID)4007;
            __msg.Write(__tick4007);
            // The result flag is the only field after ID 4007.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_GuildWithdrawal_ACK, (Nettention.Proud.RmiID)4007);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 탈퇴 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 탈퇴 결과 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildWithdrawal_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4007 = (Nettention.Proud.RmiID)4007;
            __msg.Write(__tick4007);
            // The payload matches the single-host GuildWithdrawal_ACK.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);

            return RmiSend(remotes,rmiContext,__msg,RmiName_GuildWithdrawal_ACK, (Nettention.Proud.RmiID)4007);

        }

        #endregion

        #region " GuildDisperse_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 해체 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 해체 결과 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildDisperse_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4008 = (Nettention.Proud.RmiID)4008;
            __msg.Write(__tick4008);
            // The result flag is the only field after ID 4008.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_GuildDisperse_ACK, (Nettention.Proud.RmiID)4008);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 해체 ACK 
        /// </summary>
        /// <param name='bSuccess'>[IN] 해체 결과 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildDisperse_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4008 = (Nettention.Proud.RmiID)4008;
            __msg.Write(__tick4008);
            // The payload matches the single-host GuildDisperse_ACK.
            Nettention.Proud.Marshaler.Write(__msg, bSuccess);

            return RmiSend(remotes,rmiContext,__msg,RmiName_GuildDisperse_ACK, (Nettention.Proud.RmiID)4008);

        }

        #endregion

        #region " GuildJoinAccept_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 가입 승인 NOT 
        /// </summary>
        /// <param name='strGuildName'>[IN] 연맹 이름 </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildJoinAccept_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strGuildName, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4009 = (Nettention.Proud.RmiID)4009;
            __msg.Write(__tick4009);
            // The alliance name is written before the event buffer, so the client reads the string
            // first. Layout: ID 4009, string, then buffer.
            Nettention.Proud.Marshaler.Write(__msg, strGuildName);
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_GuildJoinAccept_NOT, (Nettention.Proud.RmiID)4009);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹 가입 승인 NOT 
        /// </summary>
        /// <param name='strGuildName'>[IN] 연맹 이름 </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildJoinAccept_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string strGuildName, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4009 = (Nettention.Proud.RmiID)4009;
            __msg.Write(__tick4009);
            // This uses the same string-then-buffer order as the single-host GuildJoinAccept_NOT.
            Nettention.Proud.Marshaler.Write(__msg, strGuildName);
            JP2P.JMarshaler.Write(__msg, listMsg);

            return RmiSend(remotes,rmiContext,__msg,RmiName_GuildJoinAccept_NOT, (Nettention.Proud.RmiID)4009);

        }

        #endregion

        #region " GuildKick_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹에서 추방 NOT 
        /// </summary>
        /// <param name='bKick'>[IN] 추방 여부 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildKick_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bKick)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4010 = (Nettention.Proud.RmiID)4010;
            __msg.Write(__tick4010);
            // The kick flag is the only field after ID 4010.
            Nettention.Proud.Marshaler.Write(__msg, bKick);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_GuildKick_NOT, (Nettention.Proud.RmiID)4010);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 연맹에서 추방 NOT 
        /// </summary>
        /// <param name='bKick'>[IN] 추방 여부 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool GuildKick_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bKick)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4010 = (Nettention.Proud.RmiID)4010;
            __msg.Write(__tick4010);
            // The payload matches the single-host GuildKick_NOT.
            Nettention.Proud.Marshaler.Write(__msg, bKick);

            return RmiSend(remotes,rmiContext,__msg,RmiName_GuildKick_NOT, (Nettention.Proud.RmiID)4010);

        }

        #endregion

        #region " ChatChannelChange_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 채널 변경 ACK 
        /// </summary>
        /// <param name='sChannelNum'>[IN] 채널 ID </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatChannelChange_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, short sChannelNum, JEvtSys.JEventBuff listMsg, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4011 = (Nettention.Proud.RmiID)4011;
            __msg.Write(__tick4011);
            // The channel number is the first field after ID 4011 and is a short, like the one in
            // Login_ACK.
            Nettention.Proud.Marshaler.Write(__msg, sChannelNum);
            // Here the result code comes last, after the event buffer. The client must read
            // channel, then buffer, then result, which is a different position from FriendPVP_ACK,
            // where the result is the first field.
            JP2P.JMarshaler.Write(__msg, listMsg);
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatChannelChange_ACK, (Nettention.Proud.RmiID)4011);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 채널 변경 ACK 
        /// </summary>
        /// <param name='sChannelNum'>[IN] 채널 ID </param>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatChannelChange_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, short sChannelNum, JEvtSys.JEventBuff listMsg, int nRet)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4011 = (Nettention.Proud.RmiID)4011;
            __msg.Write(__tick4011);
            // This uses the same three-field order as the single-host ChatChannelChange_ACK:
            // channel, buffer, result.
            Nettention.Proud.Marshaler.Write(__msg, sChannelNum);
            JP2P.JMarshaler.Write(__msg, listMsg);
            Nettention.Proud.Marshaler.Write(__msg, nRet);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatChannelChange_ACK, (Nettention.Proud.RmiID)4011);

        }

        #endregion

        #region " ChatOperNotice_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 운영자 공지 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatOperNotice_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4012 = (Nettention.Proud.RmiID)4012;
            __msg.Write(__tick4012);
            // Operator notices send a raw byte list like Chat_NOT, under ID 4012.
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatOperNotice_NOT, (Nettention.Proud.RmiID)4012);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 운영자 공지 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] 채팅 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatOperNotice_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4012 = (Nettention.Proud.RmiID)4012;
            __msg.Write(__tick4012);
            // The payload matches the single-host ChatOperNotice_NOT.
            JP2P.JMarshaler.Write(__msg, listMsg);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatOperNotice_NOT, (Nettention.Proud.RmiID)4012);

        }

        #endregion

        #region " ChatUserNotice_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 사용자 공지 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatUserNotice_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4013 = (Nettention.Proud.RmiID)4013;
            __msg.Write(__tick4013);
            // User notices send an event buffer instead of the raw byte list that operator notices
            // use. The client has to decode 4013 and 4012 differently.
            JP2P.JMarshaler.Write(__msg, listMsg);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatUserNotice_NOT, (Nettention.Proud.RmiID)4013);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 사용자 공지 NOT 
        /// </summary>
        /// <param name='listMsg'>[IN] handoff 메시지 </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatUserNotice_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff listMsg)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4013 = (Nettention.Proud.RmiID)4013;
            __msg.Write(__tick4013);
            // The payload matches the single-host ChatUserNotice_NOT.
            JP2P.JMarshaler.Write(__msg, listMsg);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatUserNotice_NOT, (Nettention.Proud.RmiID)4013);

        }

        #endregion

        #region " ChatAchieve_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 업적 ACK 
        /// </summary>
        /// <param name='listAchieveId'>[IN] 업적 ID </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatAchieve_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<short> listAchieveId)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4014 = (Nettention.Proud.RmiID)4014;
            __msg.Write(__tick4014);
            // Each achievement ID travels as a short, so values must fit in 16 bits. The list is
            // written by JMarshaler, not by the ProudNet Marshaler.
            JP2P.JMarshaler.Write(__msg, listAchieveId);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_ChatAchieve_ACK, (Nettention.Proud.RmiID)4014);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 채팅 업적 ACK 
        /// </summary>
        /// <param name='listAchieveId'>[IN] 업적 ID </param>
        /// <returns>whether Send operation is successful</returns>
        public bool ChatAchieve_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<short> listAchieveId)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4014 = (Nettention.Proud.RmiID)4014;
            __msg.Write(__tick4014);
            // The payload matches the single-host ChatAchieve_ACK.
            JP2P.JMarshaler.Write(__msg, listAchieveId);

            return RmiSend(remotes,rmiContext,__msg,RmiName_ChatAchieve_ACK, (Nettention.Proud.RmiID)4014);

        }

        #endregion

        #region " FriendPVP_ACK "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 친구전 초대 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <param name='strPVPCode'>[IN] 서버 결과로 리턴되는 friendpvp_code </param>
        /// <returns>whether Send operation is successful</returns>
        public bool FriendPVP_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, string strPVPCode)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4015 = (Nettention.Proud.RmiID)4015;
            __msg.Write(__tick4015);
            // The result code comes before the code string. Layout: ID 4015, int, then string.
            Nettention.Proud.Marshaler.Write(__msg, nRet);
            Nettention.Proud.Marshaler.Write(__msg, strPVPCode);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_FriendPVP_ACK, (Nettention.Proud.RmiID)4015);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 친구전 초대 ACK 
        /// </summary>
        /// <param name='nRet'>[IN] 반환값 </param>
        /// <param name='strPVPCode'>[IN] 서버 결과로 리턴되는 friendpvp_code </param>
        /// <returns>whether Send operation is successful</returns>
        public bool FriendPVP_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nRet, string strPVPCode)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4015 = (Nettention.Proud.RmiID)4015;
            __msg.Write(__tick4015);
            // This uses the same int-then-string order as the single-host FriendPVP_ACK.
            Nettention.Proud.Marshaler.Write(__msg, nRet);
            Nettention.Proud.Marshaler.Write(__msg, strPVPCode);

            return RmiSend(remotes,rmiContext,__msg,RmiName_FriendPVP_ACK, (Nettention.Proud.RmiID)4015);

        }

        #endregion

        #region " FriendPVP_NOT "
        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 친구전 초대 NOT 
        /// </summary>
        /// <param name='strInviteNick'>[IN] 친구 초대한 닉네임 </param>
        /// <param name='strPVPCode'>[IN] 서버 결과로 리턴되는 friendpvp_code </param>
        /// <returns>whether Send operation is successful</returns>
        public bool FriendPVP_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string strInviteNick, string strPVPCode)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4016 = (Nettention.Proud.RmiID)4016;
            __msg.Write(__tick4016);
            // The inviter's nickname is written first and the code string second. The client
            // therefore finds the code as the second field in both FriendPVP_ACK and this message.
            Nettention.Proud.Marshaler.Write(__msg, strInviteNick);
            Nettention.Proud.Marshaler.Write(__msg, strPVPCode);

            Nettention.Proud.HostID[] __sendTo = new Nettention.Proud.HostID[1]{ remote };
            return RmiSend(__sendTo,rmiContext,__msg,RmiName_FriendPVP_NOT, (Nettention.Proud.RmiID)4016);

        }

        /// <summary>
        /// Remote method invocation call(S2C) - 
        /// S2C - 친구전 초대 NOT 
        /// </summary>
        /// <param name='strInviteNick'>[IN] 친구 초대한 닉네임 </param>
        /// <param name='strPVPCode'>[IN] 서버 결과로 리턴되는 friendpvp_code </param>
        /// <returns>whether Send operation is successful</returns>
        public bool FriendPVP_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string strInviteNick, string strPVPCode)
        {
            Nettention.Proud.Message __msg=new Nettention.Proud.Message();
            __msg.SimplePacketMode=core.IsSimplePacketMode();
            Nettention.Proud.RmiID __tick4016 = (Nettention.Proud.RmiID)4016;
            __msg.Write(__tick4016);
            // This uses the same nickname-then-code order as the single-host FriendPVP_NOT.
            Nettention.Proud.Marshaler.Write(__msg, strInviteNick);
            Nettention.Proud.Marshaler.Write(__msg, strPVPCode);

            return RmiSend(remotes,rmiContext,__msg,RmiName_FriendPVP_NOT, (Nettention.Proud.RmiID)4016);

        }

        #endregion

        /// <summary>
        /// This returns the shared ID list rather than a local one. A new message added to this
        /// class needs its ID added there too, alongside the 4001 to 4016 already in use.
        /// </summary>
        public override Nettention.Proud.RmiID[] GetRmiIDList() { return Common.RmiIDList; }
    }
#endregion

}	// namespace ChatS2C
#pragma warning restore 1591

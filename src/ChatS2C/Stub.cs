using System.Collections.Generic;
using Nettention.Proud;

namespace ChatS2C
{
	/// <summary>
	/// RMI stub class. 
	/// </summary>
	public class Stub : RmiStub
	{
		// This is to avoid strings of RMI names appear on the code.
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
		/// RmiName_First names the lowest RMI of this stub and must stay equal to the first entry
		/// when RMIs are added or reordered.
		/// </summary>
		private const string RmiName_First = "Login_ACK";

		/// <summary>
		/// If you change this you must assign a value to first RmiID constant, too. Be aware!
		/// We need this field to avoid strings of RMI name appear on the code.
		/// </summary>
		/// <seealso cref="RmiID"/>
		public override RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }


		/// <summary>
		/// Adding your delegation here constructor. 
		/// Do not place rmi processing codes here.
		/// </summary>
		public Stub()
		{		
			// Each default handler returns false, so any RMI without a real handler assigned still
			// decodes fully but makes the core print a not-implemented warning instead of failing
			// silently.
			Login_ACK = (remote,rmiContext,bSuccess,sChannelNum,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			Chat_ACK = (remote,rmiContext,nRet ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			Chat_NOT = (remote,rmiContext,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatGuild_ACK = (remote,rmiContext,nRet ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatGuild_NOT = (remote,rmiContext,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			GuildJoin_ACK = (remote,rmiContext,bSuccess,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			GuildWithdrawal_ACK = (remote,rmiContext,bSuccess ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			GuildDisperse_ACK = (remote,rmiContext,bSuccess ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			GuildJoinAccept_NOT = (remote,rmiContext,strGuildName,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			GuildKick_NOT = (remote,rmiContext,bKick ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatChannelChange_ACK = (remote,rmiContext,sChannelNum,listMsg,nRet ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatOperNotice_NOT = (remote,rmiContext,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatUserNotice_NOT = (remote,rmiContext,listMsg ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			ChatAchieve_ACK = (remote,rmiContext,listAchieveId ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			FriendPVP_ACK = (remote,rmiContext,nRet,strPVPCode ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
			FriendPVP_NOT = (remote,rmiContext,strInviteNick,strPVPCode ) => {
				return false; // always return false because there may possibly no one been attached to this delegation.
			};
		}


		/// <summary>
		/// Assign or unassign your function to be called when RMI is about to be invoked.
		/// </summary>
		public  BeforeRmiInvocationDelegate BeforeRmiInvocation = (summary) => {};

		/// <summary>
		/// Assign or unassign your function to be called when RMI has been invoked.
		/// </summary>
		public AfterRmiInvocationDelegate AfterRmiInvocation = (summary) => {};


		/// <summary>
		///  Do not modify this function!
		/// 
		///  This is c++/CLI implementation detail function.
		///  Please do not call this function directly.
		///  </summary>
		/// <returns>returns true when found matching RMI processor</returns>
		public override bool ProcessReceivedMessage(ReceivedMessage pa,object hostTag)
		{
			// The host ID is read before anything else so every handler and profiling summary
			// below sees the same sender value.
			HostID remote = pa.RemoteHostID;
			// A message with no sender host only triggers a warning; decoding and dispatch still
			// continue, so handlers must tolerate HostID_None as the remote.
			if(remote == HostID.HostID_None)
			{
				ShowUnknownHostIDWarning(remote);
			}
						
			Message __msg = pa.ReadOnlyMessage;

			// The read offset is saved before the RMI ID is consumed so that an unrecognised or
			// unreadable message can be handed back untouched to the next stub in the chain.
			int __msgReadOffset = __msg.ReadOffset;
			RmiID __id;
			// If even the RMI ID cannot be read, the offset is restored and false is returned,
			// telling the caller that this stub did not take the message.
			if(!__msg.Read(out __id))
			{
				__msg.ReadOffset = __msgReadOffset;
				return false;
			}

			// Each case number must match the ID the server assigns to the same RMI, and the
			// parameter reads inside each case must follow the exact order and types the server
			// writes; reordering or retyping any read shifts every later field.
			switch(__id) {
			case (RmiID)4001:
				{
					// A fresh context is built per message so handlers never share or keep state
					// left over from an earlier call.
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					bool bSuccess;
					// Login_ACK reads a bool, then a short, then the event buffer; the server must
					// write them in this same order.
					Marshaler.Read(__msg, out bSuccess);

					short sChannelNum;
					Marshaler.Read(__msg, out sChannelNum);

					JEvtSys.JEventBuff listMsg;
					// The event buffer uses the project's own marshaler, not the library one, so
					// its wire format is defined by that marshaler and must stay in step with the
					// sender.
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_Login_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						// The log text is the fields joined in read order, each followed by a
						// comma, so true, 3 and a buffer become "True,3,<buffer text>,".
						string __text = string.Empty;
						__text += bSuccess.ToString() + ","; 
						__text += sChannelNum.ToString() + ","; 
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4001,RmiName_Login_ACK, __text);
					}

					// The before and after hooks run only while profiling is on; with it off, the
					// default empty lambdas are never called.
					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4001;
						summary.rmiName = RmiName_Login_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					// The start time is taken even when profiling is off; it costs one clock read
					// and keeps the timed region identical in both modes.
					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					// The handler is called with the remote ID read at the top, not from the
					// context, although both hold the same value.
					bool __fnRet = Login_ACK (remote,rmiContext,bSuccess,sChannelNum,listMsg );

					// A false result is treated only as "not handled" and logged; dispatch still
					// counts as done and the method returns true.
					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_Login_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4001;
						summary.rmiName = RmiName_Login_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						// Elapsed time covers the handler and the not-implemented warning, in
						// milliseconds; a handler starting at 1000 ms and finishing at 1012 ms
						// reports 12.
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					// True tells the core this stub consumed the message, so no other stub will
					// see it.
					return true;
				}
			case (RmiID)4002:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					int nRet;
					// Chat_ACK carries a single int result code and nothing else.
					Marshaler.Read(__msg, out nRet);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_Chat_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += nRet.ToString() + ","; 
						NotifyCallFromStub((RmiID)4002,RmiName_Chat_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4002;
						summary.rmiName = RmiName_Chat_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = Chat_ACK (remote,rmiContext,nRet );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_Chat_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4002;
						summary.rmiName = RmiName_Chat_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4003:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					List<byte> listMsg;
					// Chat_NOT carries a raw byte list, unlike the login and guild join replies
					// that carry an event buffer; the two types are not interchangeable on the
					// wire.
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_Chat_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// For a List, ToString gives only the type name, so this log line shows no
						// message contents.
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4003,RmiName_Chat_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4003;
						summary.rmiName = RmiName_Chat_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = Chat_NOT (remote,rmiContext,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_Chat_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4003;
						summary.rmiName = RmiName_Chat_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4004:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					int nRet;
					// ChatGuild_ACK has the same single int layout as Chat_ACK but a distinct ID,
					// so handlers can tell guild chat results from normal chat results.
					Marshaler.Read(__msg, out nRet);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatGuild_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += nRet.ToString() + ","; 
						NotifyCallFromStub((RmiID)4004,RmiName_ChatGuild_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4004;
						summary.rmiName = RmiName_ChatGuild_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatGuild_ACK (remote,rmiContext,nRet );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatGuild_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4004;
						summary.rmiName = RmiName_ChatGuild_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4005:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					List<byte> listMsg;
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatGuild_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4005,RmiName_ChatGuild_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4005;
						summary.rmiName = RmiName_ChatGuild_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatGuild_NOT (remote,rmiContext,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatGuild_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4005;
						summary.rmiName = RmiName_ChatGuild_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4006:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					bool bSuccess;
					// GuildJoin_ACK reads the success flag before the event buffer; this order
					// must match the server.
					Marshaler.Read(__msg, out bSuccess);

					JEvtSys.JEventBuff listMsg;
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_GuildJoin_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += bSuccess.ToString() + ","; 
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4006,RmiName_GuildJoin_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4006;
						summary.rmiName = RmiName_GuildJoin_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = GuildJoin_ACK (remote,rmiContext,bSuccess,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_GuildJoin_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4006;
						summary.rmiName = RmiName_GuildJoin_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4007:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					bool bSuccess;
					// Withdrawal and disperse replies share a layout of one bool, told apart only
					// by their ID.
					Marshaler.Read(__msg, out bSuccess);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_GuildWithdrawal_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += bSuccess.ToString() + ","; 
						NotifyCallFromStub((RmiID)4007,RmiName_GuildWithdrawal_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4007;
						summary.rmiName = RmiName_GuildWithdrawal_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = GuildWithdrawal_ACK (remote,rmiContext,bSuccess);

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_GuildWithdrawal_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4007;
						summary.rmiName = RmiName_GuildWithdrawal_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4008:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					bool bSuccess;
					Marshaler.Read(__msg, out bSuccess);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_GuildDisperse_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += bSuccess.ToString() + ","; 
						NotifyCallFromStub((RmiID)4008,RmiName_GuildDisperse_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4008;
						summary.rmiName = RmiName_GuildDisperse_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = GuildDisperse_ACK (remote,rmiContext,bSuccess );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_GuildDisperse_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4008;
						summary.rmiName = RmiName_GuildDisperse_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4009:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					string strGuildName;
					// The guild name string is read before the event buffer.
					Marshaler.Read(__msg, out strGuildName);

					JEvtSys.JEventBuff listMsg;
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_GuildJoinAccept_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// If the string read yields null, this ToString call throws while logging
						// is on; the same applies to the other string fields logged below.
						__text += strGuildName.ToString() + ","; 
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4009,RmiName_GuildJoinAccept_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4009;
						summary.rmiName = RmiName_GuildJoinAccept_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = GuildJoinAccept_NOT (remote,rmiContext,strGuildName,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_GuildJoinAccept_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4009;
						summary.rmiName = RmiName_GuildJoinAccept_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4010:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					bool bKick;
					// GuildKick_NOT carries a single bool.
					Marshaler.Read(__msg, out bKick);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_GuildKick_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += bKick.ToString() + ","; 
						NotifyCallFromStub((RmiID)4010,RmiName_GuildKick_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4010;
						summary.rmiName = RmiName_GuildKick_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = GuildKick_NOT (remote,rmiContext,bKick );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_GuildKick_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4010;
						summary.rmiName = RmiName_GuildKick_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4011:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					short sChannelNum;
					// ChatChannelChange_ACK reads the channel number, then the event buffer, then
					// the int result, so the result code comes last, unlike Chat_ACK where it is
					// the only field.
					Marshaler.Read(__msg, out sChannelNum);

					JEvtSys.JEventBuff listMsg;
					JP2P.JMarshaler.Read(__msg, out listMsg);

					int nRet;
					Marshaler.Read(__msg, out nRet);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatChannelChange_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += sChannelNum.ToString() + ","; 
						__text += listMsg.ToString() + ","; 
						__text += nRet.ToString() + ","; 
						NotifyCallFromStub((RmiID)4011,RmiName_ChatChannelChange_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4011;
						summary.rmiName = RmiName_ChatChannelChange_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatChannelChange_ACK (remote,rmiContext,sChannelNum,listMsg,nRet );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatChannelChange_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4011;
						summary.rmiName = RmiName_ChatChannelChange_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4012:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					List<byte> listMsg;
					// Operator notices arrive as a raw byte list, while user notices in the next
					// case arrive as an event buffer.
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatOperNotice_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4012,RmiName_ChatOperNotice_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4012;
						summary.rmiName = RmiName_ChatOperNotice_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatOperNotice_NOT (remote,rmiContext,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatOperNotice_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4012;
						summary.rmiName = RmiName_ChatOperNotice_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4013:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					JEvtSys.JEventBuff listMsg;
					// User notices use the event buffer type, unlike operator notices.
					JP2P.JMarshaler.Read(__msg, out listMsg);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatUserNotice_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += listMsg.ToString() + ","; 
						NotifyCallFromStub((RmiID)4013,RmiName_ChatUserNotice_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4013;
						summary.rmiName = RmiName_ChatUserNotice_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatUserNotice_NOT (remote,rmiContext,listMsg );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatUserNotice_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4013;
						summary.rmiName = RmiName_ChatUserNotice_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4014:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					List<short> listAchieveId;
					// Achievement IDs arrive as a list of shorts; each ID must fit in 16 bits on
					// the sender side.
					JP2P.JMarshaler.Read(__msg, out listAchieveId);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_ChatAchieve_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += listAchieveId.ToString() + ","; 
						NotifyCallFromStub((RmiID)4014,RmiName_ChatAchieve_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4014;
						summary.rmiName = RmiName_ChatAchieve_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = ChatAchieve_ACK (remote,rmiContext,listAchieveId );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_ChatAchieve_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4014;
						summary.rmiName = RmiName_ChatAchieve_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4015:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					int nRet;
					// FriendPVP_ACK reads the int result before the code string.
					Marshaler.Read(__msg, out nRet);

					string strPVPCode;
					Marshaler.Read(__msg, out strPVPCode);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_FriendPVP_ACK);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += nRet.ToString() + ","; 
						__text += strPVPCode.ToString() + ","; 
						NotifyCallFromStub((RmiID)4015,RmiName_FriendPVP_ACK, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4015;
						summary.rmiName = RmiName_FriendPVP_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = FriendPVP_ACK (remote,rmiContext,nRet,strPVPCode );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_FriendPVP_ACK);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4015;
						summary.rmiName = RmiName_FriendPVP_ACK;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			case (RmiID)4016:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					string strInviteNick;
					// FriendPVP_NOT reads the inviter's nickname before the code string, the
					// reverse of the ACK's int then string layout.
					Marshaler.Read(__msg, out strInviteNick);

					string strPVPCode;
					Marshaler.Read(__msg, out strPVPCode);

					/// do post-receive work. most processing for fast-forwarding and system RMIs.
					core.PostCheckReadMessage(__msg, RmiName_FriendPVP_NOT);

					/// Verbose log output for debugging.
					if (enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += strInviteNick.ToString() + ","; 
						__text += strPVPCode.ToString() + ","; 
						NotifyCallFromStub((RmiID)4016,RmiName_FriendPVP_NOT, __text);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)4016;
						summary.rmiName = RmiName_FriendPVP_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}

					long __timeBeforeRmiInvocation = PreciseCurrentTime.GetTimeMs();

					bool __fnRet = FriendPVP_NOT (remote,rmiContext,strInviteNick,strPVPCode );

					if (!__fnRet)
						core.ShowNotImplementedRmiWarning(RmiName_FriendPVP_NOT);

					if (enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4016;
						summary.rmiName = RmiName_FriendPVP_NOT;
						summary.hostID = remote; summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __timeBeforeRmiInvocation;
						AfterRmiInvocation(summary);
					}


					return true;
				}
			default:
				break;
			}

			// Reached only for an ID outside this stub's range; restoring the offset lets another
			// registered stub try the same message from the start.
			__msg.ReadOffset = __msgReadOffset;
			// Returning false here means "not mine", which differs from a handler returning false;
			// the handler case still returns true after logging a warning.
			return false;
		}

		/// <summary>
		/// Every handler signature starts with the remote host and the context, followed by the
		/// decoded fields in wire order; changing the field order here also requires changing the
		/// reads in the matching case.
		/// </summary>
		public delegate bool Login_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			bool bSuccess, short sChannelNum, JEvtSys.JEventBuff listMsg);

		public delegate bool Chat_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			int nRet);

		public delegate bool Chat_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			List<byte> listMsg);

		public delegate bool ChatGuild_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			int nRet);

		public delegate bool ChatGuild_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			List<byte> listMsg);

		public delegate bool GuildJoin_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			bool bSuccess, JEvtSys.JEventBuff listMsg);

		public delegate bool GuildWithdrawal_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			bool bSuccess);

		public delegate bool GuildDisperse_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			bool bSuccess);

		public delegate bool GuildJoinAccept_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			string strGuildName, JEvtSys.JEventBuff listMsg);

		public delegate bool GuildKick_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			bool bKick);

		public delegate bool ChatChannelChange_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			short sChannelNum, JEvtSys.JEventBuff listMsg, int nRet);

		public delegate bool ChatOperNotice_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			List<byte> listMsg);

		public delegate bool ChatUserNotice_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			JEvtSys.JEventBuff listMsg);

		public delegate bool ChatAchieve_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			List<short> listAchieveId);

		public delegate bool FriendPVP_ACKDelegate(
			HostID remote, RmiContext rmiContext, 
			int nRet, string strPVPCode);

		public delegate bool FriendPVP_NOTDelegate(
			HostID remote, RmiContext rmiContext, 
			string strInviteNick, string strPVPCode);

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls Login_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public Login_ACKDelegate Login_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls Chat_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public Chat_ACKDelegate Chat_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls Chat_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public Chat_NOTDelegate Chat_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatGuild_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatGuild_ACKDelegate ChatGuild_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatGuild_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatGuild_NOTDelegate ChatGuild_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls GuildJoin_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public GuildJoin_ACKDelegate GuildJoin_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls GuildWithdrawal_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public GuildWithdrawal_ACKDelegate GuildWithdrawal_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls GuildDisperse_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public GuildDisperse_ACKDelegate GuildDisperse_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls GuildJoinAccept_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public GuildJoinAccept_NOTDelegate GuildJoinAccept_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls GuildKick_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public GuildKick_NOTDelegate GuildKick_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatChannelChange_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatChannelChange_ACKDelegate ChatChannelChange_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatOperNotice_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatOperNotice_NOTDelegate ChatOperNotice_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatUserNotice_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatUserNotice_NOTDelegate ChatUserNotice_NOT;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls ChatAchieve_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public ChatAchieve_ACKDelegate ChatAchieve_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls FriendPVP_ACK.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public FriendPVP_ACKDelegate FriendPVP_ACK;

		/// <summary>
		/// Assign or unassign your function implementation here, if the remote calls FriendPVP_NOT.
		/// The return type must be bool. Return true if you process the received RMI message.
		/// The parameters must exactly begin with HostID and RmiContext, and as same as the others.
		/// </summary>
		public FriendPVP_NOTDelegate FriendPVP_NOT;

	}//end of RmiStub
} // end of namespace

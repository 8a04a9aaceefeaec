/*
 * Turns incoming boss-raid messages into calls on handler delegates. ProcessReceivedMessage reads
 * the message id and switches on it. It then reads that message's arguments in a fixed order,
 * checks that the read ended cleanly, and may notify or profile the call. Finally it invokes the
 * public delegate field for that message. Each instance's handler and profiling fields start out
 * pointing at shared static defaults, so a new stub can take messages before any handler is
 * assigned. Whether notification and profiling run depends on the base class flags
 * enableNotifyCallFromStub and enableStubProfiling, which are checked on every message.
 */
namespace BossS2C
{
	using System; 
	using Nettention.Proud;

	/// <summary>
	/// Receives the boss-raid server-to-client messages (ids 10001 to 10010 of BossS2C.Common), reads
	/// their arguments in the order the server writes them and passes them to the public delegate
	/// fields. Event buffers are read with JP2P.JMarshaler, the other fields with Marshaler.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// After remote and rmiContext, each delegate lists the message arguments in the exact
		/// order its case reads them from the message. Changing a signature means changing the
		/// reads in the matching case to the same order and types.
		/// </summary>
		public delegate bool BossMatchResult_NOTDelegate(HostID remote , RmiContext rmiContext , int nRet, int nRoomUID, JEvtSys.JEventBuff jBuff, int nAdminHostID);
		public delegate bool BossRaidStart_NOTDelegate(HostID remote , RmiContext rmiContext , int nRet, short sRaidID);
		public delegate bool BossPartyLeave_NOTDelegate(HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID, int nAdminHostID);
		public delegate bool BossRaidFinish_ACKDelegate(HostID remote , RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public delegate bool BossRaidRevial_ACKDelegate(HostID remote , RmiContext rmiContext , int nRet, int nCurCubic, short sRevivalCnt);
		public delegate bool BossRaidRevial_NOTDelegate(HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID);
		public delegate bool BossAllLoadingFinish_NOTDelegate(HostID remote , RmiContext rmiContext );
		public delegate bool BossMatchStart_ACKDelegate(HostID remote , RmiContext rmiContext , int nRet);
		public delegate bool BossLoadingFinishError_ACKDelegate(HostID remote , RmiContext rmiContext );
		public delegate bool BossRaidAdminHostChange_NOTDelegate(HostID remote , RmiContext rmiContext , int nAdminHostID);
		/// <summary>
		/// These names identify each message in PostCheckReadMessage, in the not-implemented
		/// warning, in the notification call and in both profiling summaries.
		/// </summary>
		const string RmiName_BossMatchResult_NOT = "BossMatchResult_NOT";
		const string RmiName_BossRaidStart_NOT = "BossRaidStart_NOT";
		const string RmiName_BossPartyLeave_NOT = "BossPartyLeave_NOT";
		const string RmiName_BossRaidFinish_ACK = "BossRaidFinish_ACK";
		const string RmiName_BossRaidRevial_ACK = "BossRaidRevial_ACK";
		const string RmiName_BossRaidRevial_NOT = "BossRaidRevial_NOT";
		const string RmiName_BossAllLoadingFinish_NOT = "BossAllLoadingFinish_NOT";
		const string RmiName_BossMatchStart_ACK = "BossMatchStart_ACK";
		const string RmiName_BossLoadingFinishError_ACK = "BossLoadingFinishError_ACK";
		const string RmiName_BossRaidAdminHostChange_NOT = "BossRaidAdminHostChange_NOT";
		/// <summary>
		/// RmiName_First is the name of id 10001, the lowest id handled by the switch.
		/// </summary>
		const string RmiName_First = RmiName_BossMatchResult_NOT;

		/// <summary>
		/// No-op profiling hooks shared by every instance. The instance fields start as these, so
		/// profiling can invoke them without a null check, as long as no caller sets the fields to
		/// null.
		/// </summary>
		static RmiStub.AfterRmiInvocationDelegate s_AfterRmiInvocation = (AfterRmiSummary summary) => {};
		static RmiStub.BeforeRmiInvocationDelegate s_BeforeRmiInvocation = (BeforeRmiSummary summary) => {};

		/// <summary>
		/// One shared default per message, all returning false. Only the instance fields below are
		/// ever invoked.
		/// </summary>
		static BossMatchResult_NOTDelegate s_BossMatchResult_NOT = (HostID remote , RmiContext rmiContext , int nRet, int nRoomUID, JEvtSys.JEventBuff jBuff, int nAdminHostID) => { return false; };
		static BossRaidStart_NOTDelegate s_BossRaidStart_NOT = (HostID remote , RmiContext rmiContext , int nRet, short sRaidID) => { return false; };
		static BossPartyLeave_NOTDelegate s_BossPartyLeave_NOT = (HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID, int nAdminHostID) => { return false; };
		static BossRaidFinish_ACKDelegate s_BossRaidFinish_ACK = (HostID remote , RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff) => { return false; };
		static BossRaidRevial_ACKDelegate s_BossRaidRevial_ACK = (HostID remote , RmiContext rmiContext , int nRet, int nCurCubic, short sRevivalCnt) => { return false; };
		static BossRaidRevial_NOTDelegate s_BossRaidRevial_NOT = (HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID) => { return false; };
		static BossAllLoadingFinish_NOTDelegate s_BossAllLoadingFinish_NOT = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossMatchStart_ACKDelegate s_BossMatchStart_ACK = (HostID remote , RmiContext rmiContext , int nRet) => { return false; };
		static BossLoadingFinishError_ACKDelegate s_BossLoadingFinishError_ACK = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossRaidAdminHostChange_NOTDelegate s_BossRaidAdminHostChange_NOT = (HostID remote , RmiContext rmiContext , int nAdminHostID) => { return false; };

		/// <summary>
		/// Called only when enableStubProfiling is true: BeforeRmiInvocation just before a handler
		/// runs, and AfterRmiInvocation just after it, with the elapsed time.
		/// </summary>
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = s_AfterRmiInvocation;
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = s_BeforeRmiInvocation;

		/// <summary>
		/// Every default handler returns false, which only triggers ShowNotImplementedRmiWarning;
		/// FenviDex.BossS2CStub assigns the real handlers.
		/// </summary>
		public BossMatchResult_NOTDelegate BossMatchResult_NOT = s_BossMatchResult_NOT;
		public BossRaidStart_NOTDelegate BossRaidStart_NOT = s_BossRaidStart_NOT;
		public BossPartyLeave_NOTDelegate BossPartyLeave_NOT = s_BossPartyLeave_NOT;
		public BossRaidFinish_ACKDelegate BossRaidFinish_ACK = s_BossRaidFinish_ACK;
		public BossRaidRevial_ACKDelegate BossRaidRevial_ACK = s_BossRaidRevial_ACK;
		public BossRaidRevial_NOTDelegate BossRaidRevial_NOT = s_BossRaidRevial_NOT;
		public BossAllLoadingFinish_NOTDelegate BossAllLoadingFinish_NOT = s_BossAllLoadingFinish_NOT;
		public BossMatchStart_ACKDelegate BossMatchStart_ACK = s_BossMatchStart_ACK;
		public BossLoadingFinishError_ACKDelegate BossLoadingFinishError_ACK = s_BossLoadingFinishError_ACK;
		public BossRaidAdminHostChange_NOTDelegate BossRaidAdminHostChange_NOT = s_BossRaidAdminHostChange_NOT;

		/// <summary>
		/// Returns true for every id the switch handles, whatever the handler returned. It returns
		/// false when no id can be read or the id is unknown. In both false cases the message read
		/// offset is put back to where it was on entry.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, Object hostTag)
		{
			HostID remote = pa.RemoteHostID;
			// A sender of HostID_None only raises a warning. The message is still processed with
			// that remote value.
			if(remote == HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);

			Message msg = pa.ReadOnlyMessage;
			// The offset is saved before the id is read, so the failing paths can leave the
			// message exactly as it arrived.
			int messageReadOffset=msg.ReadOffset;
			RmiID rmiID = 0;
			// A message too short to hold an id is rewound and rejected before any case runs.
			if(msg.Read(out rmiID) == false)
			{
				msg.ReadOffset = messageReadOffset;
				return false;
			}
			switch(rmiID)
			{
				 // Reads nRet, nRoomUID, the event buffer and nAdminHostID in that order. The
				 // event buffer goes through JP2P.JMarshaler because Marshaler is used here only
				 // for the plain numeric fields.
				 case (RmiID)10001:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					// The context copies the sender, relay flag, host tag and the encryption and
					// compression modes from the received message, so the handler can see how the
					// message arrived.
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRet;Marshaler.Read(msg,out nRet);
					int nRoomUID;Marshaler.Read(msg,out nRoomUID);
					JEvtSys.JEventBuff jBuff;JP2P.JMarshaler.Read(msg,out jBuff);
					int nAdminHostID;Marshaler.Read(msg,out nAdminHostID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossMatchResult_NOT);
 
					// The notification text is each argument's ToString followed by a comma. With
					// nRet 0, nRoomUID 15 and nAdminHostID 7, it reads "0,15,<buffer text>,7,"
					// including the trailing comma.
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRet.ToString()+",";
						comments+=nRoomUID.ToString()+",";
						comments+=jBuff.ToString()+",";
						comments+=nAdminHostID.ToString()+",";
						NotifyCallFromStub((RmiID)10001,RmiName_BossMatchResult_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						// The before-summary carries only id, name, host and tag. The elapsed time
						// exists only in the after-summary.
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10001;
						summary.rmiName = RmiName_BossMatchResult_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					// The start time is taken even when profiling is off. It is only used if
					// profiling is on when the handler returns, because the flag is checked again
					// afterwards.
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossMatchResult_NOT(remote,rmiContext, nRet, nRoomUID, jBuff, nAdminHostID );
					// A false return only logs a warning. The case still returns true, so the
					// message counts as handled and is not rewound.
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossMatchResult_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10001;
						summary.rmiName = RmiName_BossMatchResult_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						// Elapsed milliseconds cover the handler and the warning call. A start of
						// 1000 and an end of 1012 record 12.
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				// Every handled case returns here without restoring the read offset, so the
				// message stays consumed.
				return true;

				 // Reads an int result then a short raid id; the short must stay a short to keep
				 // the byte layout.
				 case (RmiID)10002:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRet;Marshaler.Read(msg,out nRet);
					short sRaidID;Marshaler.Read(msg,out sRaidID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidStart_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRet.ToString()+",";
						comments+=sRaidID.ToString()+",";
						NotifyCallFromStub((RmiID)10002,RmiName_BossRaidStart_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10002;
						summary.rmiName = RmiName_BossRaidStart_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidStart_NOT(remote,rmiContext, nRet, sRaidID );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidStart_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10002;
						summary.rmiName = RmiName_BossRaidStart_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads a short then two ints: sDBIdx, nAccountUID, nAdminHostID.
				 case (RmiID)10003:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					short sDBIdx;Marshaler.Read(msg,out sDBIdx);
					int nAccountUID;Marshaler.Read(msg,out nAccountUID);
					int nAdminHostID;Marshaler.Read(msg,out nAdminHostID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossPartyLeave_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=sDBIdx.ToString()+",";
						comments+=nAccountUID.ToString()+",";
						comments+=nAdminHostID.ToString()+",";
						NotifyCallFromStub((RmiID)10003,RmiName_BossPartyLeave_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10003;
						summary.rmiName = RmiName_BossPartyLeave_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossPartyLeave_NOT(remote,rmiContext, sDBIdx, nAccountUID, nAdminHostID );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossPartyLeave_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10003;
						summary.rmiName = RmiName_BossPartyLeave_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads an int result then an event buffer. This is the second message whose
				 // buffer goes through JP2P.JMarshaler.
				 case (RmiID)10004:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRet;Marshaler.Read(msg,out nRet);
					JEvtSys.JEventBuff jBuff;JP2P.JMarshaler.Read(msg,out jBuff);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidFinish_ACK);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRet.ToString()+",";
						comments+=jBuff.ToString()+",";
						NotifyCallFromStub((RmiID)10004,RmiName_BossRaidFinish_ACK,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10004;
						summary.rmiName = RmiName_BossRaidFinish_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidFinish_ACK(remote,rmiContext, nRet, jBuff );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidFinish_ACK);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10004;
						summary.rmiName = RmiName_BossRaidFinish_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads two ints then a short: nRet, nCurCubic, sRevivalCnt.
				 case (RmiID)10005:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRet;Marshaler.Read(msg,out nRet);
					int nCurCubic;Marshaler.Read(msg,out nCurCubic);
					short sRevivalCnt;Marshaler.Read(msg,out sRevivalCnt);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidRevial_ACK);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRet.ToString()+",";
						comments+=nCurCubic.ToString()+",";
						comments+=sRevivalCnt.ToString()+",";
						NotifyCallFromStub((RmiID)10005,RmiName_BossRaidRevial_ACK,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10005;
						summary.rmiName = RmiName_BossRaidRevial_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidRevial_ACK(remote,rmiContext, nRet, nCurCubic, sRevivalCnt );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidRevial_ACK);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10005;
						summary.rmiName = RmiName_BossRaidRevial_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads a short then an int; same leading pair as id 10003 but without the admin
				 // host id.
				 case (RmiID)10006:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					short sDBIdx;Marshaler.Read(msg,out sDBIdx);
					int nAccountUID;Marshaler.Read(msg,out nAccountUID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidRevial_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=sDBIdx.ToString()+",";
						comments+=nAccountUID.ToString()+",";
						NotifyCallFromStub((RmiID)10006,RmiName_BossRaidRevial_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10006;
						summary.rmiName = RmiName_BossRaidRevial_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidRevial_NOT(remote,rmiContext, sDBIdx, nAccountUID );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidRevial_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10006;
						summary.rmiName = RmiName_BossRaidRevial_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Carries no arguments. PostCheckReadMessage still runs, and the notification
				 // text is the empty string.
				 case (RmiID)10007:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossAllLoadingFinish_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)10007,RmiName_BossAllLoadingFinish_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10007;
						summary.rmiName = RmiName_BossAllLoadingFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossAllLoadingFinish_NOT(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossAllLoadingFinish_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10007;
						summary.rmiName = RmiName_BossAllLoadingFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads a single int result.
				 case (RmiID)10008:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRet;Marshaler.Read(msg,out nRet);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossMatchStart_ACK);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRet.ToString()+",";
						NotifyCallFromStub((RmiID)10008,RmiName_BossMatchStart_ACK,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10008;
						summary.rmiName = RmiName_BossMatchStart_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossMatchStart_ACK(remote,rmiContext, nRet );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossMatchStart_ACK);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10008;
						summary.rmiName = RmiName_BossMatchStart_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Carries no arguments, like id 10007. The handler receives only remote and
				 // context.
				 case (RmiID)10009:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossLoadingFinishError_ACK);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)10009,RmiName_BossLoadingFinishError_ACK,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10009;
						summary.rmiName = RmiName_BossLoadingFinishError_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossLoadingFinishError_ACK(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossLoadingFinishError_ACK);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10009;
						summary.rmiName = RmiName_BossLoadingFinishError_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Reads a single int, the new nAdminHostID.
				 case (RmiID)10010:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nAdminHostID;Marshaler.Read(msg,out nAdminHostID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidAdminHostChange_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nAdminHostID.ToString()+",";
						NotifyCallFromStub((RmiID)10010,RmiName_BossRaidAdminHostChange_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)10010;
						summary.rmiName = RmiName_BossRaidAdminHostChange_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidAdminHostChange_NOT(remote,rmiContext, nAdminHostID );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidAdminHostChange_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)10010;
						summary.rmiName = RmiName_BossRaidAdminHostChange_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

			}
			// An id outside 10001 to 10010 falls through to here. The id read is undone before
			// returning false, leaving the message as it arrived.
			msg.ReadOffset = messageReadOffset;
			return false;
		}

		/// <summary>
		/// Returns the id list kept in Common rather than one built from the switch. A message
		/// added to the switch needs its id added there by hand.
		/// </summary>
		public override RmiID[] GetRmiIDList
		{
			get
			{
				return Common.RmiIDList;
			}
		}
	}
}

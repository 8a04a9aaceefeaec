/*
 * Receives client-to-server boss-raid RMI messages over ProudNet and hands each one to a handler
 * that the user can assign. ProcessReceivedMessage reads the RMI ID and picks the matching case
 * for IDs 9001 through 9009. That case decodes the message's parameters in a fixed order and calls
 * the delegate field of the same name with the sender's HostID and an RmiContext. Around each call
 * it can report the arguments through NotifyCallFromStub and time the handler through the
 * Before/After profiling hooks. Handlers start as defaults that return false, so a message whose
 * handler has not been replaced raises a not-implemented warning.
 */
namespace BossC2S
{
	using System; 
	using Nettention.Proud;

	/// <summary>
	/// Each instance carries its own handler fields, set from the shared static defaults when it is
	/// constructed; replacing a field on one instance leaves other instances unchanged.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Each handler delegate takes the sending HostID, the RmiContext built for that message
		/// and the decoded parameters; returning false makes ProcessReceivedMessage log a
		/// not-implemented warning for that RMI.
		/// </summary>
		public delegate bool BossLeave_NOTDelegate(HostID remote , RmiContext rmiContext );
		public delegate bool BossLoadingFinish_NOTDelegate(HostID remote , RmiContext rmiContext );
		/// <summary>
		/// Parameters follow the wire order: case 9001 reads sDBIdx, nAccountUID, sAuthCode,
		/// sBossLv, strNickTitle and then jBuff, so changing this signature means changing that
		/// read order, which must match how the sender writes them.
		/// </summary>
		public delegate bool BossMatchStart_REQDelegate(HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID, short sAuthCode, short sBossLv, string strNickTitle, JEvtSys.JEventBuff jBuff );
		public delegate bool BossRaidDie_NOTDelegate(HostID remote , RmiContext rmiContext );
		public delegate bool BossRaidFPS_NOTDelegate(HostID remote , RmiContext rmiContext , float fFPS );
		/// <summary>
		/// Besides BossMatchStart_REQ, this is the other handler that takes a JEventBuff; its
		/// payload is read as room, raid, success flag, elapsed seconds and then the buff in case
		/// 9004.
		/// </summary>
		public delegate bool BossRaidFinish_REQDelegate(HostID remote , RmiContext rmiContext , int nRoomUID, short sRaidID, bool bSuccess, float fElapsedSecond, JEvtSys.JEventBuff jBuff );
		public delegate bool BossRaidRevial_REQDelegate(HostID remote , RmiContext rmiContext );
		public delegate bool BossRaidStart_REQDelegate(HostID remote , RmiContext rmiContext , int nRoomUID, short sRaidID );
		public delegate bool HeartBeat_NOTDelegate(HostID remote , RmiContext rmiContext );
		/// <summary>
		/// These names are passed to the post-read check, the not-implemented warning,
		/// NotifyCallFromStub and the profiling summaries, so logs show an RMI by name rather than
		/// by number.
		/// </summary>
		const string RmiName_BossMatchStart_REQ = "BossMatchStart_REQ";
		const string RmiName_BossLeave_NOT = "BossLeave_NOT";
		const string RmiName_BossRaidStart_REQ = "BossRaidStart_REQ";
		const string RmiName_BossRaidFinish_REQ = "BossRaidFinish_REQ";
		const string RmiName_BossRaidRevial_REQ = "BossRaidRevial_REQ";
		const string RmiName_BossLoadingFinish_NOT = "BossLoadingFinish_NOT";
		const string RmiName_BossRaidDie_NOT = "BossRaidDie_NOT";
		const string RmiName_BossRaidFPS_NOT = "BossRaidFPS_NOT";
		const string RmiName_HeartBeat_NOT = "HeartBeat_NOT";
		/// <summary>
		/// Aliases the name of the lowest-numbered RMI, 9001.
		/// </summary>
		const string RmiName_First = RmiName_BossMatchStart_REQ;

		/// <summary>
		/// The default profiling hooks do nothing; they are copied into the instance fields below
		/// and run only when enableStubProfiling is true.
		/// </summary>
		static RmiStub.AfterRmiInvocationDelegate s_AfterRmiInvocation = (AfterRmiSummary summary) => {};
		static RmiStub.BeforeRmiInvocationDelegate s_BeforeRmiInvocation = (BeforeRmiSummary summary) => {};

		/// <summary>
		/// Shared default handlers ignore their arguments and return false, which
		/// ProcessReceivedMessage treats as not implemented.
		/// </summary>
		static BossMatchStart_REQDelegate s_BossMatchStart_REQ = (HostID remote , RmiContext rmiContext , short sDBIdx, int nAccountUID, short sAuthCode, short sBossLv, string strNickTitle, JEvtSys.JEventBuff jBuff ) => { return false; };
		static BossLeave_NOTDelegate s_BossLeave_NOT = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossRaidStart_REQDelegate s_BossRaidStart_REQ = (HostID remote , RmiContext rmiContext , int nRoomUID, short sRaidID ) => { return false; };
		static BossRaidFinish_REQDelegate s_BossRaidFinish_REQ = (HostID remote , RmiContext rmiContext , int nRoomUID, short sRaidID, bool bSuccess, float fElapsedSecond, JEvtSys.JEventBuff jBuff ) => { return false; };
		static BossRaidRevial_REQDelegate s_BossRaidRevial_REQ = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossLoadingFinish_NOTDelegate s_BossLoadingFinish_NOT = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossRaidDie_NOTDelegate s_BossRaidDie_NOT = (HostID remote , RmiContext rmiContext ) => { return false; };
		static BossRaidFPS_NOTDelegate s_BossRaidFPS_NOT = (HostID remote , RmiContext rmiContext , float fFPS ) => { return false; };
		/// <summary>
		/// There is one default per RMI, nine in all, matching the nine cases in
		/// ProcessReceivedMessage.
		/// </summary>
		static HeartBeat_NOTDelegate s_HeartBeat_NOT = (HostID remote , RmiContext rmiContext ) => { return false; };

		/// <summary>
		/// These hooks are invoked directly when profiling is on, so they must stay non-null while
		/// enableStubProfiling is true.
		/// </summary>
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = s_AfterRmiInvocation;
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = s_BeforeRmiInvocation;

		/// <summary>
		/// Assign a handler to any of these fields to serve that RMI; each field is called directly
		/// in its case, so a null field throws when that message arrives.
		/// </summary>
		public BossMatchStart_REQDelegate BossMatchStart_REQ = s_BossMatchStart_REQ;
		public BossLeave_NOTDelegate BossLeave_NOT = s_BossLeave_NOT;
		public BossRaidStart_REQDelegate BossRaidStart_REQ = s_BossRaidStart_REQ;
		public BossRaidFinish_REQDelegate BossRaidFinish_REQ = s_BossRaidFinish_REQ;
		public BossRaidRevial_REQDelegate BossRaidRevial_REQ = s_BossRaidRevial_REQ;
		public BossLoadingFinish_NOTDelegate BossLoadingFinish_NOT = s_BossLoadingFinish_NOT;
		public BossRaidDie_NOTDelegate BossRaidDie_NOT = s_BossRaidDie_NOT;
		public BossRaidFPS_NOTDelegate BossRaidFPS_NOT = s_BossRaidFPS_NOT;
		public HeartBeat_NOTDelegate HeartBeat_NOT = s_HeartBeat_NOT;

		/// <summary>
		/// Returns true when the RMI ID matches one of this stub's cases, even if the handler
		/// returned false. Returns false, with the read offset restored, when no ID can be read or
		/// the ID matches no case.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, Object hostTag)
		{
			HostID remote = pa.RemoteHostID;
			// HostID_None only triggers a warning; processing continues with that ID.
			if(remote == HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);

			Message msg = pa.ReadOnlyMessage;
			int messageReadOffset=msg.ReadOffset;// This is used to make sure
			// the original message is intact. Some processReceiveMessage implementations manipulate the readOffset for
			// the integrity purpose. However, if it is not matched, it normally means the code generater is 
			// malfunctional.
			RmiID rmiID = 0;
			// A message too short to hold an RMI ID is refused; rewinding first leaves the offset
			// where the caller had it.
			if(msg.Read(out rmiID) == false)
			{
				msg.ReadOffset = messageReadOffset;
				return false;
			}
			// Each case below builds a context, decodes, checks, notifies, profiles and dispatches
			// in the same order; only the parameter list differs.
			switch(rmiID)
			{
				 case (RmiID)9001:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					// The context is rebuilt for every message from the ReceivedMessage, so the
					// handler sees how this particular message arrived: sender, whether it was
					// relayed, tag, encryption and compression.
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					// hostTag is passed through unchanged from the caller, both here and in the
					// profiling summaries.
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// Fields are read strictly in the order the sender wrote them; reading one out
					// of order would shift every later value.
					short sDBIdx;Marshaler.Read(msg,out sDBIdx);
					int nAccountUID;Marshaler.Read(msg,out nAccountUID);
					short sAuthCode;Marshaler.Read(msg,out sAuthCode);
					short sBossLv;Marshaler.Read(msg,out sBossLv);
					String strNickTitle;Marshaler.Read(msg,out strNickTitle);
					// JEventBuff is read through JP2P.JMarshaler instead of the Marshaler used for
					// the built-in types.
					JEvtSys.JEventBuff jBuff;JP2P.JMarshaler.Read(msg,out jBuff);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossMatchStart_REQ);
 
					// The notify string joins each argument's ToString with a comma after each
					// one. For example, sDBIdx 2, nAccountUID 1500, sAuthCode 7, sBossLv 3 and
					// nick "Hero" give "2,1500,7,3,Hero," followed by jBuff's text and a comma.
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=sDBIdx.ToString()+",";
						comments+=nAccountUID.ToString()+",";
						comments+=sAuthCode.ToString()+",";
						comments+=sBossLv.ToString()+",";
						comments+=strNickTitle.ToString()+",";
						comments+=jBuff.ToString()+",";
						NotifyCallFromStub((RmiID)9001,RmiName_BossMatchStart_REQ,comments);
					}

					// The Before hook runs before the clock starts, so its own cost is not counted
					// in elapsedTime.
					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9001;
						summary.rmiName = RmiName_BossMatchStart_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					// The start time is taken even when profiling is off; only the After summary
					// reads it.
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossMatchStart_REQ(remote,rmiContext,  sDBIdx, nAccountUID, sAuthCode, sBossLv, strNickTitle, jBuff );
					// A false return does not change the outcome; the case still returns true
					// because the ID was recognised.
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossMatchStart_REQ);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9001;
						summary.rmiName = RmiName_BossMatchStart_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						// Elapsed milliseconds cover the handler and any warning; for example, a
						// start of 5000 and an end of 5012 give 12.
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Cases with no parameters, such as 9002, go straight from the context to the
				 // post-read check, and their notify string stays empty.
				 case (RmiID)9002:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossLeave_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)9002,RmiName_BossLeave_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9002;
						summary.rmiName = RmiName_BossLeave_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossLeave_NOT(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossLeave_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9002;
						summary.rmiName = RmiName_BossLeave_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 case (RmiID)9003:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// nRoomUID is read before sRaidID, matching the BossRaidStart_REQ signature.
					int nRoomUID;Marshaler.Read(msg,out nRoomUID);
					short sRaidID;Marshaler.Read(msg,out sRaidID);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidStart_REQ);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRoomUID.ToString()+",";
						comments+=sRaidID.ToString()+",";
						NotifyCallFromStub((RmiID)9003,RmiName_BossRaidStart_REQ,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9003;
						summary.rmiName = RmiName_BossRaidStart_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidStart_REQ(remote,rmiContext,  nRoomUID, sRaidID );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidStart_REQ);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9003;
						summary.rmiName = RmiName_BossRaidStart_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Notify text for this case: room 12, raid 3, success true and 45.5 seconds give
				 // "12,3,True,45.5," followed by jBuff's text and a comma; the float's decimal
				 // mark follows the current culture.
				 case (RmiID)9004:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nRoomUID;Marshaler.Read(msg,out nRoomUID);
					short sRaidID;Marshaler.Read(msg,out sRaidID);
					bool bSuccess;Marshaler.Read(msg,out bSuccess);
					float fElapsedSecond;Marshaler.Read(msg,out fElapsedSecond);
					JEvtSys.JEventBuff jBuff;JP2P.JMarshaler.Read(msg,out jBuff);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidFinish_REQ);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=nRoomUID.ToString()+",";
						comments+=sRaidID.ToString()+",";
						comments+=bSuccess.ToString()+",";
						comments+=fElapsedSecond.ToString()+",";
						comments+=jBuff.ToString()+",";
						NotifyCallFromStub((RmiID)9004,RmiName_BossRaidFinish_REQ,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9004;
						summary.rmiName = RmiName_BossRaidFinish_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidFinish_REQ(remote,rmiContext,  nRoomUID, sRaidID, bSuccess, fElapsedSecond, jBuff );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidFinish_REQ);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9004;
						summary.rmiName = RmiName_BossRaidFinish_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // Cases 9005 through 9007 and 9009 carry no parameters, so the handler learns
				 // only who sent the message, through remote and rmiContext.
				 case (RmiID)9005:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidRevial_REQ);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)9005,RmiName_BossRaidRevial_REQ,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9005;
						summary.rmiName = RmiName_BossRaidRevial_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidRevial_REQ(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidRevial_REQ);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9005;
						summary.rmiName = RmiName_BossRaidRevial_REQ;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 case (RmiID)9006:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossLoadingFinish_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)9006,RmiName_BossLoadingFinish_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9006;
						summary.rmiName = RmiName_BossLoadingFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossLoadingFinish_NOT(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossLoadingFinish_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9006;
						summary.rmiName = RmiName_BossLoadingFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 case (RmiID)9007:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidDie_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)9007,RmiName_BossRaidDie_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9007;
						summary.rmiName = RmiName_BossRaidDie_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidDie_NOT(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidDie_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9007;
						summary.rmiName = RmiName_BossRaidDie_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 case (RmiID)9008:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// fFPS is the only parameter of 9008 and appears alone in the notify string;
					// for example, 59.5 gives "59.5,".
					float fFPS;Marshaler.Read(msg,out fFPS);

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_BossRaidFPS_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						comments+=fFPS.ToString()+",";
						NotifyCallFromStub((RmiID)9008,RmiName_BossRaidFPS_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9008;
						summary.rmiName = RmiName_BossRaidFPS_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = BossRaidFPS_NOT(remote,rmiContext,  fFPS );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_BossRaidFPS_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9008;
						summary.rmiName = RmiName_BossRaidFPS_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				return true;

				 // This is the last case; any other ID falls through to the restore below.
				 case (RmiID)9009:
				{
					// rmi context
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;

					// This must be positioned after reading of all in parameters is finisehd.
			 		core.PostCheckReadMessage(msg,RmiName_HeartBeat_NOT);
 
					if(base.enableNotifyCallFromStub==true)
					{
						string comments=string.Empty;
						NotifyCallFromStub((RmiID)9009,RmiName_HeartBeat_NOT,comments);
					}

					if(enableStubProfiling == true)
					{
						BeforeRmiSummary summary = new BeforeRmiSummary();
						summary.rmiID = (RmiID)9009;
						summary.rmiName = RmiName_HeartBeat_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						BeforeRmiInvocation(summary);
					}
					Int64 rmiBeginTime=PreciseCurrentTime.GetTimeMs();

					// Actual method call
					bool ret = HeartBeat_NOT(remote,rmiContext );
					if(!ret)	core.ShowNotImplementedRmiWarning(RmiName_HeartBeat_NOT);

					if(enableStubProfiling == true)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)9009;
						summary.rmiName = RmiName_HeartBeat_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - rmiBeginTime;
						AfterRmiInvocation(summary);
					}
				}
				// Each matched case returns here without rewinding, leaving the read offset past
				// the payload it consumed.
				return true;

			}
			// For an unmatched ID the RMI ID has already been consumed, so rewinding puts it back
			// for whatever processes the message next.
			msg.ReadOffset = messageReadOffset;
			return false;
		}

		/// <summary>
		/// Reports this stub's RMI IDs from Common.RmiIDList; that list should be kept in step with
		/// the case labels 9001 to 9009 in ProcessReceivedMessage.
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

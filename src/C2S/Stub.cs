/*
 * Decodes incoming remote calls from a ProudNet message and hands each one to an assignable
 * handler delegate. ProcessReceivedMessage reads an RmiID first, and for the ten IDs from 3001 to
 * 3010 it builds an RmiContext from the received packet. It then unmarshals that call's arguments
 * in a fixed order, runs PostCheckReadMessage, optionally emits debug text and profiling
 * summaries, and invokes the matching public delegate field. Every delegate defaults to returning
 * false, which triggers a not-implemented warning, so the application replaces the fields it
 * handles before messages arrive. An unreadable or unknown ID restores the message's read offset
 * and returns false.
 */
using System.Collections.Generic;
using Nettention.Proud;

namespace C2S
{
	/// <summary>
	/// Besides overriding GetRmiIDList and ProcessReceivedMessage, this class declares only name
	/// constants and delegate fields; everything built while handling one message lives in locals.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Call names passed to PostCheckReadMessage, NotifyCallFromStub and, in most cases,
		/// ShowNotImplementedRmiWarning, so diagnostics identify the call by name rather than by
		/// its numeric ID.
		/// </summary>
		private const string RmiName_PVPMatchStart = "PVPMatchStart";
		private const string RmiName_PVP_TestJoin = "PVP_TestJoin";
		private const string RmiName_PVPLeave_NOT = "PVPLeave_NOT";
		private const string RmiName_PVPFinish_REQ = "PVPFinish_REQ";
		private const string RmiName_PVPBotFinish_REQ = "PVPBotFinish_REQ";

		private const string RmiName_PVPLoadingFinish_NOT = "PVPLoadingFinish_NOT";
		private const string RmiName_HeartBeat_NOT = "HeartBeat_NOT";
		private const string RmiName_PVPUnitSelect_NOT = "PVPUnitSelect_NOT";
		private const string RmiName_PVPFriendMatchStart_NOT = "PVPFriendMatchStart_NOT";

		private const string RmiName_P2P_PVP_Host_Change_NOT = "P2P_PVP_Host_Change_NOT";

		/// <summary>
		/// Each handler signature begins with the sender's HostID and the RmiContext, followed by
		/// the unmarshaled arguments in wire order. Assign a field with = to install a handler, and
		/// have it return true once it has handled the call. Setting a field to null makes the
		/// dispatcher throw a NullReferenceException when that ID arrives.
		/// </summary>
		public delegate bool PVPMatchStartDelegate(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff);
		public PVPMatchStartDelegate PVPMatchStart = (HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff) =>{ 
						return false; }; 
		public delegate bool PVP_TestJoinDelegate(HostID remote, RmiContext rmiContext);
		public PVP_TestJoinDelegate PVP_TestJoin = (HostID remote, RmiContext rmiContext) =>{ 
						return false; }; 
		public delegate bool PVPLeave_NOTDelegate(HostID remote, RmiContext rmiContext);
		public PVPLeave_NOTDelegate PVPLeave_NOT = (HostID remote, RmiContext rmiContext) =>{ 
						return false; }; 
		/// <summary>
		/// The arguments arrive in the order bStrangeWin, replayPoint, replay, matching the read
		/// order in case 3004.
		/// </summary>
		public delegate bool PVPFinish_REQDelegate(HostID remote, RmiContext rmiContext, bool bStrangeWin, int replayPoint, List<byte> replay);
		public PVPFinish_REQDelegate PVPFinish_REQ = (HostID remote, RmiContext rmiContext, bool bStrangeWin, int replayPoint, List<byte> replay) =>{ 
						return false; }; 
		/// <summary>
		/// This has the same leading arguments as PVPFinish_REQ, plus a trailing JEventBuff, which
		/// case 3005 reads last.
		/// </summary>
		public delegate bool PVPBotFinish_REQDelegate(HostID remote, RmiContext rmiContext, bool bWin, int replayPoint, List<byte> replay, JEvtSys.JEventBuff jBuff);
		public PVPBotFinish_REQDelegate PVPBotFinish_REQ = (HostID remote, RmiContext rmiContext, bool bWin, int replayPoint, List<byte> replay, JEvtSys.JEventBuff jBuff) =>{ 
						return false; }; 

		public delegate bool PVPLoadingFinish_NOTDelegate(HostID remote, RmiContext rmiContext);
		public PVPLoadingFinish_NOTDelegate PVPLoadingFinish_NOT = (HostID remote, RmiContext rmiContext) =>{ 
						return false; }; 
		public delegate bool HeartBeat_NOTDelegate(HostID remote, RmiContext rmiContext);
		public HeartBeat_NOTDelegate HeartBeat_NOT = (HostID remote, RmiContext rmiContext) =>{ 
						return false; }; 
		public delegate bool PVPUnitSelect_NOTDelegate(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff);
		public PVPUnitSelect_NOTDelegate PVPUnitSelect_NOT = (HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff) =>{ 
						return false; }; 
		public delegate bool PVPFriendMatchStart_NOTDelegate(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff);
		public PVPFriendMatchStart_NOTDelegate PVPFriendMatchStart_NOT = (HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff) =>{ 
						return false; }; 

		/// <summary>
		/// This call carries no payload, so the handler receives only the sender and the context.
		/// </summary>
		public delegate bool P2P_PVP_Host_Change_NOTDelegate(HostID remote, RmiContext rmiContext);
		public P2P_PVP_Host_Change_NOTDelegate P2P_PVP_Host_Change_NOT = (HostID remote, RmiContext rmiContext) =>{ 
						return false; }; 


		/// <summary>
		/// Profiling hook that runs after a handler returns, but only when enableStubProfiling is
		/// set. Its summary adds elapsedTime to the fields that BeforeRmiInvocation receives.
		/// </summary>
		public AfterRmiInvocationDelegate AfterRmiInvocation = (AfterRmiSummary summary)=>{return;};
		
		/// <summary>
		/// Profiling hook that runs just before a handler, also gated by enableStubProfiling. It
		/// receives the RmiID, call name, sender HostID and hostTag.
		/// </summary>
		public BeforeRmiInvocationDelegate BeforeRmiInvocation = (BeforeRmiSummary summary)=>{return;};


		/// <summary>
		/// Reports the ID list by returning the Common.RmiIDList array reference directly.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
		
		const string RmiName_First = "PVPMatchStart";

		/// <summary>
		/// Returns true when the ID is one of the ten handled here, whatever the handler itself
		/// returns. It returns false, with the read offset restored, when the ID cannot be read or
		/// is not recognized.
		/// </summary>
		public override bool
		ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
		{	
			HostID remote = pa.RemoteHostID;
			// A sender of HostID_None only produces a warning. Decoding and dispatch continue as
			// normal.
			if(remote==HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);
			
			Message msg = pa.ReadOnlyMessage;
			int oldReadOffset = msg.ReadOffset; // when this method returns FALSE, we should ensure msg's read offset is intactly the way we recieved msg.
			
			Nettention.Proud.RmiID rmiID;
			// If not even the ID can be read, the offset is rewound before returning false.
			if(!msg.Read(out rmiID))
			{
				msg.ReadOffset = oldReadOffset;
				return false;
			}
			
			switch(rmiID)
			{
				// Every case follows the same steps: build the context, read the arguments,
				// post-check, send the optional debug notice, run the before-hook, time the
				// handler, then run the after-hook. The context copies the sender, relay flag,
				// host tag, and encryption and compression modes from the packet, so the handler
				// can see how the call arrived.
				case (RmiID)3001:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


					JEvtSys.JEventBuff jBuff;
					// The single JEventBuff is read with JP2P.JMarshaler rather than Marshaler.
					// This read advances the message past the argument.
					JP2P.JMarshaler.Read( msg, out jBuff) ;

				// This runs once all arguments have been consumed and before any notice, hook or
				// handler.
				core.PostCheckReadMessage(msg, RmiName_PVPMatchStart);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					// Debug text is each argument's ToString followed by a comma, in read order.
					// For example, one argument rendering as "A" gives "A,". Calls with no
					// arguments pass an empty string.
					debugMessage += jBuff.ToString() + ",";
					NotifyCallFromStub((Nettention.Proud.RmiID)3001, RmiName_PVPMatchStart,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3001;
					ars1.rmiName="PVPMatchStart";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				// The timestamp is taken after the before-hook, so elapsedTime covers only the
				// handler. For example, a start of 1000 ms and an end of 1004 ms gives 4.
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				// A false return only logs a warning. The message still counts as handled and the
				// method returns true.
				if(!PVPMatchStart(remote,rmiContext, jBuff))
					core.ShowNotImplementedRmiWarning("PVPMatchStart");
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3001;
					ars2.rmiName="PVPMatchStart";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3002:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


				// PVP_TestJoin has no arguments, so the post-check follows the context setup
				// directly.
				core.PostCheckReadMessage(msg, RmiName_PVP_TestJoin);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					NotifyCallFromStub((Nettention.Proud.RmiID)3002, RmiName_PVP_TestJoin,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3002;
					ars1.rmiName="PVP_TestJoin";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!PVP_TestJoin(remote,rmiContext))
					core.ShowNotImplementedRmiWarning(RmiName_PVP_TestJoin);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3002;
					ars2.rmiName="PVP_TestJoin";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3003:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


				// PVPLeave_NOT carries no payload. The post-check runs right after the context is
				// built.
				core.PostCheckReadMessage(msg, RmiName_PVPLeave_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					NotifyCallFromStub((Nettention.Proud.RmiID)3003, RmiName_PVPLeave_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3003;
					ars1.rmiName="PVPLeave_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!PVPLeave_NOT(remote,rmiContext))
					core.ShowNotImplementedRmiWarning(RmiName_PVPLeave_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3003;
					ars2.rmiName="PVPLeave_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3004:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


					// The three reads must stay in the sender's order: a bool, then an int through
					// Marshaler, then the byte list through JP2P.JMarshaler. Reordering them would
					// misinterpret the bytes that follow.
					bool bStrangeWin;
					Marshaler.Read( msg, out bStrangeWin) ;
					int replayPoint;
					Marshaler.Read( msg, out replayPoint) ;
					List<byte> replay;
					JP2P.JMarshaler.Read( msg, out replay) ;

				core.PostCheckReadMessage(msg, RmiName_PVPFinish_REQ);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					debugMessage += bStrangeWin.ToString() + ",";
					debugMessage += replayPoint.ToString() + ",";
					debugMessage += replay.ToString() + ",";
					NotifyCallFromStub((Nettention.Proud.RmiID)3004, RmiName_PVPFinish_REQ,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3004;
					ars1.rmiName="PVPFinish_REQ";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				// The handler receives the three decoded values in the same order they were read.
				if(!PVPFinish_REQ(remote,rmiContext, bStrangeWin, replayPoint, replay))
					core.ShowNotImplementedRmiWarning(RmiName_PVPFinish_REQ);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3004;
					ars2.rmiName="PVPFinish_REQ";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3005:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


					bool bWin;
					// This case repeats the 3004 read sequence, with bWin in place of bStrangeWin,
					// and then reads the JEventBuff last.
					Marshaler.Read( msg, out bWin) ;
					int replayPoint;
					Marshaler.Read( msg, out replayPoint) ;
					List<byte> replay;
					JP2P.JMarshaler.Read( msg, out replay) ;
					JEvtSys.JEventBuff jBuff;
					JP2P.JMarshaler.Read( msg, out jBuff) ;

				core.PostCheckReadMessage(msg, RmiName_PVPBotFinish_REQ);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					debugMessage += bWin.ToString() + ",";
					debugMessage += replayPoint.ToString() + ",";
					debugMessage += replay.ToString() + ",";
					debugMessage += jBuff.ToString() + ",";
					NotifyCallFromStub((Nettention.Proud.RmiID)3005, RmiName_PVPBotFinish_REQ,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3005;
					ars1.rmiName="PVPBotFinish_REQ";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				// The handler receives all four decoded values after the sender and the context.
				if(!PVPBotFinish_REQ(remote,rmiContext, bWin, replayPoint, replay, jBuff))
					core.ShowNotImplementedRmiWarning(RmiName_PVPBotFinish_REQ);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3005;
					ars2.rmiName="PVPBotFinish_REQ";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3006:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


				// PVPLoadingFinish_NOT has no arguments to read.
				core.PostCheckReadMessage(msg, RmiName_PVPLoadingFinish_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					NotifyCallFromStub((Nettention.Proud.RmiID)3006, RmiName_PVPLoadingFinish_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3006;
					ars1.rmiName="PVPLoadingFinish_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!PVPLoadingFinish_NOT(remote,rmiContext))
					core.ShowNotImplementedRmiWarning(RmiName_PVPLoadingFinish_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3006;
					ars2.rmiName="PVPLoadingFinish_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3007:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


				// HeartBeat_NOT carries no payload. It goes through the same post-check, hooks and
				// timing as every other call.
				core.PostCheckReadMessage(msg, RmiName_HeartBeat_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					NotifyCallFromStub((Nettention.Proud.RmiID)3007, RmiName_HeartBeat_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3007;
					ars1.rmiName="HeartBeat_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!HeartBeat_NOT(remote,rmiContext))
					core.ShowNotImplementedRmiWarning(RmiName_HeartBeat_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3007;
					ars2.rmiName="HeartBeat_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3008:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


					JEvtSys.JEventBuff jBuff;
					// PVPUnitSelect_NOT decodes exactly as PVPMatchStart does: one JEventBuff
					// through JP2P.JMarshaler.
					JP2P.JMarshaler.Read( msg, out jBuff) ;

				core.PostCheckReadMessage(msg, RmiName_PVPUnitSelect_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					debugMessage += jBuff.ToString() + ",";
					NotifyCallFromStub((Nettention.Proud.RmiID)3008, RmiName_PVPUnitSelect_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3008;
					ars1.rmiName="PVPUnitSelect_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!PVPUnitSelect_NOT(remote,rmiContext, jBuff))
					core.ShowNotImplementedRmiWarning(RmiName_PVPUnitSelect_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3008;
					ars2.rmiName="PVPUnitSelect_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3009:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


					JEvtSys.JEventBuff jBuff;
					// PVPFriendMatchStart_NOT is also a single-JEventBuff call and is read the
					// same way as case 3008.
					JP2P.JMarshaler.Read( msg, out jBuff) ;

				core.PostCheckReadMessage(msg, RmiName_PVPFriendMatchStart_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					debugMessage += jBuff.ToString() + ",";
					NotifyCallFromStub((Nettention.Proud.RmiID)3009, RmiName_PVPFriendMatchStart_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3009;
					ars1.rmiName="PVPFriendMatchStart_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				if(!PVPFriendMatchStart_NOT(remote,rmiContext, jBuff))
					core.ShowNotImplementedRmiWarning(RmiName_PVPFriendMatchStart_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3009;
					ars2.rmiName="PVPFriendMatchStart_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				case (RmiID)3010:
				{
				var rmiContext = new Nettention.Proud.RmiContext();
				rmiContext.sentFrom = pa.RemoteHostID;
				rmiContext.relayed = pa.IsRelayed;
				rmiContext.hostTag = hostTag;
				rmiContext.encryptMode = pa.EncryptMode;
				rmiContext.compressMode = pa.CompressMode;


				// P2P_PVP_Host_Change_NOT has no arguments. Only the sender and the context reach
				// its handler.
				core.PostCheckReadMessage(msg, RmiName_P2P_PVP_Host_Change_NOT);

				if(enableNotifyCallFromStub)
				{
					string debugMessage = string.Empty;
					NotifyCallFromStub((Nettention.Proud.RmiID)3010, RmiName_P2P_PVP_Host_Change_NOT,debugMessage);
				}
				
				if(enableStubProfiling)
				{
					BeforeRmiSummary ars1=new BeforeRmiSummary();
					ars1.rmiID=(Nettention.Proud.RmiID)3010;
					ars1.rmiName="P2P_PVP_Host_Change_NOT";
					ars1.hostID=remote;
					ars1.hostTag=hostTag;
					BeforeRmiInvocation(ars1);
				}
				
				long timeBeforeCall = PreciseCurrentTime.GetTimeMs();
				// As in the other cases, a false return from the handler produces only the
				// not-implemented warning.
				if(!P2P_PVP_Host_Change_NOT(remote,rmiContext))
					core.ShowNotImplementedRmiWarning(RmiName_P2P_PVP_Host_Change_NOT);
				
				if(enableStubProfiling)
				{
					AfterRmiSummary ars2=new AfterRmiSummary();
					ars2.rmiID=(Nettention.Proud.RmiID)3010;
					ars2.rmiName="P2P_PVP_Host_Change_NOT";
					ars2.hostID=remote;
					ars2.hostTag=hostTag;
					ars2.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeBeforeCall;
					AfterRmiInvocation(ars2);
				}

				break;
				}
				// For an ID outside 3001–3010, nothing past the ID has been read. Rewinding to the
				// saved offset hands the message back exactly as it was received.
				default:
					msg.ReadOffset = oldReadOffset; // when this method returns FALSE, we should ensure msg's read offset is intactly the way we recieved msg.
					return false;
			}
			
			// Reached only after one of the ten cases has run to completion.
			return true;
		}
	}
}

/*
 * Receives server-to-client remote calls from the Nettention.Proud networking library, decodes
 * their arguments and hands each call to a replaceable delegate. It also adds marshaling helpers
 * for a few game-specific types. ProcessReceivedMessage reads an RmiID first. For IDs 4001 to 4008
 * it builds an RmiContext, reads the arguments in a fixed order, optionally logs and profiles, and
 * then calls the matching delegate field. An unknown ID rewinds the read offset and returns false.
 * JMarshaler writes every collection as a scalar count followed by its elements, and each Read
 * overload must consume the same fields in the same order that its Write produced.
 */
using System;
using Nettention.Proud;
using JEvtSys;
using System.Collections.Generic;

namespace S2C
{
	/// <summary>
	/// Dispatches received messages to public delegate fields. Every field starts as a lambda that
	/// returns false, so any handler left unassigned triggers the not-implemented warning when its
	/// message arrives. Game code should assign the fields before traffic starts.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Each delegate's parameters after remote and rmiContext follow the exact order in which
		/// its case in ProcessReceivedMessage reads them from the wire. Adding or reordering a
		/// parameter means changing both the delegate and that case.
		/// </summary>
		public delegate bool PVPAdminChange_NOTDelegate(HostID remote, RmiContext rmiContext, int nAdminHostID);
		public delegate bool PVPAllLoadingFinish_NOTDelegate(HostID remote, RmiContext rmiContext);
		public delegate bool PVPAllUnitSelectFinish_NOTDelegate(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff);
		public delegate bool PVPFinish_ACKDelegate(HostID remote, RmiContext rmiContext, bool bSuccess, bool bWin, byte byLeague, int nScore, int nGetScore, int nBonusScore, int nCurLenusPoint);
		public delegate bool PVPFriendFinish_ACKDelegate(HostID remote, RmiContext rmiContext, bool bSuccess, bool bWin, int nWin, int nLose);
		public delegate bool PVPHBPause_NOTDelegate(HostID remote, RmiContext rmiContext, int nAccountUID, short sDBIdx, short sDisconnectCnt);
		public delegate bool PVPHBResume_NOTDelegate(HostID remote, RmiContext rmiContext, int nAccountUID, short sDBIdx);
		public delegate bool PVPMatchResult_NOTDelegate(HostID remote, RmiContext rmiContext, bool bSuccess, int nRoomUID, JEvtSys.JEventBuff jTargetInfo, int nAdminHostID, bool bBotMatch, int nRemainTimeSec, bool bAdwaysOn);

		/// <summary>
		/// These names label the not-implemented warning, the NotifyCallFromStub text and the
		/// profiling summaries for the matching numeric ID.
		/// </summary>
		const string RmiName_PVPMatchResult_NOT = "PVPMatchResult_NOT";
		const string RmiName_PVPFinish_ACK = "PVPFinish_ACK";
		const string RmiName_PVPAllLoadingFinish_NOT = "PVPAllLoadingFinish_NOT";
		const string RmiName_PVPAdminChange_NOT = "PVPAdminChange_NOT";
		const string RmiName_PVPAllUnitSelectFinish_NOT = "PVPAllUnitSelectFinish_NOT";
		const string RmiName_PVPFriendFinish_ACK = "PVPFriendFinish_ACK";
		const string RmiName_PVPHBPause_NOT = "PVPHBPause_NOT";
		const string RmiName_PVPHBResume_NOT = "PVPHBResume_NOT";
		const string RmiName_First = RmiName_PVPMatchResult_NOT;
		/// <summary>
		/// The before and after hooks run only when enableStubProfiling is set. Their no-op
		/// defaults mean they can be invoked without a null check.
		/// </summary>
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = new RmiStub.AfterRmiInvocationDelegate((summary) => { });
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = new RmiStub.BeforeRmiInvocationDelegate((summary) => { });
		/// <summary>
		/// A handler assigned here should return true once it has handled the call, because a false
		/// result only produces a warning.
		/// </summary>
		public PVPMatchResult_NOTDelegate PVPMatchResult_NOT = new PVPMatchResult_NOTDelegate((remote, rmiContext, bSuccess, nRoomUID, jTargetInfo, nAdminHostID, bBotMatch, nRemainTimeSec, bAdwaysOn) => { return false; });
		public PVPFinish_ACKDelegate PVPFinish_ACK = new PVPFinish_ACKDelegate((remote, rmiContext, bSuccess, bWin, byLeague, nScore, nGetScore, nBonusScore, nCurLenusPoint) => { return false; });
		public PVPAllLoadingFinish_NOTDelegate PVPAllLoadingFinish_NOT = new PVPAllLoadingFinish_NOTDelegate((remote, rmiContext) => { return false; });
		public PVPAdminChange_NOTDelegate PVPAdminChange_NOT = new PVPAdminChange_NOTDelegate((remote, rmiContext, nAdminHostID) => { return false; });
		public PVPAllUnitSelectFinish_NOTDelegate PVPAllUnitSelectFinish_NOT = new PVPAllUnitSelectFinish_NOTDelegate((remote, rmiContext, jBuff) => { return false; });
		public PVPFriendFinish_ACKDelegate PVPFriendFinish_ACK = new PVPFriendFinish_ACKDelegate((remote, rmiContext, bSuccess, bWin, nWin, nLose) => { return false; });
		public PVPHBPause_NOTDelegate PVPHBPause_NOT = new PVPHBPause_NOTDelegate((remote, rmiContext, nAccountUID, sDBIdx, sDisconnectCnt) => { return false; });
		public PVPHBResume_NOTDelegate PVPHBResume_NOT = new PVPHBResume_NOTDelegate((remote, rmiContext, nAccountUID, sDBIdx) => { return false; });
		/// <summary>
		/// Returns true for every recognised ID, whatever the handler returns. Returns false when
		/// the ID cannot be read or is not one of 4001 to 4008.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
		{
			HostID remote = pa.RemoteHostID;
			// A HostID_None sender only raises a warning; decoding and dispatch still go ahead.
			if (remote == HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);
			Message msg = pa.ReadOnlyMessage;
			// The starting read offset is saved so that both failure paths can hand the message
			// back unconsumed.
			int offset = msg.ReadOffset;
			RmiID rmiID; 
			// If not even the ID can be read, the offset is restored and the message is reported
			// as not handled.
			if (!msg.Read(out rmiID)) {
				msg.ReadOffset = offset;
				return false;
			}

			switch (rmiID)
			{
				// The wire order for this call is bool, int, JEventBuff, int, bool, int, bool. The
				// sender must write the fields in exactly this order.
				case (RmiID)4001: // PVPMatchResult_NOT
				{
					// The context copies the sender, relay flag, host tag, encryption mode and
					// compression mode, so the handler can see how the message arrived.
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// The results of the individual Marshaler.Read calls are not checked here; the
					// check comes from PostCheckReadMessage once all fields have been read.
					bool bSuccess; Marshaler.Read(msg, out bSuccess);
					int nRoomUID; Marshaler.Read(msg, out nRoomUID);
					// The event buffer is read with JMarshaler.Read below, which decompresses it
					// when the sender flagged it as compressed.
					JEvtSys.JEventBuff jTargetInfo; JP2P.JMarshaler.Read(msg, out jTargetInfo);
					int nAdminHostID; Marshaler.Read(msg, out nAdminHostID);
					bool bBotMatch; Marshaler.Read(msg, out bBotMatch);
					int nRemainTimeSec; Marshaler.Read(msg, out nRemainTimeSec);
					bool bAdwaysOn; Marshaler.Read(msg, out bAdwaysOn);
					// Runs after every argument has been read and before the handler is called, so
					// it sees the final read offset for this call.
					core.PostCheckReadMessage(msg, RmiName_PVPMatchResult_NOT);
					if(enableNotifyCallFromStub){
						// The notify text is each argument's ToString followed by a comma. For
						// example, success true, room 12, buffer text B, admin 3, no bot, 30
						// seconds and flag false give "True,12,B,3,False,30,False,".
						string strText = string.Empty;
						strText += bSuccess.ToString() + ",";
						strText += nRoomUID.ToString() + ",";
						strText += jTargetInfo.ToString() + ",";
						strText += nAdminHostID.ToString() + ",";
						strText += bBotMatch.ToString() + ",";
						strText += nRemainTimeSec.ToString() + ",";
						strText += bAdwaysOn.ToString() + ",";
						NotifyCallFromStub((RmiID)4001, RmiName_PVPMatchResult_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4001;
						bsummary.rmiName = RmiName_PVPMatchResult_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					// The start time is taken even when profiling is off, but it is used only in
					// the after summary.
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPMatchResult_NOT(remote, rmiContext, bSuccess, nRoomUID, jTargetInfo, nAdminHostID, bBotMatch, nRemainTimeSec, bAdwaysOn);
					// A false return only logs a warning. The case still returns true, so the
					// message counts as consumed.
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPMatchResult_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4001;
						summary.rmiName = RmiName_PVPMatchResult_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						// The elapsed time is in milliseconds and covers only the handler call.
						// For example, a start of 1000 and an end of 1005 record 5.
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The wire order for this call is bool, bool, byte, int, int, int, int, matching
				// the parameters of PVPFinish_ACKDelegate.
				case (RmiID)4002: // PVPFinish_ACK
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// As in 4001, the individual reads are not checked, and the final check is
					// left to PostCheckReadMessage.
					bool bSuccess; Marshaler.Read(msg, out bSuccess);
					bool bWin; Marshaler.Read(msg, out bWin);
					byte byLeague; Marshaler.Read(msg, out byLeague);
					int nScore; Marshaler.Read(msg, out nScore);
					int nGetScore; Marshaler.Read(msg, out nGetScore);
					int nBonusScore; Marshaler.Read(msg, out nBonusScore);
					int nCurLenusPoint; Marshaler.Read(msg, out nCurLenusPoint);
					core.PostCheckReadMessage(msg, RmiName_PVPFinish_ACK);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						strText += bSuccess.ToString() + ",";
						strText += bWin.ToString() + ",";
						strText += byLeague.ToString() + ",";
						strText += nScore.ToString() + ",";
						strText += nGetScore.ToString() + ",";
						strText += nBonusScore.ToString() + ",";
						// The league byte is printed as its number, so a value of 2 adds "2," to
						// the notify text.
						strText += nCurLenusPoint.ToString() + ",";
						NotifyCallFromStub((RmiID)4002, RmiName_PVPFinish_ACK, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4002;
						bsummary.rmiName = RmiName_PVPFinish_ACK;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPFinish_ACK(remote, rmiContext, bSuccess, bWin, byLeague, nScore, nGetScore, nBonusScore, nCurLenusPoint);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPFinish_ACK );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4002;
						summary.rmiName = RmiName_PVPFinish_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// This call has no arguments. PostCheckReadMessage runs straight after the context
				// is built, and the notify text stays an empty string.
				case (RmiID)4003: // PVPAllLoadingFinish_NOT
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					core.PostCheckReadMessage(msg, RmiName_PVPAllLoadingFinish_NOT);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						NotifyCallFromStub((RmiID)4003, RmiName_PVPAllLoadingFinish_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4003;
						bsummary.rmiName = RmiName_PVPAllLoadingFinish_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					// The handler receives only the sender and the context.
					bool ret = PVPAllLoadingFinish_NOT(remote, rmiContext);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPAllLoadingFinish_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4003;
						summary.rmiName = RmiName_PVPAllLoadingFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The only payload of this call is a single int, nAdminHostID.
				case (RmiID)4004: // PVPAdminChange_NOT
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nAdminHostID; Marshaler.Read(msg, out nAdminHostID);
					core.PostCheckReadMessage(msg, RmiName_PVPAdminChange_NOT);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						// For an nAdminHostID of 7, the notify text is "7,".
						strText += nAdminHostID.ToString() + ",";
						NotifyCallFromStub((RmiID)4004, RmiName_PVPAdminChange_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4004;
						bsummary.rmiName = RmiName_PVPAdminChange_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPAdminChange_NOT(remote, rmiContext, nAdminHostID);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPAdminChange_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4004;
						summary.rmiName = RmiName_PVPAdminChange_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The only payload of this call is one JEventBuff, read through JMarshaler.
				case (RmiID)4005: // PVPAllUnitSelectFinish_NOT
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEvtSys.JEventBuff jBuff; JP2P.JMarshaler.Read(msg, out jBuff);
					core.PostCheckReadMessage(msg, RmiName_PVPAllUnitSelectFinish_NOT);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						// The buffer's ToString supplies the notify text, followed by a comma.
						strText += jBuff.ToString() + ",";
						NotifyCallFromStub((RmiID)4005, RmiName_PVPAllUnitSelectFinish_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4005;
						bsummary.rmiName = RmiName_PVPAllUnitSelectFinish_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPAllUnitSelectFinish_NOT(remote, rmiContext, jBuff);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPAllUnitSelectFinish_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4005;
						summary.rmiName = RmiName_PVPAllUnitSelectFinish_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The wire order for this call is bool, bool, int, int.
				case (RmiID)4006: // PVPFriendFinish_ACK
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// These reads come before the check, in the same unchecked style as the other
					// cases.
					bool bSuccess; Marshaler.Read(msg, out bSuccess);
					bool bWin; Marshaler.Read(msg, out bWin);
					int nWin; Marshaler.Read(msg, out nWin);
					int nLose; Marshaler.Read(msg, out nLose);
					core.PostCheckReadMessage(msg, RmiName_PVPFriendFinish_ACK);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						strText += bSuccess.ToString() + ",";
						strText += bWin.ToString() + ",";
						strText += nWin.ToString() + ",";
						strText += nLose.ToString() + ",";
						NotifyCallFromStub((RmiID)4006, RmiName_PVPFriendFinish_ACK, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4006;
						bsummary.rmiName = RmiName_PVPFriendFinish_ACK;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPFriendFinish_ACK(remote, rmiContext, bSuccess, bWin, nWin, nLose);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPFriendFinish_ACK );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4006;
						summary.rmiName = RmiName_PVPFriendFinish_ACK;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The wire order for this call is int, short, short.
				case (RmiID)4007: // PVPHBPause_NOT
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// nAccountUID is read as an int, while sDBIdx and sDisconnectCnt are read as
					// shorts; the sender must use the same widths.
					int nAccountUID; Marshaler.Read(msg, out nAccountUID);
					short sDBIdx; Marshaler.Read(msg, out sDBIdx);
					short sDisconnectCnt; Marshaler.Read(msg, out sDisconnectCnt);
					core.PostCheckReadMessage(msg, RmiName_PVPHBPause_NOT);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						strText += nAccountUID.ToString() + ",";
						strText += sDBIdx.ToString() + ",";
						strText += sDisconnectCnt.ToString() + ",";
						NotifyCallFromStub((RmiID)4007, RmiName_PVPHBPause_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4007;
						bsummary.rmiName = RmiName_PVPHBPause_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPHBPause_NOT(remote, rmiContext, nAccountUID, sDBIdx, sDisconnectCnt);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPHBPause_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4007;
						summary.rmiName = RmiName_PVPHBPause_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
				// The wire order for this call is int, short, the same as 4007 without the final
				// short. The two IDs must not be mixed up on the sending side.
				case (RmiID)4008: // PVPHBResume_NOT
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					// The field widths match 4007: an int followed by a short.
					int nAccountUID; Marshaler.Read(msg, out nAccountUID);
					short sDBIdx; Marshaler.Read(msg, out sDBIdx);
					core.PostCheckReadMessage(msg, RmiName_PVPHBResume_NOT);
					if(enableNotifyCallFromStub){
						string strText = string.Empty;
						strText += nAccountUID.ToString() + ",";
						strText += sDBIdx.ToString() + ",";
						NotifyCallFromStub((RmiID)4008, RmiName_PVPHBResume_NOT, strText);
					}
					if(enableStubProfiling)
					{
						BeforeRmiSummary bsummary = new BeforeRmiSummary();
						bsummary.rmiID = (RmiID)4008;
						bsummary.rmiName = RmiName_PVPHBResume_NOT;
						bsummary.hostID = remote;
						bsummary.hostTag = hostTag;
						BeforeRmiInvocation(bsummary);
					}
					long __ticks = PreciseCurrentTime.GetTimeMs();
					bool ret = PVPHBResume_NOT(remote, rmiContext, nAccountUID, sDBIdx);
					if( !ret ) {
						core.ShowNotImplementedRmiWarning( RmiName_PVPHBResume_NOT );
					}
					if(enableStubProfiling)
					{
						AfterRmiSummary summary = new AfterRmiSummary();
						summary.rmiID = (RmiID)4008;
						summary.rmiName = RmiName_PVPHBResume_NOT;
						summary.hostID = remote;
						summary.hostTag = hostTag;
						summary.elapsedTime = PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(summary);
					}
					return true;
				}
			}

			// An unrecognised ID is rewound so that the ID itself is left unread when the message
			// is reported as not handled.
			msg.ReadOffset = offset;
			return false;
		}
		/// <summary>
		/// Reports the ID list kept in Common.RmiIDList rather than building one from the cases
		/// above.
		/// </summary>
		public override RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
	}
}

namespace JP2P
{
    /// <summary>
    /// Holds a single static Guid value.
    /// </summary>
    public class Vars
    {
        public static System.Guid m_Version = new System.Guid("{3AE33249-ECC6-4980-BC5D-7B0A999C0739}");
    }

    /// <summary>
    /// Extends the library Marshaler with overloads for the event buffer and a few collections.
    /// Each overload writes or reads a scalar count before the elements.
    /// </summary>
    public class JMarshaler : Nettention.Proud.Marshaler
    {
        /// <summary>
        /// The wire layout is a compression flag, a scalar byte count, and then that many bytes.
        /// The returned buffer is always decompressed if the flag was set, so callers never see
        /// compressed data.
        /// </summary>
        public static void Read(Message msg, out JEvtSys.JEventBuff buff)
        {
            bool bCompress = false;
            // The return value of this flag read is not checked, and bCompress keeps false if the
            // read fails.
            msg.Read(out bCompress);

            int count = 0;
            msg.ReadScalar(ref count);
            // A negative count is clamped to zero, so it yields an empty buffer.
            if (count < 0)
                count = 0;
            byte[] tmpArray;
            msg.Read(out tmpArray, count);
            // A null array from the read is replaced with an empty array, so the JEventBuff
            // constructor never receives null.
            if (tmpArray == null)
                tmpArray = new byte[0];

            // The buffer is built from the raw bytes as they came off the wire, together with the
            // flag that says whether they are compressed.
            buff = new JEvtSys.JEventBuff(tmpArray, bCompress);
            
            // The buffer's own flag is checked here rather than bCompress, so the decision follows
            // whatever state the constructor set.
            if (buff.m_bIsCompress)
                buff.Decompress();
        }

        /// <summary>
        /// Writes the flag, the count and the bytes in the order Read expects. The caller's buffer
        /// may be compressed in place as a side effect.
        /// </summary>
        public static void Write(Message msg, JEvtSys.JEventBuff buff)
        {
            // Compression is attempted only above 100 bytes. A 100-byte buffer is sent as is,
            // while a 101-byte one goes through Compress(false) first.
            if (buff.m_listBuff.Count > 100)
                buff.Compress(false);

            // The flag and the count are taken after any compression, so they describe the bytes
            // actually written.
            msg.Write(buff.m_bIsCompress);
            msg.WriteScalar(buff.m_listBuff.Count);
            msg.Write(buff.m_listBuff.ToArray());
        }

        /// <summary>
        /// The layout is a scalar count followed by the raw bytes, with no compression flag. It has
        /// the same negative-count and null handling as the JEventBuff reader.
        /// </summary>
        public static void Read(Message msg, out List<byte> value)
        {
            int count = 0;
            msg.ReadScalar(ref count);
            if (count < 0)
                count = 0;
            byte[] tmpArray;
            msg.Read(out tmpArray, count);
            if (tmpArray == null)
                tmpArray = new byte[0];
            // The list is filled from the array, so its Count equals the number of bytes actually
            // returned.
            value = new List<byte>(tmpArray);
        }

        /// <summary>
        /// Mirrors the byte-list Read: the count is written first, then the bytes.
        /// </summary>
        public static void Write(Message msg, List<byte> value)
        {
            msg.WriteScalar(value.Count);
            msg.Write(value.ToArray());
        }

        /// <summary>
        /// There is no clamp here, but a negative count makes the loop run zero times, which gives
        /// an empty list. A failed element read stops the loop and keeps the elements read so far.
        /// </summary>
        public static void Read(Message msg, out List<int> value)
        {
            value = new List<int>();
            int count = 0;
            msg.ReadScalar(ref count);
            for (int i = 0; i < count; i++)
            {
                int tmp = 0;
                if (!msg.Read(out tmp))
                    break;
                value.Add(tmp);
            }
        }

        /// <summary>
        /// Writes the count and then each int in list order, matching the int-list Read.
        /// </summary>
        public static void Write(Message msg, List<int> value)
        {
            int count = value.Count;
            msg.WriteScalar(count);
            foreach (int tmp in value)
            {
                msg.Write(tmp);
            }
        }

        /// <summary>
        /// Each entry is an int key followed by a float value. A duplicate key on the wire
        /// overwrites the earlier entry, so three entries with keys 1, 1 and 2 leave only two keys.
        /// </summary>
        public static void Read(Message msg, out Dictionary<int, float> value)
        {
            value = new Dictionary<int, float>();
            int count = 0;
            msg.ReadScalar(ref count);
            for (int i = 0; i < count; i++)
            {
                int key = 0;
                float tmp = 0;
                // Because of short-circuit evaluation, the value is not read when the key read
                // fails, and the loop stops without adding that entry.
                if (!msg.Read(out key) || !msg.Read(out tmp))
                    break;
                value[key] = tmp;
            }
        }

        /// <summary>
        /// Writes the count, then each key and value pair in the dictionary's enumeration order.
        /// The reader does not rely on that order.
        /// </summary>
        public static void Write(Message msg, Dictionary<int, float> value)
        {
            int count = value.Count;
            msg.WriteScalar(count);
            foreach (KeyValuePair<int, float> tmp in value)
            {
                msg.Write(tmp.Key);
                msg.Write(tmp.Value);
            }
        }

        /// <summary>
        /// Works like the int-list reader, but each element is a short. A failed read keeps the
        /// partial list, and a count of zero or less gives an empty list.
        /// </summary>
        public static void Read(Message msg, out List<short> value)
        {
            value = new List<short>();
            int count = 0;
            msg.ReadScalar(ref count);
            for (int i = 0; i < count; i++)
            {
                short tmp = 0;
                if (!msg.Read(out tmp))
                    break;
                value.Add(tmp);
            }
        }

        /// <summary>
        /// Writes the count and then each short, matching the short-list Read.
        /// </summary>
        public static void Write(Message msg, List<short> value)
        {
            int count = value.Count;
            msg.WriteScalar(count);
            foreach (short tmp in value)
            {
                msg.Write(tmp);
            }
        }
    }
}

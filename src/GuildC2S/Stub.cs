/*
 * Decodes one received remote-call message and hands its arguments to an application handler.
 * ProcessReceivedMessage reads an RmiID and matches it against twenty Common constants. It then
 * reads that call's arguments in a fixed order and builds an RmiContext describing how the message
 * arrived. Next it invokes the delegate stored in the public field of the same name. Optional
 * notification and profiling hooks run around each handler call. The handler fields all default to
 * lambdas that return false, which only triggers a not-implemented warning, so the application
 * must assign them before messages arrive.
 */
using System.Collections.Generic;
using Nettention.Proud;
using JEvtSys;

namespace GuildC2S
{
	/// <summary>
	/// Relies on members it does not declare (core, enableNotifyCallFromStub, enableStubProfiling,
	/// NotifyCallFromStub, ShowUnknownHostIDWarning), which therefore come from RmiStub. All
	/// per-call state lives in locals, so the only shared state is the public delegate fields and
	/// the flags read on every message.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// Returns false in two cases, when the ID cannot be read or matches no case, and rewinds
		/// the message first in both. Every matched ID returns true, even when its handler returns
		/// false, so true means "recognised and dispatched", not "handled successfully". hostTag is
		/// never inspected; it is copied into the context and the profiling summaries.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag)
		{
            // remote is used as the handler's first argument and as the hostID in both profiling
            // summaries.
            HostID remote = pa.RemoteHostID;
            // A sender of HostID_None only produces a warning; decoding and dispatch still
            // continue with remote equal to HostID_None.
            if (remote == HostID.HostID_None)
			{
				ShowUnknownHostIDWarning(remote);
			}

            Message message = pa.ReadOnlyMessage;
			// Saved before anything is read, so both failure paths can put the read position back
			// to where the message arrived.
			int startReadOffset = message.ReadOffset;

			RmiID rmiID;
			// If the ID itself cannot be read, nothing else is attempted.
			if (!message.Read(out rmiID))
			{
				// Restoring the offset leaves the message exactly as received for whatever handles
				// it after this stub returns false.
				message.ReadOffset = startReadOffset;
				return false;
			}

			// Each case below follows one pattern: build the context, read arguments, post-check,
			// optional notify, optional before-summary, timed handler call, warning on false,
			// optional after-summary.
			switch((RmiID)rmiID)
			{
				// Wire layout after the ID is int nAccountUID, then short sAuthCode, then short
				// sDBIdx. Values are read positionally, so this order must match the order the
				// sender wrote them in or every later field is misread.
				case Common.GWarLogin_REQ:
				{
					// A fresh context per call carries the sender, the relayed flag, the caller's
					// hostTag and the encryption and compression modes, so the handler can tell
					// how this particular message travelled.
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					int nAccountUID;
			// Each Marshaler.Read advances message.ReadOffset by the size of the value read.
			Marshaler.Read(message, out nAccountUID);
			short sAuthCode;
			Marshaler.Read(message, out sAuthCode);
			short sDBIdx;
			Marshaler.Read(message, out sDBIdx);
			
					
					// Called only after the last argument is read, so it sees the final read
					// position together with the call's name.
					core.PostCheckReadMessage(message, RmiName_GWarLogin_REQ);
					
					// The notification text is each argument's ToString followed by a comma,
					// trailing comma included; for nAccountUID 5, sAuthCode 7 and sDBIdx 1 it is
					// "5,7,1,".
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += nAccountUID.ToString() + ",";
						strNotification += sAuthCode.ToString() + ",";
						strNotification += sDBIdx.ToString() + ",";
						NotifyCallFromStub(Common.GWarLogin_REQ, RmiName_GWarLogin_REQ, strNotification);
					}

					// The summary is built only when profiling is on, so with it off no summary
					// objects are allocated per message.
					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarLogin_REQ;
						befSum.rmiName = RmiName_GWarLogin_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					// Taken whether or not profiling is enabled; it is only read again inside the
					// after-summary block.
					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// remote and rmiContext.sentFrom both come from pa.RemoteHostID, so the
					// handler receives the sender twice.
					bool ret_value = GWarLogin_REQ(remote, rmiContext, nAccountUID, sAuthCode, sDBIdx);

					// A false return only logs a warning through core with the call's name; the
					// method still ends by returning true.
					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarLogin_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarLogin_REQ;
						aftSum.rmiName = RmiName_GWarLogin_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						// Elapsed time covers the handler and, when it returned false, the warning
						// too; a start of 1000 ms and an end of 1012 ms record 12.
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					// Leaving the switch through break reaches the final return true.
					break;
				}

				// Two bytes follow the ID, hour first and then minute.
				case Common.GWarMatchApply_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					byte byMatchHour;
			// Each value arrives as a byte, so the handler can receive anything from 0 to 255 for
			// either field.
			Marshaler.Read(message, out byMatchHour);
			byte byMatchMinute;
			Marshaler.Read(message, out byMatchMinute);
			
					
					// With only two one-byte reads, the post-check runs two bytes past the ID.
					core.PostCheckReadMessage(message, RmiName_GWarMatchApply_REQ);
					
					// For byMatchHour 20 and byMatchMinute 30 the notification text is "20,30,".
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += byMatchHour.ToString() + ",";
						strNotification += byMatchMinute.ToString() + ",";
						NotifyCallFromStub(Common.GWarMatchApply_REQ, RmiName_GWarMatchApply_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarMatchApply_REQ;
						befSum.rmiName = RmiName_GWarMatchApply_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Hour and minute reach the handler unchanged, in the order they were read.
					bool ret_value = GWarMatchApply_REQ(remote, rmiContext, byMatchHour, byMatchMinute);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarMatchApply_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarMatchApply_REQ;
						aftSum.rmiName = RmiName_GWarMatchApply_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Layout is byte byBuffIdx, then int nGWarDonate, then bool bIsGuildPoint, read in
				// that order.
				case Common.GWarBuffDonate_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					byte byBuffIdx;
			Marshaler.Read(message, out byBuffIdx);
			int nGWarDonate;
			Marshaler.Read(message, out nGWarDonate);
			bool bIsGuildPoint;
			// The bool is read last; moving it would shift the int read before it.
			Marshaler.Read(message, out bIsGuildPoint);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarBuffDonate_REQ);
					
					// bool.ToString gives "True" or "False", so byBuffIdx 3, nGWarDonate 500 and
					// bIsGuildPoint true give "3,500,True,".
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += byBuffIdx.ToString() + ",";
						strNotification += nGWarDonate.ToString() + ",";
						strNotification += bIsGuildPoint.ToString() + ",";
						NotifyCallFromStub(Common.GWarBuffDonate_REQ, RmiName_GWarBuffDonate_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBuffDonate_REQ;
						befSum.rmiName = RmiName_GWarBuffDonate_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The three decoded values are passed in wire order after remote and
					// rmiContext.
					bool ret_value = GWarBuffDonate_REQ(remote, rmiContext, byBuffIdx, nGWarDonate, bIsGuildPoint);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBuffDonate_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBuffDonate_REQ;
						aftSum.rmiName = RmiName_GWarBuffDonate_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Carries no arguments, so the post-check runs directly after the ID has been
				// read.
				case Common.GWarMatchCancel_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_GWarMatchCancel_REQ);
					
					// With no arguments the notification text stays the empty string.
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.GWarMatchCancel_REQ, RmiName_GWarMatchCancel_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarMatchCancel_REQ;
						befSum.rmiName = RmiName_GWarMatchCancel_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Only the sender and context reach the handler; there is nothing else to
					// pass.
					bool ret_value = GWarMatchCancel_REQ(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarMatchCancel_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarMatchCancel_REQ;
						aftSum.rmiName = RmiName_GWarMatchCancel_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Another argument-free call, handled the same way as the cancel case above.
				case Common.GWarBattleJoin_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_GWarBattleJoin_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.GWarBattleJoin_REQ, RmiName_GWarBattleJoin_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattleJoin_REQ;
						befSum.rmiName = RmiName_GWarBattleJoin_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Its default handler returns false, so the warning appears until a handler is
					// assigned.
					bool ret_value = GWarBattleJoin_REQ(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleJoin_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattleJoin_REQ;
						aftSum.rmiName = RmiName_GWarBattleJoin_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Two bytes follow the ID, byPosX then byPosY, so each coordinate is limited to 0
				// to 255.
				case Common.GWarBattleMove_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					byte byPosX;
			Marshaler.Read(message, out byPosX);
			byte byPosY;
			Marshaler.Read(message, out byPosY);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarBattleMove_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						// For byPosX 12 and byPosY 40 the notification text is "12,40,".
						strNotification += byPosX.ToString() + ",";
						strNotification += byPosY.ToString() + ",";
						NotifyCallFromStub(Common.GWarBattleMove_REQ, RmiName_GWarBattleMove_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattleMove_REQ;
						befSum.rmiName = RmiName_GWarBattleMove_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Coordinates are forwarded exactly as read.
					bool ret_value = GWarBattleMove_REQ(remote, rmiContext, byPosX, byPosY);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleMove_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattleMove_REQ;
						aftSum.rmiName = RmiName_GWarBattleMove_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Its single argument is a byte list decoded by JP2P.JMarshaler rather than the
				// Marshaler used for the plain-typed cases, so its wire format is whatever that
				// reader expects.
				case Common.GWarBattlePVPFinish_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					List<byte> jInfo;
			// The list is the last and only argument, so the post-check follows it directly.
			JP2P.JMarshaler.Read(message, out jInfo);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarBattlePVPFinish_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jInfo.ToString() + ",";
						NotifyCallFromStub(Common.GWarBattlePVPFinish_REQ, RmiName_GWarBattlePVPFinish_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattlePVPFinish_REQ;
						befSum.rmiName = RmiName_GWarBattlePVPFinish_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The decoded list object itself is passed to the handler.
					bool ret_value = GWarBattlePVPFinish_REQ(remote, rmiContext, jInfo);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPFinish_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattlePVPFinish_REQ;
						aftSum.rmiName = RmiName_GWarBattlePVPFinish_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Three bytes follow the ID: byBuffIdx, byPosX, byPosY.
				case Common.GWarBattleSkillCast_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					byte byBuffIdx;
			// Here byBuffIdx is a single byte read first, just as in the donate case, but it is
			// followed by two coordinates instead of an int and a bool.
			Marshaler.Read(message, out byBuffIdx);
			byte byPosX;
			Marshaler.Read(message, out byPosX);
			byte byPosY;
			Marshaler.Read(message, out byPosY);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarBattleSkillCast_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						// Values 2, 5 and 9 give the notification text "2,5,9,".
						strNotification += byBuffIdx.ToString() + ",";
						strNotification += byPosX.ToString() + ",";
						strNotification += byPosY.ToString() + ",";
						NotifyCallFromStub(Common.GWarBattleSkillCast_REQ, RmiName_GWarBattleSkillCast_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattleSkillCast_REQ;
						befSum.rmiName = RmiName_GWarBattleSkillCast_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Arguments are forwarded in read order: index, then X, then Y.
					bool ret_value = GWarBattleSkillCast_REQ(remote, rmiContext, byBuffIdx, byPosX, byPosY);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillCast_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattleSkillCast_REQ;
						aftSum.rmiName = RmiName_GWarBattleSkillCast_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// No arguments follow the ID.
				case Common.GWarBattleLeave_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_GWarBattleLeave_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.GWarBattleLeave_REQ, RmiName_GWarBattleLeave_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattleLeave_REQ;
						befSum.rmiName = RmiName_GWarBattleLeave_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The handler receives only the sender and the context.
					bool ret_value = GWarBattleLeave_REQ(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleLeave_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattleLeave_REQ;
						aftSum.rmiName = RmiName_GWarBattleLeave_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Decoded exactly like the PVP-finish case: one byte list read through
				// JP2P.JMarshaler.
				case Common.GWarUserHistory_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					List<byte> jInfo;
			JP2P.JMarshaler.Read(message, out jInfo);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarUserHistory_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jInfo.ToString() + ",";
						NotifyCallFromStub(Common.GWarUserHistory_REQ, RmiName_GWarUserHistory_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarUserHistory_REQ;
						befSum.rmiName = RmiName_GWarUserHistory_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The list goes to a handler whose delegate type has the same parameter shape
					// as the PVP-finish one.
					bool ret_value = GWarUserHistory_REQ(remote, rmiContext, jInfo);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarUserHistory_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarUserHistory_REQ;
						aftSum.rmiName = RmiName_GWarUserHistory_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// A notification-style call with no arguments; it is profiled and warned about
				// just like the request calls.
				case Common.GWarBattlePVPLoadingFinish_NOT:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_GWarBattlePVPLoadingFinish_NOT);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.GWarBattlePVPLoadingFinish_NOT, RmiName_GWarBattlePVPLoadingFinish_NOT, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarBattlePVPLoadingFinish_NOT;
						befSum.rmiName = RmiName_GWarBattlePVPLoadingFinish_NOT;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// If the handler is still the default, every such message logs the
					// not-implemented warning.
					bool ret_value = GWarBattlePVPLoadingFinish_NOT(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPLoadingFinish_NOT);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarBattlePVPLoadingFinish_NOT;
						aftSum.rmiName = RmiName_GWarBattlePVPLoadingFinish_NOT;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// No arguments; the context still records whether the message was relayed,
				// encrypted or compressed.
				case Common.HeartBeat_NOT:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_HeartBeat_NOT);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.HeartBeat_NOT, RmiName_HeartBeat_NOT, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.HeartBeat_NOT;
						befSum.rmiName = RmiName_HeartBeat_NOT;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Because this call may arrive often, leaving the default handler in place
					// produces a warning for each one.
					bool ret_value = HeartBeat_NOT(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_HeartBeat_NOT);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.HeartBeat_NOT;
						aftSum.rmiName = RmiName_HeartBeat_NOT;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// The single argument is a JEventBuff read through JP2P.JMarshaler; six cases
				// share this shape: this one and the five skirmish, record and replay cases below.
				case Common.GWarUnitSelect_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarUnitSelect_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						// The buffer's text comes from JEventBuff's own ToString, followed by a
						// comma.
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarUnitSelect_REQ, RmiName_GWarUnitSelect_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarUnitSelect_REQ;
						befSum.rmiName = RmiName_GWarUnitSelect_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The decoded buffer object is handed to the handler as is.
					bool ret_value = GWarUnitSelect_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarUnitSelect_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarUnitSelect_REQ;
						aftSum.rmiName = RmiName_GWarUnitSelect_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// No arguments; only the sender and context are delivered.
				case Common.GWarStatusBoard_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					
					core.PostCheckReadMessage(message, RmiName_GWarStatusBoard_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						NotifyCallFromStub(Common.GWarStatusBoard_REQ, RmiName_GWarStatusBoard_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarStatusBoard_REQ;
						befSum.rmiName = RmiName_GWarStatusBoard_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The handler's return value decides only whether the warning is logged.
					bool ret_value = GWarStatusBoard_REQ(remote, rmiContext);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarStatusBoard_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarStatusBoard_REQ;
						aftSum.rmiName = RmiName_GWarStatusBoard_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Decoded the same way as the unit-select case: one JEventBuff and nothing else.
				case Common.GWarSkirmishEnemyList_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarSkirmishEnemyList_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarSkirmishEnemyList_REQ, RmiName_GWarSkirmishEnemyList_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarSkirmishEnemyList_REQ;
						befSum.rmiName = RmiName_GWarSkirmishEnemyList_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Receives the buffer exactly as JMarshaler produced it.
					bool ret_value = GWarSkirmishEnemyList_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishEnemyList_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarSkirmishEnemyList_REQ;
						aftSum.rmiName = RmiName_GWarSkirmishEnemyList_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// One JEventBuff argument, same layout as the unit-select case.
				case Common.GWarSkirmishStart_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarSkirmishStart_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarSkirmishStart_REQ, RmiName_GWarSkirmishStart_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarSkirmishStart_REQ;
						befSum.rmiName = RmiName_GWarSkirmishStart_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The handler return value affects only the warning, not this method's result.
					bool ret_value = GWarSkirmishStart_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishStart_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarSkirmishStart_REQ;
						aftSum.rmiName = RmiName_GWarSkirmishStart_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// One JEventBuff argument again; the ID alone tells the stub which handler field
				// to call.
				case Common.GWarSkirmishFinish_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarSkirmishFinish_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarSkirmishFinish_REQ, RmiName_GWarSkirmishFinish_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarSkirmishFinish_REQ;
						befSum.rmiName = RmiName_GWarSkirmishFinish_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// Dispatches to the finish handler; the buffer contents are not examined here.
					bool ret_value = GWarSkirmishFinish_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishFinish_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarSkirmishFinish_REQ;
						aftSum.rmiName = RmiName_GWarSkirmishFinish_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Same single-JEventBuff layout as the other skirmish cases.
				case Common.GWarSkirmishRecord_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarSkirmishRecord_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarSkirmishRecord_REQ, RmiName_GWarSkirmishRecord_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarSkirmishRecord_REQ;
						befSum.rmiName = RmiName_GWarSkirmishRecord_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The buffer is forwarded untouched to the record handler.
					bool ret_value = GWarSkirmishRecord_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishRecord_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarSkirmishRecord_REQ;
						aftSum.rmiName = RmiName_GWarSkirmishRecord_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Last of the six JEventBuff cases, decoded identically.
				case Common.GWarSkirmishReplayGet_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					JEventBuff jBuff;
			JP2P.JMarshaler.Read(message, out jBuff);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarSkirmishReplayGet_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						strNotification += jBuff.ToString() + ",";
						NotifyCallFromStub(Common.GWarSkirmishReplayGet_REQ, RmiName_GWarSkirmishReplayGet_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarSkirmishReplayGet_REQ;
						befSum.rmiName = RmiName_GWarSkirmishReplayGet_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The replay handler receives the decoded buffer.
					bool ret_value = GWarSkirmishReplayGet_REQ(remote, rmiContext, jBuff);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishReplayGet_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarSkirmishReplayGet_REQ;
						aftSum.rmiName = RmiName_GWarSkirmishReplayGet_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// The single argument is a string read by the Proud Marshaler.
				case Common.GWarAllChat_REQ:
				{
					RmiContext rmiContext = new RmiContext();
            		rmiContext.sentFrom = pa.RemoteHostID;
					rmiContext.relayed = pa.IsRelayed;
					rmiContext.hostTag = hostTag;
					rmiContext.encryptMode = pa.EncryptMode;
					rmiContext.compressMode = pa.CompressMode;
					string strMsg;
			// The string is the only argument, so the post-check follows it directly.
			Marshaler.Read(message, out strMsg);
			
					
					core.PostCheckReadMessage(message, RmiName_GWarAllChat_REQ);
					
					if (enableNotifyCallFromStub)
					{
						string strNotification = string.Empty;
						// The chat text is copied into the notification followed by a comma; "hi"
						// gives "hi,".
						strNotification += strMsg.ToString() + ",";
						NotifyCallFromStub(Common.GWarAllChat_REQ, RmiName_GWarAllChat_REQ, strNotification);
					}

					if(enableStubProfiling)
					{
						BeforeRmiSummary befSum = new BeforeRmiSummary();
						befSum.rmiID = Common.GWarAllChat_REQ;
						befSum.rmiName = RmiName_GWarAllChat_REQ;
						befSum.hostID = remote;
						befSum.hostTag = hostTag;
						BeforeRmiInvocation(befSum);
					}

					long timeRmiStart = PreciseCurrentTime.GetTimeMs();

					// The text is passed on unchanged; this stub does no length or content
					// handling.
					bool ret_value = GWarAllChat_REQ(remote, rmiContext, strMsg);

					if (!ret_value) 
					{
						core.ShowNotImplementedRmiWarning(RmiName_GWarAllChat_REQ);
					}
					
					if(enableStubProfiling)
					{
						AfterRmiSummary aftSum = new AfterRmiSummary();
						aftSum.rmiID = Common.GWarAllChat_REQ;
						aftSum.rmiName = RmiName_GWarAllChat_REQ;
						aftSum.hostID = remote;
						aftSum.hostTag = hostTag;
						aftSum.elapsedTime = PreciseCurrentTime.GetTimeMs() - timeRmiStart;
						AfterRmiInvocation(aftSum);
					}

					break;
				}

				// Any ID outside these twenty cases is left for other stubs; only the ID bytes
				// were consumed, and they are put back.
				default: 
				{	// unknown RMI ID.
					message.ReadOffset = startReadOffset;
					return false;
				}
			}

			// Reached only after a matched case has run its handler.
			return true;
		}
		
		/// <summary>
		/// Returns the shared list from Common; this class does not build its own copy.
		/// </summary>
		public override RmiID [] GetRmiIDList { get { return Common.RmiIDList; } }

        /// <summary>
        /// These names label each call in the not-implemented warnings, the notifications and both
        /// profiling summaries, and each matches its handler field's name.
        /// </summary>
        private const string RmiName_GWarLogin_REQ = "GWarLogin_REQ";
		private const string RmiName_GWarMatchApply_REQ = "GWarMatchApply_REQ";
		private const string RmiName_GWarBuffDonate_REQ = "GWarBuffDonate_REQ";
		private const string RmiName_GWarMatchCancel_REQ = "GWarMatchCancel_REQ";
		private const string RmiName_GWarBattleJoin_REQ = "GWarBattleJoin_REQ";
		private const string RmiName_GWarBattleMove_REQ = "GWarBattleMove_REQ";
		private const string RmiName_GWarBattlePVPFinish_REQ = "GWarBattlePVPFinish_REQ";
		private const string RmiName_GWarBattleSkillCast_REQ = "GWarBattleSkillCast_REQ";
		private const string RmiName_GWarBattleLeave_REQ = "GWarBattleLeave_REQ";
		private const string RmiName_GWarUserHistory_REQ = "GWarUserHistory_REQ";
		private const string RmiName_GWarBattlePVPLoadingFinish_NOT = "GWarBattlePVPLoadingFinish_NOT";
		private const string RmiName_HeartBeat_NOT = "HeartBeat_NOT";
		private const string RmiName_GWarUnitSelect_REQ = "GWarUnitSelect_REQ";
		private const string RmiName_GWarStatusBoard_REQ = "GWarStatusBoard_REQ";
		private const string RmiName_GWarSkirmishEnemyList_REQ = "GWarSkirmishEnemyList_REQ";
		private const string RmiName_GWarSkirmishStart_REQ = "GWarSkirmishStart_REQ";
		private const string RmiName_GWarSkirmishFinish_REQ = "GWarSkirmishFinish_REQ";
		private const string RmiName_GWarSkirmishRecord_REQ = "GWarSkirmishRecord_REQ";
		private const string RmiName_GWarSkirmishReplayGet_REQ = "GWarSkirmishReplayGet_REQ";
		private const string RmiName_GWarAllChat_REQ = "GWarAllChat_REQ";
		private const string RmiName_First = "GWarLogin_REQ";
        /// <summary>
        /// Both profiling hooks start as no-op lambdas, so enabling profiling never invokes a null
        /// delegate as long as these fields are not set to null.
        /// </summary>
        public AfterRmiInvocationDelegate AfterRmiInvocation = new AfterRmiInvocationDelegate((AfterRmiSummary summary)=>{});
		/// <summary>
		/// Runs before the handler, while the after hook runs once the handler and any warning have
		/// finished.
		/// </summary>
		public BeforeRmiInvocationDelegate BeforeRmiInvocation = new BeforeRmiInvocationDelegate((BeforeRmiSummary summary)=>{});
		/// <summary>
		/// Every handler delegate takes the sender and the context first, then the decoded
		/// arguments in the same order they are read off the wire.
		/// </summary>
		public delegate bool GWarAllChat_REQDelegate(HostID remote,RmiContext rmiContext, string strMsg);
		/// <summary>
		/// Each default handler returns false, which produces the not-implemented warning;
		/// assigning a lambda replaces it. If handlers are combined with +=, C# returns only the
		/// last one's result to the stub.
		/// </summary>
		public GWarAllChat_REQDelegate GWarAllChat_REQ = new GWarAllChat_REQDelegate((HostID remote, RmiContext rmiContext, string strMsg)=>{ 
										return false;
									});
		public delegate bool GWarBattleJoin_REQDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Default for the join call: no work done, and false causes a warning on every message.
		/// </summary>
		public GWarBattleJoin_REQDelegate GWarBattleJoin_REQ = new GWarBattleJoin_REQDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});
		public delegate bool GWarBattleLeave_REQDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Default for the leave call; replacing it is the only way to act on that message.
		/// </summary>
		public GWarBattleLeave_REQDelegate GWarBattleLeave_REQ = new GWarBattleLeave_REQDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});
		/// <summary>
		/// Parameter order X then Y matches the read order in the move case.
		/// </summary>
		public delegate bool GWarBattleMove_REQDelegate(HostID remote,RmiContext rmiContext, byte byPosX, byte byPosY);
		public GWarBattleMove_REQDelegate GWarBattleMove_REQ = new GWarBattleMove_REQDelegate((HostID remote, RmiContext rmiContext, byte byPosX, byte byPosY)=>{ 
										return false;
									});
		/// <summary>
		/// The byte list parameter receives the object decoded by JP2P.JMarshaler in the PVP-finish
		/// case.
		/// </summary>
		public delegate bool GWarBattlePVPFinish_REQDelegate(HostID remote,RmiContext rmiContext, List<byte> jInfo);
		public GWarBattlePVPFinish_REQDelegate GWarBattlePVPFinish_REQ = new GWarBattlePVPFinish_REQDelegate((HostID remote, RmiContext rmiContext, List<byte> jInfo)=>{ 
										return false;
									});
		public delegate bool GWarBattlePVPLoadingFinish_NOTDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Until replaced, loading-finish notifications are recognised but only warned about.
		/// </summary>
		public GWarBattlePVPLoadingFinish_NOTDelegate GWarBattlePVPLoadingFinish_NOT = new GWarBattlePVPLoadingFinish_NOTDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});
		/// <summary>
		/// Parameters follow the skill-cast read order: index, then X, then Y.
		/// </summary>
		public delegate bool GWarBattleSkillCast_REQDelegate(HostID remote,RmiContext rmiContext, byte byBuffIdx, byte byPosX, byte byPosY);
		public GWarBattleSkillCast_REQDelegate GWarBattleSkillCast_REQ = new GWarBattleSkillCast_REQDelegate((HostID remote, RmiContext rmiContext, byte byBuffIdx, byte byPosX, byte byPosY)=>{ 
										return false;
									});
		/// <summary>
		/// Parameters follow the donate read order: byte, int, bool.
		/// </summary>
		public delegate bool GWarBuffDonate_REQDelegate(HostID remote,RmiContext rmiContext, byte byBuffIdx, int nGWarDonate, bool bIsGuildPoint);
		public GWarBuffDonate_REQDelegate GWarBuffDonate_REQ = new GWarBuffDonate_REQDelegate((HostID remote, RmiContext rmiContext, byte byBuffIdx, int nGWarDonate, bool bIsGuildPoint)=>{ 
										return false;
									});
		/// <summary>
		/// Receives the int and the two shorts read in the login case, in the same order.
		/// </summary>
		public delegate bool GWarLogin_REQDelegate(HostID remote,RmiContext rmiContext, int nAccountUID, short sAuthCode, short sDBIdx);
		public GWarLogin_REQDelegate GWarLogin_REQ = new GWarLogin_REQDelegate((HostID remote, RmiContext rmiContext, int nAccountUID, short sAuthCode, short sDBIdx)=>{ 
										return false;
									});
		/// <summary>
		/// Hour comes before minute, as on the wire.
		/// </summary>
		public delegate bool GWarMatchApply_REQDelegate(HostID remote,RmiContext rmiContext, byte byMatchHour, byte byMatchMinute);
		public GWarMatchApply_REQDelegate GWarMatchApply_REQ = new GWarMatchApply_REQDelegate((HostID remote, RmiContext rmiContext, byte byMatchHour, byte byMatchMinute)=>{ 
										return false;
									});
		public delegate bool GWarMatchCancel_REQDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Argument-free default for the cancel call.
		/// </summary>
		public GWarMatchCancel_REQDelegate GWarMatchCancel_REQ = new GWarMatchCancel_REQDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});
		/// <summary>
		/// The four skirmish delegates below share this signature, each receiving one JEventBuff.
		/// </summary>
		public delegate bool GWarSkirmishEnemyList_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		public GWarSkirmishEnemyList_REQDelegate GWarSkirmishEnemyList_REQ = new GWarSkirmishEnemyList_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarSkirmishFinish_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		/// <summary>
		/// Default for the skirmish-finish handler; returning false leads only to a warning.
		/// </summary>
		public GWarSkirmishFinish_REQDelegate GWarSkirmishFinish_REQ = new GWarSkirmishFinish_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarSkirmishRecord_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		/// <summary>
		/// Default for the record handler, with the same signature as the other JEventBuff
		/// handlers.
		/// </summary>
		public GWarSkirmishRecord_REQDelegate GWarSkirmishRecord_REQ = new GWarSkirmishRecord_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarSkirmishReplayGet_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		/// <summary>
		/// Default for the replay handler; it ignores the buffer.
		/// </summary>
		public GWarSkirmishReplayGet_REQDelegate GWarSkirmishReplayGet_REQ = new GWarSkirmishReplayGet_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarSkirmishStart_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		/// <summary>
		/// Default for the skirmish-start handler; the buffer is ignored until a real handler is
		/// assigned.
		/// </summary>
		public GWarSkirmishStart_REQDelegate GWarSkirmishStart_REQ = new GWarSkirmishStart_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarStatusBoard_REQDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Argument-free default for the status-board call.
		/// </summary>
		public GWarStatusBoard_REQDelegate GWarStatusBoard_REQ = new GWarStatusBoard_REQDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});
		public delegate bool GWarUnitSelect_REQDelegate(HostID remote,RmiContext rmiContext, JEventBuff jBuff);
		/// <summary>
		/// Default for unit selection, taking the same JEventBuff shape as the skirmish handlers.
		/// </summary>
		public GWarUnitSelect_REQDelegate GWarUnitSelect_REQ = new GWarUnitSelect_REQDelegate((HostID remote, RmiContext rmiContext, JEventBuff jBuff)=>{ 
										return false;
									});
		public delegate bool GWarUserHistory_REQDelegate(HostID remote,RmiContext rmiContext, List<byte> jInfo);
		/// <summary>
		/// Shares the byte list shape with the PVP-finish handler.
		/// </summary>
		public GWarUserHistory_REQDelegate GWarUserHistory_REQ = new GWarUserHistory_REQDelegate((HostID remote, RmiContext rmiContext, List<byte> jInfo)=>{ 
										return false;
									});
		public delegate bool HeartBeat_NOTDelegate(HostID remote,RmiContext rmiContext);
		/// <summary>
		/// Default for the heartbeat handler; as with every other default, it returns false so the
		/// warning fires.
		/// </summary>
		public HeartBeat_NOTDelegate HeartBeat_NOT = new HeartBeat_NOTDelegate((HostID remote, RmiContext rmiContext)=>{ 
										return false;
									});

	}
}

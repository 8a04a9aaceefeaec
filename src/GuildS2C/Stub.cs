/*
 * Turns received Proud RMI messages into calls on replaceable handler delegates, one per message
 * ID. ProcessReceivedMessage reads the RmiID at the head of the message and jumps to the matching
 * case. That case reads the message's fixed parameter list with the Proud Marshaler or
 * JP2P.JMarshaler, then calls the handler field of the same name with the sender and a freshly
 * built RmiContext. Around that call it can emit a text trace and before/after profiling
 * summaries, depending on the inherited enableNotifyCallFromStub and enableStubProfiling flags. A
 * false handler result only raises a warning, while an unreadable or unknown ID rewinds the read
 * offset and returns false.
 */
using System.Collections.Generic;
using Nettention.Proud;

namespace GuildS2C
{
	/// <summary>
	/// Application code replaces the public handler fields with its own functions. The class holds
	/// no state of its own beyond those fields and the two profiling hooks, because every case
	/// keeps its decoded values in locals scoped to that case. The flags and the core object used
	/// below are inherited from RmiStub.
	/// </summary>
	public class Stub : Nettention.Proud.RmiStub
	{
		/// <summary>
		/// These names label messages in logging, profiling summaries, PostCheckReadMessage and the
		/// not-implemented warning. Dispatch in this class uses Common RmiID values, not these
		/// strings.
		/// </summary>
		private const string RmiName_GWarLogin_ACK = "GWarLogin_ACK";
		private const string RmiName_GWarMatchApply_ACK = "GWarMatchApply_ACK";
		private const string RmiName_GWarBuffDonate_ACK = "GWarBuffDonate_ACK";
		private const string RmiName_GWarMatchCancel_ACK = "GWarMatchCancel_ACK";
		private const string RmiName_GWarBattleJoin_ACK = "GWarBattleJoin_ACK";
		private const string RmiName_GWarBattleJoin_NOT = "GWarBattleJoin_NOT";
		private const string RmiName_GWarBattleMove_NOT = "GWarBattleMove_NOT";
		private const string RmiName_GWarBattlePVPStart_NOT = "GWarBattlePVPStart_NOT";
		private const string RmiName_GWarBattlePVPFinish_NOT = "GWarBattlePVPFinish_NOT";
		private const string RmiName_GWarBattleSkillMagicEye_NOT = "GWarBattleSkillMagicEye_NOT";
		private const string RmiName_GWarBattleSkillMeteo_NOT = "GWarBattleSkillMeteo_NOT";
		private const string RmiName_GWarBattleFinish_NOT = "GWarBattleFinish_NOT";
		private const string RmiName_GWarBattleLeave_ACK = "GWarBattleLeave_ACK";
		private const string RmiName_GWarBattleLeave_NOT = "GWarBattleLeave_NOT";
		private const string RmiName_GWarBattlePVPFinishUserUpdate_NOT = "GWarBattlePVPFinishUserUpdate_NOT";
		private const string RmiName_GWarBattleScore_NOT = "GWarBattleScore_NOT";
		private const string RmiName_GWarBattleSkillMagicEyeFinish_NOT = "GWarBattleSkillMagicEyeFinish_NOT";
		private const string RmiName_GWarBattleSkillSoldierRecovery_NOT = "GWarBattleSkillSoldierRecovery_NOT";
		private const string RmiName_GWarBattlePing_NOT = "GWarBattlePing_NOT";
		private const string RmiName_GWarBattleSkillHaste_ACK = "GWarBattleSkillHaste_ACK";
		private const string RmiName_GWarUserHistory_ACK = "GWarUserHistory_ACK";
		private const string RmiName_GWarBattlePVPAllLoadingFinish_NOT = "GWarBattlePVPAllLoadingFinish_NOT";
		private const string RmiName_GWarBattleSkillMagicEye_ACK = "GWarBattleSkillMagicEye_ACK";
		private const string RmiName_GWarBattleSkillMeteo_ACK = "GWarBattleSkillMeteo_ACK";
		private const string RmiName_GWarLoginDualConnect_NOT = "GWarLoginDualConnect_NOT";
		private const string RmiName_GWarUnitSelect_ACK = "GWarUnitSelect_ACK";
		private const string RmiName_GWarStatusBoard_ACK = "GWarStatusBoard_ACK";
		private const string RmiName_GWarSkirmishEnemyList_ACK = "GWarSkirmishEnemyList_ACK";
		private const string RmiName_GWarSkirmishStart_ACK = "GWarSkirmishStart_ACK";
		private const string RmiName_GWarSkirmishFinish_ACK = "GWarSkirmishFinish_ACK";
		private const string RmiName_GWarSkirmishRecord_ACK = "GWarSkirmishRecord_ACK";
		private const string RmiName_GWarSkirmishReplayGet_ACK = "GWarSkirmishReplayGet_ACK";
		private const string RmiName_GWarAllChat_NOT = "GWarAllChat_NOT";
		private const string RmiName_GWarBattleSkillKnockback_NOT = "GWarBattleSkillKnockback_NOT";
		private const string RmiName_GWarBattleSkillKnockback_ACK = "GWarBattleSkillKnockback_ACK";
		private const string RmiName_First = RmiName_GWarLogin_ACK;

		/// <summary>
		/// Profiling hook run after a handler returns, and only when enableStubProfiling is set. It
		/// starts as an empty anonymous method so the call in each case always has a target.
		/// Assigning null to this public field would make that call throw NullReferenceException
		/// once profiling is on.
		/// </summary>
		public Nettention.Proud.RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = delegate(Nettention.Proud.AfterRmiSummary summary){};
		/// <summary>
		/// Profiling hook run before the handler. It also runs before the start time is taken, so
		/// time spent inside this hook is not counted in the elapsedTime of the matching
		/// AfterRmiSummary. It has the same empty default and the same null rule as
		/// AfterRmiInvocation.
		/// </summary>
		public Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate(Nettention.Proud.BeforeRmiSummary summary){};

		/// <summary>
		/// Each message has a pair: a delegate type and a public field of that type. After remote
		/// and rmiContext, the type's parameters mirror the wire fields in the order the case reads
		/// them. The bool result only decides whether the not-implemented warning is raised; it
		/// never changes what ProcessReceivedMessage returns.
		/// </summary>
		public delegate bool GWarLogin_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, List<byte> jInfo);
		/// <summary>
		/// The default handler returns false. Until a real handler is assigned, every GWarLogin_ACK
		/// that arrives is fully decoded and then reported through
		/// core.ShowNotImplementedRmiWarning. A replacement should return true once it has handled
		/// the call. jInfo is the List&lt;byte&gt; produced by JP2P.JMarshaler.
		/// </summary>
		public GWarLogin_ACKDelegate GWarLogin_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, List<byte> jInfo){ return false; };
		public delegate bool GWarMatchApply_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, int nGuildDonatePoint);
		/// <summary>
		/// These are ordinary delegate fields, so += chains several handlers and all of them run in
		/// order. Only the last one's bool reaches the warning check. Example: default lambda
		/// (false) followed by a handler returning true yields true and no warning; the reverse
		/// order yields false and a warning.
		/// </summary>
		public GWarMatchApply_ACKDelegate GWarMatchApply_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, int nGuildDonatePoint){ return false; };
		/// <summary>
		/// This is the widest message: nRet, the byte byBuffIdx, then eight ints, in the order the
		/// case reads them. Adding or reordering a parameter means changing this signature, the
		/// default lambda on the next line, the reads, the trace text and the call together.
		/// </summary>
		public delegate bool GWarBuffDonate_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, byte byBuffIdx, int nCurGWarDonate, int nCurUserDonate, int nCurGold, int nCurGPoint, int nBuffDonate1, int nBuffDonate2, int nBuffDonate3, int nBuffDonate4);
		public GWarBuffDonate_ACKDelegate GWarBuffDonate_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, byte byBuffIdx, int nCurGWarDonate, int nCurUserDonate, int nCurGold, int nCurGPoint, int nBuffDonate1, int nBuffDonate2, int nBuffDonate3, int nBuffDonate4){ return false; };
		public delegate bool GWarMatchCancel_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, int nGuildDonatePoint);
		public GWarMatchCancel_ACKDelegate GWarMatchCancel_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, int nGuildDonatePoint){ return false; };
		public delegate bool GWarBattleJoin_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, List<byte> jInfo);
		public GWarBattleJoin_ACKDelegate GWarBattleJoin_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleJoin_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattleJoin_NOTDelegate GWarBattleJoin_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleMove_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattleMove_NOTDelegate GWarBattleMove_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		/// <summary>
		/// nAdminHostID arrives as a plain int, not as a Nettention.Proud.HostID, and is passed to
		/// the handler unconverted.
		/// </summary>
		public delegate bool GWarBattlePVPStart_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRoomUID, List<byte> jTargetInfo, int nAdminHostID);
		public GWarBattlePVPStart_NOTDelegate GWarBattlePVPStart_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRoomUID, List<byte> jTargetInfo, int nAdminHostID){ return false; };
		/// <summary>
		/// bWin is read by the Proud Marshaler as a bool before the byte list, matching this
		/// parameter order.
		/// </summary>
		public delegate bool GWarBattlePVPFinish_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , bool bWin, List<byte> jInfo);
		public GWarBattlePVPFinish_NOTDelegate GWarBattlePVPFinish_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bWin, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleSkillMagicEye_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattleSkillMagicEye_NOTDelegate GWarBattleSkillMagicEye_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		/// <summary>
		/// Positions and team are single bytes, so each value the handler receives lies in 0 to 255
		/// as sent.
		/// </summary>
		public delegate bool GWarBattleSkillMeteo_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , byte byPosX, byte byPosY, byte byTeam);
		public GWarBattleSkillMeteo_NOTDelegate GWarBattleSkillMeteo_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, byte byPosX, byte byPosY, byte byTeam){ return false; };
		public delegate bool GWarBattleFinish_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , byte byResult, List<byte> jInfo);
		public GWarBattleFinish_NOTDelegate GWarBattleFinish_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, byte byResult, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleLeave_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet);
		public GWarBattleLeave_ACKDelegate GWarBattleLeave_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet){ return false; };
		/// <summary>
		/// The team byte comes first here. In the meteor and knockback notices the team byte comes
		/// last, so these signatures are not interchangeable.
		/// </summary>
		public delegate bool GWarBattleLeave_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , byte byTeam, int nAccountUID, byte byPosX, byte byPosY);
		public GWarBattleLeave_NOTDelegate GWarBattleLeave_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, byte byTeam, int nAccountUID, byte byPosX, byte byPosY){ return false; };
		public delegate bool GWarBattlePVPFinishUserUpdate_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattlePVPFinishUserUpdate_NOTDelegate GWarBattlePVPFinishUserUpdate_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleScore_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRedScore, int nBlueScore);
		public GWarBattleScore_NOTDelegate GWarBattleScore_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRedScore, int nBlueScore){ return false; };
		public delegate bool GWarBattleSkillMagicEyeFinish_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattleSkillMagicEyeFinish_NOTDelegate GWarBattleSkillMagicEyeFinish_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		public delegate bool GWarBattleSkillSoldierRecovery_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , List<byte> jInfo);
		public GWarBattleSkillSoldierRecovery_NOTDelegate GWarBattleSkillSoldierRecovery_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, List<byte> jInfo){ return false; };
		public delegate bool GWarBattlePing_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , byte byPosX, byte byPosY);
		public GWarBattlePing_NOTDelegate GWarBattlePing_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, byte byPosX, byte byPosY){ return false; };
		public delegate bool GWarBattleSkillHaste_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet);
		public GWarBattleSkillHaste_ACKDelegate GWarBattleSkillHaste_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet){ return false; };
		public delegate bool GWarUserHistory_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, List<byte> jInfo);
		public GWarUserHistory_ACKDelegate GWarUserHistory_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, List<byte> jInfo){ return false; };
		/// <summary>
		/// This delegate has no payload parameters. The handler learns only who sent the message
		/// and how it arrived, through remote and rmiContext.
		/// </summary>
		public delegate bool GWarBattlePVPAllLoadingFinish_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext );
		public GWarBattlePVPAllLoadingFinish_NOTDelegate GWarBattlePVPAllLoadingFinish_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext){ return false; };
		public delegate bool GWarBattleSkillMagicEye_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, int nCooltime);
		public GWarBattleSkillMagicEye_ACKDelegate GWarBattleSkillMagicEye_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, int nCooltime){ return false; };
		public delegate bool GWarBattleSkillMeteo_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, int nCooltime);
		public GWarBattleSkillMeteo_ACKDelegate GWarBattleSkillMeteo_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, int nCooltime){ return false; };
		public delegate bool GWarLoginDualConnect_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext );
		public GWarLoginDualConnect_NOTDelegate GWarLoginDualConnect_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext){ return false; };
		/// <summary>
		/// JEventBuff parameters come from the JEventBuff overload of JP2P.JMarshaler.Read, unlike
		/// the List&lt;byte&gt; fields earlier in the class. The rest of the contract, including
		/// the default false result, is unchanged.
		/// </summary>
		public delegate bool GWarUnitSelect_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public GWarUnitSelect_ACKDelegate GWarUnitSelect_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarStatusBoard_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , JEvtSys.JEventBuff jBuff);
		public GWarStatusBoard_ACKDelegate GWarStatusBoard_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarSkirmishEnemyList_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public GWarSkirmishEnemyList_ACKDelegate GWarSkirmishEnemyList_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, JEvtSys.JEventBuff jBuff){ return false; };
		/// <summary>
		/// byPlayCnt is a single byte, so any count it carries is limited to 0 through 255.
		/// </summary>
		public delegate bool GWarSkirmishStart_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, byte byPlayCnt);
		public GWarSkirmishStart_ACKDelegate GWarSkirmishStart_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, byte byPlayCnt){ return false; };
		public delegate bool GWarSkirmishFinish_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public GWarSkirmishFinish_ACKDelegate GWarSkirmishFinish_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarSkirmishRecord_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public GWarSkirmishRecord_ACKDelegate GWarSkirmishRecord_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarSkirmishReplayGet_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, JEvtSys.JEventBuff jBuff);
		public GWarSkirmishReplayGet_ACKDelegate GWarSkirmishReplayGet_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarAllChat_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , JEvtSys.JEventBuff jBuff);
		public GWarAllChat_NOTDelegate GWarAllChat_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff jBuff){ return false; };
		public delegate bool GWarBattleSkillKnockback_NOTDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , byte byPosX, byte byPosY, byte byTeam);
		public GWarBattleSkillKnockback_NOTDelegate GWarBattleSkillKnockback_NOT = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, byte byPosX, byte byPosY, byte byTeam){ return false; };
		public delegate bool GWarBattleSkillKnockback_ACKDelegate( Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext , int nRet, int nCooltime);
		public GWarBattleSkillKnockback_ACKDelegate GWarBattleSkillKnockback_ACK = delegate(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nRet, int nCooltime){ return false; };

		/// <summary>
		/// This is the entry point for one received message. It returns true when the RmiID matched
		/// a case and that case invoked its handler, whatever the handler returned. It returns
		/// false, with the read offset put back, when the ID cannot be read or matches no case.
		/// hostTag is passed through untouched into the RmiContext and both profiling summaries.
		/// </summary>
		public override bool ProcessReceivedMessage( Nettention.Proud.ReceivedMessage pa, object hostTag )
		{
			// remote becomes the handler's first argument and the summaries' hostID. The context's
			// sentFrom is read from the same property, so both carry the same value.
			Nettention.Proud.HostID remote = pa.RemoteHostID;
			// A message whose sender is HostID_None only triggers a warning. It is still
			// dispatched below, and its handler receives HostID_None as remote.
			if (remote == Nettention.Proud.HostID.HostID_None)
				ShowUnknownHostIDWarning(remote);

			// The message is read in place, and each parameter read advances its ReadOffset.
			// Saving the starting offset first lets both failure paths undo whatever reading this
			// method did.
			Nettention.Proud.Message __msg = pa.ReadOnlyMessage;
			int __msgOffset = __msg.ReadOffset;
			Nettention.Proud.RmiID __id;
			// If even the RmiID cannot be read, the offset returns to the saved value and false is
			// returned before any case runs. In that case no handler, trace or hook sees the
			// message.
			if(!__msg.Read(out __id))
			{
				__msg.ReadOffset = __msgOffset;
				return false;
			}

			// Cases are keyed on Common RmiID values cast to the Proud RmiID type. Each case is
			// self-contained and ends in break, so no case falls into the next.
			switch(__id)
			{
			// Every case follows the same shape. It builds an RmiContext, reads parameters in wire
			// order, runs PostCheckReadMessage, optionally traces, and optionally calls
			// BeforeRmiInvocation. It then times the handler, warns if the handler returned false,
			// optionally calls AfterRmiInvocation, and breaks. Case labels must be compile-time
			// constants, and two equal Common values would fail to compile as duplicate labels.
			case (Nettention.Proud.RmiID)Common.GWarLogin_ACK:
				{
					// A new context is built for each message from the ReceivedMessage: the
					// sender, the relayed flag, the caller's hostTag, and the encrypt and compress
					// modes the message arrived with. Handlers get this object rather than pa
					// itself.
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					// The int comes first on the wire. Reading the list first would take its bytes
					// from the int's position and misalign every value after it.
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					List<byte> par_jInfo;
					// The list goes through JP2P.JMarshaler rather than the Proud Marshaler used
					// for the int. Both readers work on the same message and advance the same
					// offset, one after the other.
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					// This runs only after the last parameter is read, with the message name as
					// its label, so it sees the offset where decoding stopped.
					core.PostCheckReadMessage(__msg, RmiName_GWarLogin_ACK);

					// Trace text is built only when the flag is on, so no strings are created
					// otherwise. Each value is followed by a comma, including the last.
					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						// List<byte> does not override ToString, so this part of the trace holds
						// the list's type name, not its bytes.
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarLogin_ACK, __text);
					}

					// The before-summary carries the ID, name, sender and hostTag but no timing,
					// since the handler has not run yet.
					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarLogin_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					// The start time in milliseconds is taken even when profiling is off. It is
					// used only for elapsedTime below.
					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler runs synchronously on the thread that called
					// ProcessReceivedMessage. If it throws, the exception leaves this method and
					// the AfterRmiInvocation call below is skipped.
					bool __ret = GWarLogin_ACK( remote,__rmiContext, par_nRet, par_jInfo );
					// A false result, which is what the default lambda returns, only causes this
					// warning. The case still breaks and the method still returns true.
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarLogin_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarLogin_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						// elapsedTime covers the handler call and, when the handler returned
						// false, the warning as well. Example: a start of 5000 ms and an end of
						// 5012 ms give 12. At millisecond resolution, a handler faster than one
						// millisecond can report 0.
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					// break leaves the switch for the shared return true after it.
					break;
				}
			// Two ints follow the ID: the result code, then nGuildDonatePoint. With nRet 0 and
			// nGuildDonatePoint 150 and tracing on, the text passed to NotifyCallFromStub is
			// "0,150,".
			case (Nettention.Proud.RmiID)Common.GWarMatchApply_ACK:
				{
					// The braces around each case body give it its own scope. Without them, the
					// repeated locals such as __rmiContext, __ticks and __ret would clash, because
					// all sections of one switch share a single declaration space.
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					int par_nGuildDonatePoint;
					Nettention.Proud.Marshaler.Read(__msg, out par_nGuildDonatePoint);

					core.PostCheckReadMessage(__msg, RmiName_GWarMatchApply_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_nGuildDonatePoint.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarMatchApply_ACK, __text);
					}

					// Summary objects are allocated only when this flag is set. With it off, the
					// per-message cost is the context, the reads, the post-read check, one clock
					// read and the handler.
					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarMatchApply_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					// The clock is read after the trace and after BeforeRmiInvocation, so neither
					// the string building nor the hook is counted in elapsedTime.
					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarMatchApply_ACK( remote,__rmiContext, par_nRet, par_nGuildDonatePoint );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarMatchApply_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarMatchApply_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Ten fields are read in fixed order: nRet, the byte byBuffIdx, then nCurGWarDonate,
			// nCurUserDonate, nCurGold, nCurGPoint and nBuffDonate1 through 4. The single byte
			// sits second, so if the sender wrote it with a different width, every later value
			// would shift.
			case (Nettention.Proud.RmiID)Common.GWarBuffDonate_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					byte par_byBuffIdx;
					Nettention.Proud.Marshaler.Read(__msg, out par_byBuffIdx);

					int par_nCurGWarDonate;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCurGWarDonate);

					int par_nCurUserDonate;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCurUserDonate);

					int par_nCurGold;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCurGold);

					int par_nCurGPoint;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCurGPoint);

					int par_nBuffDonate1;
					Nettention.Proud.Marshaler.Read(__msg, out par_nBuffDonate1);

					int par_nBuffDonate2;
					Nettention.Proud.Marshaler.Read(__msg, out par_nBuffDonate2);

					int par_nBuffDonate3;
					Nettention.Proud.Marshaler.Read(__msg, out par_nBuffDonate3);

					int par_nBuffDonate4;
					Nettention.Proud.Marshaler.Read(__msg, out par_nBuffDonate4);

					core.PostCheckReadMessage(__msg, RmiName_GWarBuffDonate_ACK);

					if(enableNotifyCallFromStub)
					{
						// Example: for nRet 0, byBuffIdx 2 and all eight ints equal to 10, the
						// text is "0,2,10,10,10,10,10,10,10,10,", which is ten comma-terminated
						// values in read order.
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_byBuffIdx.ToString() + ","; 
						__text += par_nCurGWarDonate.ToString() + ","; 
						__text += par_nCurUserDonate.ToString() + ","; 
						__text += par_nCurGold.ToString() + ","; 
						__text += par_nCurGPoint.ToString() + ","; 
						__text += par_nBuffDonate1.ToString() + ","; 
						__text += par_nBuffDonate2.ToString() + ","; 
						__text += par_nBuffDonate3.ToString() + ","; 
						__text += par_nBuffDonate4.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBuffDonate_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBuffDonate_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// Arguments are passed positionally in read order, and the four nBuffDonate
					// values stay in 1 to 4 order to match the delegate signature.
					bool __ret = GWarBuffDonate_ACK( remote,__rmiContext, par_nRet, par_byBuffIdx, par_nCurGWarDonate, par_nCurUserDonate, par_nCurGold, par_nCurGPoint, par_nBuffDonate1, par_nBuffDonate2, par_nBuffDonate3, par_nBuffDonate4 );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBuffDonate_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBuffDonate_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same two-int layout as GWarMatchApply_ACK but a distinct ID and
			// handler, so its trace and summaries carry its own name.
			case (Nettention.Proud.RmiID)Common.GWarMatchCancel_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					int par_nGuildDonatePoint;
					Nettention.Proud.Marshaler.Read(__msg, out par_nGuildDonatePoint);

					core.PostCheckReadMessage(__msg, RmiName_GWarMatchCancel_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_nGuildDonatePoint.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarMatchCancel_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarMatchCancel_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarMatchCancel_ACK( remote,__rmiContext, par_nRet, par_nGuildDonatePoint );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarMatchCancel_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarMatchCancel_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same layout as GWarLogin_ACK: an int result code, then a byte list read
			// by JP2P.JMarshaler.
			case (Nettention.Proud.RmiID)Common.GWarBattleJoin_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleJoin_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleJoin_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleJoin_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleJoin_ACK( remote,__rmiContext, par_nRet, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleJoin_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleJoin_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Only a byte list follows the ID. GWarBattleMove_NOT,
			// GWarBattlePVPFinishUserUpdate_NOT, GWarBattleSkillMagicEye_NOT,
			// GWarBattleSkillMagicEyeFinish_NOT and GWarBattleSkillSoldierRecovery_NOT share this
			// layout, but each calls its own handler.
			case (Nettention.Proud.RmiID)Common.GWarBattleJoin_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleJoin_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleJoin_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleJoin_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler receives the same List<byte> instance the reader produced. The
					// stub keeps no reference to it once this case ends.
					bool __ret = GWarBattleJoin_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleJoin_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleJoin_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattleMove_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleMove_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleMove_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleMove_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleMove_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleMove_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleMove_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Three fields with the list in the middle: nRoomUID, jTargetInfo, then nAdminHostID.
			// The two readers alternate on one message, so the list reader must consume exactly
			// the list's bytes for the final int to be read from the right place.
			case (Nettention.Proud.RmiID)Common.GWarBattlePVPStart_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRoomUID;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRoomUID);

					List<byte> par_jTargetInfo;
					JP2P.JMarshaler.Read(__msg, out par_jTargetInfo);

					int par_nAdminHostID;
					// This value is read as an int and passed on as an int; no HostID conversion
					// happens anywhere in this stub.
					Nettention.Proud.Marshaler.Read(__msg, out par_nAdminHostID);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattlePVPStart_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRoomUID.ToString() + ","; 
						__text += par_jTargetInfo.ToString() + ","; 
						__text += par_nAdminHostID.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattlePVPStart_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattlePVPStart_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattlePVPStart_NOT( remote,__rmiContext, par_nRoomUID, par_jTargetInfo, par_nAdminHostID );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPStart_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattlePVPStart_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// A bool read by the Proud Marshaler, then a byte list. In the trace, bWin appears as
			// True or False, the .NET text for a bool.
			case (Nettention.Proud.RmiID)Common.GWarBattlePVPFinish_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					bool par_bWin;
					Nettention.Proud.Marshaler.Read(__msg, out par_bWin);

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattlePVPFinish_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_bWin.ToString() + ","; 
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattlePVPFinish_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattlePVPFinish_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattlePVPFinish_NOT( remote,__rmiContext, par_bWin, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPFinish_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattlePVPFinish_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillMagicEye_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillMagicEye_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillMagicEye_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillMagicEye_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillMagicEye_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillMagicEye_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillMagicEye_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Three bytes in the order byPosX, byPosY, byTeam. GWarBattleSkillKnockback_NOT uses
			// the same three-byte layout.
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillMeteo_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					byte par_byPosX;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosX);

					byte par_byPosY;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosY);

					byte par_byTeam;
					Nettention.Proud.Marshaler.Read(__msg, out par_byTeam);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillMeteo_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// Example: byPosX 3, byPosY 7 and byTeam 1 give the trace text "3,7,1,".
						__text += par_byPosX.ToString() + ","; 
						__text += par_byPosY.ToString() + ","; 
						__text += par_byTeam.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillMeteo_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillMeteo_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillMeteo_NOT( remote,__rmiContext, par_byPosX, par_byPosY, par_byTeam );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillMeteo_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillMeteo_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// byResult is read as a byte, then a byte list. The stub passes byResult through
			// without interpreting it.
			case (Nettention.Proud.RmiID)Common.GWarBattleFinish_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					byte par_byResult;
					Nettention.Proud.Marshaler.Read(__msg, out par_byResult);

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleFinish_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_byResult.ToString() + ","; 
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleFinish_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleFinish_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleFinish_NOT( remote,__rmiContext, par_byResult, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleFinish_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleFinish_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Only the int result code follows the ID. GWarBattleSkillHaste_ACK has the same
			// one-int layout.
			case (Nettention.Proud.RmiID)Common.GWarBattleLeave_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleLeave_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleLeave_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleLeave_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleLeave_ACK( remote,__rmiContext, par_nRet );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleLeave_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleLeave_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// The widths are mixed: byte byTeam, int nAccountUID, then bytes byPosX and byPosY.
			// Team comes first here but last in the meteor and knockback notices, so a read block
			// copied between those cases would misplace fields.
			case (Nettention.Proud.RmiID)Common.GWarBattleLeave_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					byte par_byTeam;
					Nettention.Proud.Marshaler.Read(__msg, out par_byTeam);

					int par_nAccountUID;
					Nettention.Proud.Marshaler.Read(__msg, out par_nAccountUID);

					byte par_byPosX;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosX);

					byte par_byPosY;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosY);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleLeave_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_byTeam.ToString() + ","; 
						__text += par_nAccountUID.ToString() + ","; 
						__text += par_byPosX.ToString() + ","; 
						__text += par_byPosY.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleLeave_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleLeave_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The call passes team first, following the read order, and the delegate
					// signature repeats that order.
					bool __ret = GWarBattleLeave_NOT( remote,__rmiContext, par_byTeam, par_nAccountUID, par_byPosX, par_byPosY );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleLeave_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleLeave_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattlePVPFinishUserUpdate_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattlePVPFinishUserUpdate_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattlePVPFinishUserUpdate_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattlePVPFinishUserUpdate_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattlePVPFinishUserUpdate_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPFinishUserUpdate_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattlePVPFinishUserUpdate_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Two ints, red then blue. The stub does not compare them; red 3 and blue 5 are traced
			// as "3,5," and passed on in that order.
			case (Nettention.Proud.RmiID)Common.GWarBattleScore_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRedScore;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRedScore);

					int par_nBlueScore;
					Nettention.Proud.Marshaler.Read(__msg, out par_nBlueScore);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleScore_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRedScore.ToString() + ","; 
						__text += par_nBlueScore.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleScore_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleScore_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleScore_NOT( remote,__rmiContext, par_nRedScore, par_nBlueScore );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleScore_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleScore_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillMagicEyeFinish_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillMagicEyeFinish_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillMagicEyeFinish_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillMagicEyeFinish_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillMagicEyeFinish_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillMagicEyeFinish_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillMagicEyeFinish_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillSoldierRecovery_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillSoldierRecovery_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillSoldierRecovery_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillSoldierRecovery_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillSoldierRecovery_NOT( remote,__rmiContext, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillSoldierRecovery_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillSoldierRecovery_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Two bytes, X then Y, with no team field, unlike the three-byte skill notices.
			case (Nettention.Proud.RmiID)Common.GWarBattlePing_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					byte par_byPosX;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosX);

					byte par_byPosY;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosY);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattlePing_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_byPosX.ToString() + ","; 
						__text += par_byPosY.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattlePing_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattlePing_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattlePing_NOT( remote,__rmiContext, par_byPosX, par_byPosY );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePing_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattlePing_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// A single int result code, the same layout as GWarBattleLeave_ACK.
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillHaste_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillHaste_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillHaste_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillHaste_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillHaste_ACK( remote,__rmiContext, par_nRet );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillHaste_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillHaste_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// An int result code then a byte list, the same layout as GWarLogin_ACK and
			// GWarBattleJoin_ACK.
			case (Nettention.Proud.RmiID)Common.GWarUserHistory_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					List<byte> par_jInfo;
					JP2P.JMarshaler.Read(__msg, out par_jInfo);

					core.PostCheckReadMessage(__msg, RmiName_GWarUserHistory_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jInfo.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarUserHistory_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarUserHistory_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarUserHistory_ACK( remote,__rmiContext, par_nRet, par_jInfo );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarUserHistory_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarUserHistory_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This message has no parameters. The case goes straight from building the context to
			// PostCheckReadMessage, which then runs with the offset just past the RmiID.
			case (Nettention.Proud.RmiID)Common.GWarBattlePVPAllLoadingFinish_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					core.PostCheckReadMessage(__msg, RmiName_GWarBattlePVPAllLoadingFinish_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						// Nothing is appended, so the trace text stays empty for a parameterless
						// message.
						NotifyCallFromStub(__id, RmiName_GWarBattlePVPAllLoadingFinish_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattlePVPAllLoadingFinish_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					// The handler is called with only remote and the context.
					bool __ret = GWarBattlePVPAllLoadingFinish_NOT( remote,__rmiContext );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattlePVPAllLoadingFinish_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattlePVPAllLoadingFinish_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// A result code then nCooltime as two ints; GWarBattleSkillMeteo_ACK and
			// GWarBattleSkillKnockback_ACK share the layout. nCooltime is passed on unconverted,
			// so its unit is whatever the sender writes.
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillMagicEye_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					int par_nCooltime;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCooltime);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillMagicEye_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_nCooltime.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillMagicEye_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillMagicEye_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillMagicEye_ACK( remote,__rmiContext, par_nRet, par_nCooltime );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillMagicEye_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillMagicEye_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillMeteo_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					int par_nCooltime;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCooltime);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillMeteo_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_nCooltime.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillMeteo_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillMeteo_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillMeteo_ACK( remote,__rmiContext, par_nRet, par_nCooltime );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillMeteo_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillMeteo_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This is another parameterless notice. It differs from
			// GWarBattlePVPAllLoadingFinish_NOT only by its ID, name and handler.
			case (Nettention.Proud.RmiID)Common.GWarLoginDualConnect_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					core.PostCheckReadMessage(__msg, RmiName_GWarLoginDualConnect_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						NotifyCallFromStub(__id, RmiName_GWarLoginDualConnect_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarLoginDualConnect_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarLoginDualConnect_NOT( remote,__rmiContext );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarLoginDualConnect_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarLoginDualConnect_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// An int result code, then a JEventBuff read through the JEventBuff overload of
			// JP2P.JMarshaler.Read. The trace text for the buffer comes from JEventBuff's own
			// ToString.
			case (Nettention.Proud.RmiID)Common.GWarUnitSelect_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarUnitSelect_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarUnitSelect_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarUnitSelect_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarUnitSelect_ACK( remote,__rmiContext, par_nRet, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarUnitSelect_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarUnitSelect_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Only a JEventBuff follows the ID, with no result code. GWarAllChat_NOT has the same
			// layout.
			case (Nettention.Proud.RmiID)Common.GWarStatusBoard_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarStatusBoard_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarStatusBoard_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarStatusBoard_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarStatusBoard_ACK( remote,__rmiContext, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarStatusBoard_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarStatusBoard_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// A result code plus a JEventBuff. GWarUnitSelect_ACK, GWarSkirmishFinish_ACK,
			// GWarSkirmishRecord_ACK and GWarSkirmishReplayGet_ACK read the same two fields in the
			// same order.
			case (Nettention.Proud.RmiID)Common.GWarSkirmishEnemyList_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarSkirmishEnemyList_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarSkirmishEnemyList_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarSkirmishEnemyList_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarSkirmishEnemyList_ACK( remote,__rmiContext, par_nRet, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishEnemyList_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarSkirmishEnemyList_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// A result code then byPlayCnt as one byte. This is the only case that pairs an int
			// with a single byte.
			case (Nettention.Proud.RmiID)Common.GWarSkirmishStart_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					byte par_byPlayCnt;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPlayCnt);

					core.PostCheckReadMessage(__msg, RmiName_GWarSkirmishStart_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_byPlayCnt.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarSkirmishStart_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarSkirmishStart_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarSkirmishStart_ACK( remote,__rmiContext, par_nRet, par_byPlayCnt );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishStart_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarSkirmishStart_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same result-code-plus-JEventBuff layout as GWarSkirmishEnemyList_ACK,
			// with its own handler and name.
			case (Nettention.Proud.RmiID)Common.GWarSkirmishFinish_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarSkirmishFinish_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarSkirmishFinish_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarSkirmishFinish_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarSkirmishFinish_ACK( remote,__rmiContext, par_nRet, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishFinish_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarSkirmishFinish_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same two-field layout again. The buffer reaches the handler exactly as
			// JP2P.JMarshaler produced it.
			case (Nettention.Proud.RmiID)Common.GWarSkirmishRecord_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarSkirmishRecord_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarSkirmishRecord_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarSkirmishRecord_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarSkirmishRecord_ACK( remote,__rmiContext, par_nRet, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishRecord_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarSkirmishRecord_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same two-field layout. The stub reads nothing beyond the buffer, so any
			// data after it is left to PostCheckReadMessage.
			case (Nettention.Proud.RmiID)Common.GWarSkirmishReplayGet_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarSkirmishReplayGet_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarSkirmishReplayGet_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarSkirmishReplayGet_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarSkirmishReplayGet_ACK( remote,__rmiContext, par_nRet, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarSkirmishReplayGet_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarSkirmishReplayGet_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Only a JEventBuff follows the ID, as in GWarStatusBoard_ACK. The buffer is passed
			// through without inspection.
			case (Nettention.Proud.RmiID)Common.GWarAllChat_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					JEvtSys.JEventBuff par_jBuff;
					JP2P.JMarshaler.Read(__msg, out par_jBuff);

					core.PostCheckReadMessage(__msg, RmiName_GWarAllChat_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_jBuff.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarAllChat_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarAllChat_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarAllChat_NOT( remote,__rmiContext, par_jBuff );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarAllChat_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarAllChat_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This has the same three-byte layout as GWarBattleSkillMeteo_NOT: X, then Y, then
			// team.
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillKnockback_NOT:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					byte par_byPosX;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosX);

					byte par_byPosY;
					Nettention.Proud.Marshaler.Read(__msg, out par_byPosY);

					byte par_byTeam;
					Nettention.Proud.Marshaler.Read(__msg, out par_byTeam);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillKnockback_NOT);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_byPosX.ToString() + ","; 
						__text += par_byPosY.ToString() + ","; 
						__text += par_byTeam.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillKnockback_NOT, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillKnockback_NOT;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillKnockback_NOT( remote,__rmiContext, par_byPosX, par_byPosY, par_byTeam );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillKnockback_NOT);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillKnockback_NOT;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// This is the last case: a result code and nCooltime as two ints, as in the other
			// skill acknowledgements.
			case (Nettention.Proud.RmiID)Common.GWarBattleSkillKnockback_ACK:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					__rmiContext.encryptMode = pa.EncryptMode;
					__rmiContext.compressMode = pa.CompressMode;

					int par_nRet;
					Nettention.Proud.Marshaler.Read(__msg, out par_nRet);

					int par_nCooltime;
					Nettention.Proud.Marshaler.Read(__msg, out par_nCooltime);

					core.PostCheckReadMessage(__msg, RmiName_GWarBattleSkillKnockback_ACK);

					if(enableNotifyCallFromStub)
					{
						string __text = string.Empty;
						__text += par_nRet.ToString() + ","; 
						__text += par_nCooltime.ToString() + ",";
						NotifyCallFromStub(__id, RmiName_GWarBattleSkillKnockback_ACK, __text);
					}

					if( enableStubProfiling )
					{
						BeforeRmiSummary bs = new BeforeRmiSummary();
						bs.rmiID = __id;
						bs.rmiName = RmiName_GWarBattleSkillKnockback_ACK;
						bs.hostID = remote;
						bs.hostTag = hostTag;
						BeforeRmiInvocation(bs);
					}

					long __ticks = Nettention.Proud.PreciseCurrentTime.GetTimeMs();
					bool __ret = GWarBattleSkillKnockback_ACK( remote,__rmiContext, par_nRet, par_nCooltime );
					if(!__ret)
						core.ShowNotImplementedRmiWarning(RmiName_GWarBattleSkillKnockback_ACK);

					if( enableStubProfiling )
					{
						AfterRmiSummary af = new AfterRmiSummary();
						af.rmiID = __id;
						af.rmiName = RmiName_GWarBattleSkillKnockback_ACK;
						af.hostID = remote;
						af.hostTag = hostTag;
						af.elapsedTime = Nettention.Proud.PreciseCurrentTime.GetTimeMs() - __ticks;
						AfterRmiInvocation(af);
					}
					break;
				}
			// Any ID that matches no case lands here.
			default:
				// Rewinding to the offset saved before the ID was read leaves the message as it
				// arrived, and false tells the caller this stub did not handle it.
				__msg.ReadOffset = __msgOffset;
				return false;
			}
			// This is reached only through a case's break, so true means a matching case decoded
			// the message and called its handler, regardless of the handler's own bool.
			return true;
		}

		/// <summary>
		/// Reports Common.RmiIDList as this stub's ID list. The case labels above also come from
		/// Common, so both the list and the switch depend on the values defined there.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
	} // Stub
} // namespace GuildS2C

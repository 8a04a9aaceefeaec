/*
 * Declares the message IDs for the GuildC2S channel: twenty values, 7001 to 7020. Each ID also has
 * an alias prefixed RmiID_ holding the same value. RmiIDList collects the twenty base IDs in
 * numeric order; the range doesn't overlap the 8001 to 8003 IDs used by GuildC2C.
 */
using Nettention.Proud;


namespace GuildC2S
{
	/// <summary>
	/// A sender and a receiver must agree on every value here for messages to be matched to the
	/// right handler.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// IDs run in steps of one from 7001, in the order they appear, ending at 7020.
		/// </summary>
		public const RmiID GWarLogin_REQ = (RmiID)7001;
		public const RmiID GWarMatchApply_REQ = (RmiID)7002;
		public const RmiID GWarBuffDonate_REQ = (RmiID)7003;
		public const RmiID GWarMatchCancel_REQ = (RmiID)7004;
		public const RmiID GWarBattleJoin_REQ = (RmiID)7005;
		public const RmiID GWarBattleMove_REQ = (RmiID)7006;
		public const RmiID GWarBattlePVPFinish_REQ = (RmiID)7007;
		public const RmiID GWarBattleSkillCast_REQ = (RmiID)7008;
		public const RmiID GWarBattleLeave_REQ = (RmiID)7009;
		public const RmiID GWarUserHistory_REQ = (RmiID)7010;
		public const RmiID GWarBattlePVPLoadingFinish_NOT = (RmiID)7011;
		public const RmiID HeartBeat_NOT = (RmiID)7012;
		public const RmiID GWarUnitSelect_REQ = (RmiID)7013;
		public const RmiID GWarStatusBoard_REQ = (RmiID)7014;
		public const RmiID GWarSkirmishEnemyList_REQ = (RmiID)7015;
		public const RmiID GWarSkirmishStart_REQ = (RmiID)7016;
		public const RmiID GWarSkirmishFinish_REQ = (RmiID)7017;
		public const RmiID GWarSkirmishRecord_REQ = (RmiID)7018;
		public const RmiID GWarSkirmishReplayGet_REQ = (RmiID)7019;
		public const RmiID GWarAllChat_REQ = (RmiID)7020;
		/// <summary>
		/// Each alias is the same constant under a second name, so a switch can't list both an ID
		/// and its alias without a duplicate case.
		/// </summary>
		public const RmiID RmiID_GWarLogin_REQ = GWarLogin_REQ;
		public const RmiID RmiID_GWarMatchApply_REQ = GWarMatchApply_REQ;
		public const RmiID RmiID_GWarBuffDonate_REQ = GWarBuffDonate_REQ;
		public const RmiID RmiID_GWarMatchCancel_REQ = GWarMatchCancel_REQ;
		public const RmiID RmiID_GWarBattleJoin_REQ = GWarBattleJoin_REQ;
		public const RmiID RmiID_GWarBattleMove_REQ = GWarBattleMove_REQ;
		public const RmiID RmiID_GWarBattlePVPFinish_REQ = GWarBattlePVPFinish_REQ;
		public const RmiID RmiID_GWarBattleSkillCast_REQ = GWarBattleSkillCast_REQ;
		public const RmiID RmiID_GWarBattleLeave_REQ = GWarBattleLeave_REQ;
		public const RmiID RmiID_GWarUserHistory_REQ = GWarUserHistory_REQ;
		public const RmiID RmiID_GWarBattlePVPLoadingFinish_NOT = GWarBattlePVPLoadingFinish_NOT;
		public const RmiID RmiID_HeartBeat_NOT = HeartBeat_NOT;
		public const RmiID RmiID_GWarUnitSelect_REQ = GWarUnitSelect_REQ;
		public const RmiID RmiID_GWarStatusBoard_REQ = GWarStatusBoard_REQ;
		public const RmiID RmiID_GWarSkirmishEnemyList_REQ = GWarSkirmishEnemyList_REQ;
		public const RmiID RmiID_GWarSkirmishStart_REQ = GWarSkirmishStart_REQ;
		public const RmiID RmiID_GWarSkirmishFinish_REQ = GWarSkirmishFinish_REQ;
		public const RmiID RmiID_GWarSkirmishRecord_REQ = GWarSkirmishRecord_REQ;
		public const RmiID RmiID_GWarSkirmishReplayGet_REQ = GWarSkirmishReplayGet_REQ;
		public const RmiID RmiID_GWarAllChat_REQ = GWarAllChat_REQ;
		/// <summary>
		/// The list holds only the base names, one entry per ID, so a new ID has to be added here
		/// as well or it won't be in the list.
		/// </summary>
		public static RmiID[] RmiIDList = new RmiID[] { GWarLogin_REQ, GWarMatchApply_REQ, GWarBuffDonate_REQ, GWarMatchCancel_REQ, GWarBattleJoin_REQ, GWarBattleMove_REQ, GWarBattlePVPFinish_REQ, GWarBattleSkillCast_REQ, GWarBattleLeave_REQ, GWarUserHistory_REQ, GWarBattlePVPLoadingFinish_NOT, HeartBeat_NOT, GWarUnitSelect_REQ, GWarStatusBoard_REQ, GWarSkirmishEnemyList_REQ, GWarSkirmishStart_REQ, GWarSkirmishFinish_REQ, GWarSkirmishRecord_REQ, GWarSkirmishReplayGet_REQ, GWarAllChat_REQ };
	}

}

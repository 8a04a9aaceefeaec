/*
 * Declares the numeric message identifiers for a set of guild-war remote calls as Proud RmiID
 * constants, and collects every one of them into a single static array. Each constant is an
 * integer cast to RmiID, so sending and dispatching code can match against these names instead of
 * raw numbers. The array lets other code walk the whole set without naming each ID.
 */
using Nettention.Proud;

namespace GuildS2C
{
	/// <summary>
	/// 이 파일은 Nettention.Proud.NGG.exe가 marshaler.cs 파일들을 읽어 자동으로 만든 파일입니다.
	/// 즉 이 파일은 컴퓨터가 자동으로 만든 파일이며 당신이 고치면 안됩니다.
	/// 대신 marshaler.cs를 고치세요.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// IDs start at 6001 and rise by exactly one per constant through 6035 with no gaps; any
		/// new ID needs a value not already used here, since two constants sharing a number would
		/// be indistinguishable on receipt.
		/// </summary>
		public const RmiID GWarLogin_ACK = (RmiID)6001;
		public const RmiID GWarMatchApply_ACK = (RmiID)6002;
		public const RmiID GWarBuffDonate_ACK = (RmiID)6003;
		public const RmiID GWarMatchCancel_ACK = (RmiID)6004;
		public const RmiID GWarBattleJoin_ACK = (RmiID)6005;
		/// <summary>
		/// Because these are const, their values are copied into every assembly that references
		/// them at compile time, so renumbering one requires rebuilding those callers too.
		/// </summary>
		public const RmiID GWarBattleJoin_NOT = (RmiID)6006;
		public const RmiID GWarBattleMove_NOT = (RmiID)6007;
		public const RmiID GWarBattlePVPStart_NOT = (RmiID)6008;
		public const RmiID GWarBattlePVPFinish_NOT = (RmiID)6009;
		public const RmiID GWarBattleSkillMagicEye_NOT = (RmiID)6010;
		public const RmiID GWarBattleSkillMeteo_NOT = (RmiID)6011;
		public const RmiID GWarBattleFinish_NOT = (RmiID)6012;
		public const RmiID GWarBattleLeave_ACK = (RmiID)6013;
		public const RmiID GWarBattleLeave_NOT = (RmiID)6014;
		public const RmiID GWarBattlePVPFinishUserUpdate_NOT = (RmiID)6015;
		public const RmiID GWarBattleScore_NOT = (RmiID)6016;
		public const RmiID GWarBattleSkillMagicEyeFinish_NOT = (RmiID)6017;
		public const RmiID GWarBattleSkillSoldierRecovery_NOT = (RmiID)6018;
		public const RmiID GWarBattlePing_NOT = (RmiID)6019;
		public const RmiID GWarBattleSkillHaste_ACK = (RmiID)6020;
		public const RmiID GWarUserHistory_ACK = (RmiID)6021;
		public const RmiID GWarBattlePVPAllLoadingFinish_NOT = (RmiID)6022;
		/// <summary>
		/// The _NOT and _ACK forms of one skill get unrelated numbers (6010 and 6023 here), so
		/// related messages must be found by name rather than by nearby values.
		/// </summary>
		public const RmiID GWarBattleSkillMagicEye_ACK = (RmiID)6023;
		public const RmiID GWarBattleSkillMeteo_ACK = (RmiID)6024;
		public const RmiID GWarLoginDualConnect_NOT = (RmiID)6025;
		public const RmiID GWarUnitSelect_ACK = (RmiID)6026;
		public const RmiID GWarStatusBoard_ACK = (RmiID)6027;
		public const RmiID GWarSkirmishEnemyList_ACK = (RmiID)6028;
		public const RmiID GWarSkirmishStart_ACK = (RmiID)6029;
		public const RmiID GWarSkirmishFinish_ACK = (RmiID)6030;
		public const RmiID GWarSkirmishRecord_ACK = (RmiID)6031;
		public const RmiID GWarSkirmishReplayGet_ACK = (RmiID)6032;
		public const RmiID GWarAllChat_NOT = (RmiID)6033;
		public const RmiID GWarBattleSkillKnockback_NOT = (RmiID)6034;
		/// <summary>
		/// RmiIDList repeats the constants in this same numeric order, so index i holds 6001 + i;
		/// for example, index 34 holds this ID, 6035.
		/// </summary>
		public const RmiID GWarBattleSkillKnockback_ACK = (RmiID)6035;

		/// <summary>
		///  자동으로 만들어지는 Rmi ID의 배열. 
		/// </summary>
		public static RmiID[] RmiIDList = { /// @cond
			GWarLogin_ACK, 				GWarMatchApply_ACK, 				GWarBuffDonate_ACK, 				GWarMatchCancel_ACK, 				GWarBattleJoin_ACK, 				GWarBattleJoin_NOT, 				GWarBattleMove_NOT, 				GWarBattlePVPStart_NOT, 				GWarBattlePVPFinish_NOT, 				GWarBattleSkillMagicEye_NOT, 				GWarBattleSkillMeteo_NOT, 				GWarBattleFinish_NOT, 				GWarBattleLeave_ACK, 				GWarBattleLeave_NOT, 				GWarBattlePVPFinishUserUpdate_NOT, 				GWarBattleScore_NOT, 				GWarBattleSkillMagicEyeFinish_NOT, 				GWarBattleSkillSoldierRecovery_NOT, 				GWarBattlePing_NOT, 				GWarBattleSkillHaste_ACK, 				GWarUserHistory_ACK, 				GWarBattlePVPAllLoadingFinish_NOT, 				GWarBattleSkillMagicEye_ACK, 				GWarBattleSkillMeteo_ACK, 				GWarLoginDualConnect_NOT, 				GWarUnitSelect_ACK, 				GWarStatusBoard_ACK, 				GWarSkirmishEnemyList_ACK, 				GWarSkirmishStart_ACK, 				GWarSkirmishFinish_ACK, 				GWarSkirmishRecord_ACK, 				GWarSkirmishReplayGet_ACK, 				GWarAllChat_NOT, 				GWarBattleSkillKnockback_NOT, 				GWarBattleSkillKnockback_ACK, 			/// @endcond
		};
	}
}

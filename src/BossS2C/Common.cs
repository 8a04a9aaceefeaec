/*
 * Names the server-to-client boss RMI IDs 10001 to 10010 as constants and gathers them into
 * RmiIDList for the network module.
 */
namespace BossS2C
{
	using Nettention.Proud;

	/// <summary> The network module needs this class. You never have to use this class directly. </summary>
	public class Common
	{
		public const RmiID BossMatchResult_NOT = (RmiID)10001;
		public const RmiID BossRaidStart_NOT = (RmiID)10002;
		public const RmiID BossPartyLeave_NOT = (RmiID)10003;
		public const RmiID BossRaidFinish_ACK = (RmiID)10004;
		public const RmiID BossRaidRevial_ACK = (RmiID)10005;
		public const RmiID BossRaidRevial_NOT = (RmiID)10006;
		public const RmiID BossAllLoadingFinish_NOT = (RmiID)10007;
		public const RmiID BossMatchStart_ACK = (RmiID)10008;
		public const RmiID BossLoadingFinishError_ACK = (RmiID)10009;
		public const RmiID BossRaidAdminHostChange_NOT = (RmiID)10010;

		/// <summary>
		/// This array holds the same ten IDs as the constants above, in ascending order; a new
		/// constant needs its ID added here as well.
		/// </summary>
		public static RmiID[] RmiIDList = {(RmiID)10001,(RmiID)10002,(RmiID)10003,(RmiID)10004,(RmiID)10005,(RmiID)10006,(RmiID)10007,(RmiID)10008,(RmiID)10009,(RmiID)10010};
	}
}

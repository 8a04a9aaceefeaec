using Nettention.Proud;

namespace BossC2S
{
	/// <summary>
	/// Message numbers the client sends to the boss-raid server, 9001 to 9009 in the order Proxy
	/// and Stub use them.
	/// </summary>
	public class Common
	{
		public const RmiID BossMatchStart_REQ = (RmiID)9001;
		public const RmiID BossLeave_NOT = (RmiID)9002;
		public const RmiID BossRaidStart_REQ = (RmiID)9003;
		public const RmiID BossRaidFinish_REQ = (RmiID)9004;
		public const RmiID BossRaidRevial_REQ = (RmiID)9005;
		public const RmiID BossLoadingFinish_NOT = (RmiID)9006;
		public const RmiID BossRaidDie_NOT = (RmiID)9007;
		public const RmiID BossRaidFPS_NOT = (RmiID)9008;
		public const RmiID HeartBeat_NOT = (RmiID)9009;

		public static RmiID[] RmiIDList = new RmiID[] { BossMatchStart_REQ, BossLeave_NOT, BossRaidStart_REQ, BossRaidFinish_REQ, BossRaidRevial_REQ, BossLoadingFinish_NOT, BossRaidDie_NOT, BossRaidFPS_NOT, HeartBeat_NOT };
	}
}

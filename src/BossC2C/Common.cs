using Nettention.Proud;

namespace BossC2C
{
	/// <summary>
	/// Message numbers for the peer-to-peer boss-raid messages, the range after BossS2C's 10001 to
	/// 10010. Both peers must use the same numbers.
	/// </summary>
	public class Common
	{
		public const RmiID ReportControl = (RmiID)11001;
		public const RmiID BroadCastAction = (RmiID)11002;
		public const RmiID BroadCastAuto = (RmiID)11003;
		/// <summary>
		/// Both Proxy and Stub report this list. A new message number has to be added here as well
		/// as declared above.
		/// </summary>
		public static RmiID[] RmiIDList = new RmiID[] { ReportControl, BroadCastAction, BroadCastAuto };
	}
}

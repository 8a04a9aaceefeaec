using Nettention.Proud;

namespace C2C
{
	/// <summary>
	/// Message numbers of the peer-to-peer PVP messages (2001 to 2003, the values Proxy and Stub
	/// write and switch on). Both Proxy and Stub report this list.
	/// </summary>
	public class Common
	{
		public const RmiID ReportControl = (RmiID)2001;
		public const RmiID BroadCastAction = (RmiID)2002;
		public const RmiID BroadCastAuto = (RmiID)2003;

		public static RmiID[] RmiIDList = new RmiID[] { ReportControl, BroadCastAction, BroadCastAuto };
	}
}

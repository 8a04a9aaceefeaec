// Stand-in for the game server's account database: one account held in memory.
using JClass;

namespace Server
{
	/// <summary>
	/// One player. Data is the account exactly as AccountLogin_ACK sends it (units, items, money,
	/// story progress...); handlers change it as the real server would change its rows. A job that
	/// needs more state per player adds fields in its own file (partial class Account).
	/// </summary>
	public partial class Account
	{
		public JAccountInfo Data = new JAccountInfo();
		public string Mail = string.Empty;
		public byte LoginType;

		public int UID { get { return Data.m_nAccountUID; } }
		public string Nick { get { return Data.m_strNick; } }
	}
}

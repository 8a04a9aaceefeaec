// Stand-in for the game server: one request of JNetClient's protocol as a handler sees it, and the reply it fills.
using System.Collections.Generic;
using JEvtSys;
using UtilSys;

namespace Server
{
	/// <summary>
	/// A handler reads the request body from Req (in the order the client's *_REQ method Put it)
	/// and writes the reply body to Ack (in the order the client's On*_ACK method Gets it), then
	/// returns the result code. The reply's quest and achievement completions go to the
	/// dictionary and list.
	/// </summary>
	public class Call
	{
		public EEventID ReqID;
		/// <summary>The reply's event id: JEventAck's pair of the request, else request + 1. A handler may change it.</summary>
		public EEventID AckID;
		public int AccountUID;
		public JShort AuthCode;
		/// <summary>The caller's account (null only in handlers registered with Login = false, before login).</summary>
		public Account Account;
		public JEventBuff Req;
		public JEventBuff Ack = new JEventBuff();
		public Dictionary<short, byte> QuestComplete = new Dictionary<short, byte>();
		public List<short> AchieveComplete = new List<short>();

		/// <summary>The account's data as the client keeps it (Info.jAccountInfo).</summary>
		public JClass.JAccountInfo Data { get { return Account.Data; } }
	}
}

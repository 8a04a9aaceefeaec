/*
 * Builds and sends outgoing boss-raid and heartbeat remote calls through ProudNet's RMI layer.
 * Every method creates a fresh Message, copies the core's simple-packet setting onto it, writes a
 * fixed RmiID first, marshals its arguments in a set order, and hands the message to RmiSend
 * together with the call's name constant. Each call has two overloads. One wraps a single HostID
 * in a one-element array, and the other passes a caller-supplied array straight through, so both
 * end on the same RmiSend path. Whatever reads these messages must take the fields back in the
 * same order and types as they are written here.
 */
using Nettention.Proud;
using JEvtSys;
using JP2P;
namespace BossC2S
{
	/// <summary>
	/// Both core and RmiSend come from RmiProxy, since neither is declared in this class. The
	/// methods here keep no state between calls, so each send stands alone.
	/// </summary>
	public class Proxy : RmiProxy
	{
		/// <summary>
		/// Each name is handed to RmiSend with its matching numeric ID. For example, BossLeave_NOT
		/// travels with 9002, and a mismatched pair would label a call under the wrong name.
		/// </summary>
		const string RmiName_BossMatchStart_REQ="BossMatchStart_REQ";
		const string RmiName_BossLeave_NOT="BossLeave_NOT";
		const string RmiName_BossRaidStart_REQ="BossRaidStart_REQ";
		const string RmiName_BossRaidFinish_REQ="BossRaidFinish_REQ";
		const string RmiName_BossRaidRevial_REQ="BossRaidRevial_REQ";
		const string RmiName_BossLoadingFinish_NOT="BossLoadingFinish_NOT";
		const string RmiName_BossRaidDie_NOT="BossRaidDie_NOT";
		const string RmiName_BossRaidFPS_NOT="BossRaidFPS_NOT";
		const string RmiName_HeartBeat_NOT="HeartBeat_NOT";
		const string RmiName_First=RmiName_BossMatchStart_REQ;
		/// <summary>
		/// Writes ID 9001, then sDBIdx (short), nAccountUID (int), sAuthCode and sBossLv (shorts),
		/// strNickTitle, and last jBuff. The event buffer goes through JP2P's own JMarshaler
		/// instead of Nettention's Marshaler.
		/// </summary>
		public bool BossMatchStart_REQ(HostID remote, RmiContext rmiContext,short sDBIdx,int nAccountUID,short sAuthCode,short sBossLv,string strNickTitle,JEventBuff jBuff)
		{
			Message __msg=new Message();
			// The mode is read from core on every call, so each message follows the connection's
			// setting at send time rather than a value fixed earlier.
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9001;
			// The ID is written before any argument, so it leads the payload ahead of all
			// marshaled fields.
			__msg.Write(rmiID);
			Marshaler.Write(__msg, sDBIdx);
			Marshaler.Write(__msg, nAccountUID);
			Marshaler.Write(__msg, sAuthCode);
			Marshaler.Write(__msg, sBossLv);
			Marshaler.Write(__msg, strNickTitle);
			global::JP2P.JMarshaler.Write(__msg,  jBuff );
			// The one-element array lets the single-host overload reuse the same array-based
			// RmiSend call as the multicast overload.
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossMatchStart_REQ, rmiID);
		}
		/// <summary>
		/// Writes the same bytes as the single-host version, but sends them to every HostID in
		/// remotes exactly as the caller supplies them.
		/// </summary>
		public bool BossMatchStart_REQ(HostID[] remotes, RmiContext rmiContext,short sDBIdx,int nAccountUID,short sAuthCode,short sBossLv,string strNickTitle,JEventBuff jBuff)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9001;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, sDBIdx);
			Marshaler.Write(__msg, nAccountUID);
			Marshaler.Write(__msg, sAuthCode);
			Marshaler.Write(__msg, sBossLv);
			Marshaler.Write(__msg, strNickTitle);
			global::JP2P.JMarshaler.Write(__msg,  jBuff );
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossMatchStart_REQ, rmiID);
		}

		/// <summary>
		/// Carries only its ID, 9002, with no arguments, so the arrival of the call is the whole
		/// message.
		/// </summary>
		public bool BossLeave_NOT(HostID remote, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9002;
			__msg.Write(rmiID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossLeave_NOT, rmiID);
		}
		public bool BossLeave_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9002;
			__msg.Write(rmiID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossLeave_NOT, rmiID);
		}

		/// <summary>
		/// The payload is nRoomUID (int) and then sRaidID (short) after ID 9003. Swapping the two
		/// writes would shift every byte after the ID for the reader.
		/// </summary>
		public bool BossRaidStart_REQ(HostID remote, RmiContext rmiContext,int nRoomUID,short sRaidID)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9003;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, nRoomUID);
			Marshaler.Write(__msg, sRaidID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossRaidStart_REQ, rmiID);
		}
		public bool BossRaidStart_REQ(HostID[] remotes, RmiContext rmiContext,int nRoomUID,short sRaidID)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9003;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, nRoomUID);
			Marshaler.Write(__msg, sRaidID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossRaidStart_REQ, rmiID);
		}

		/// <summary>
		/// Writes ID 9004, then room, raid, success flag, elapsed seconds as a float, and the event
		/// buffer last. The first two fields keep the same order as in BossRaidStart_REQ.
		/// </summary>
		public bool BossRaidFinish_REQ(HostID remote, RmiContext rmiContext,int nRoomUID,short sRaidID,bool bSuccess,float fElapsedSecond,JEventBuff jBuff)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9004;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, nRoomUID);
			Marshaler.Write(__msg, sRaidID);
			Marshaler.Write(__msg, bSuccess);
			Marshaler.Write(__msg, fElapsedSecond);
			global::JP2P.JMarshaler.Write(__msg,  jBuff );
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossRaidFinish_REQ, rmiID);
		}
		public bool BossRaidFinish_REQ(HostID[] remotes, RmiContext rmiContext,int nRoomUID,short sRaidID,bool bSuccess,float fElapsedSecond,JEventBuff jBuff)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9004;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, nRoomUID);
			Marshaler.Write(__msg, sRaidID);
			Marshaler.Write(__msg, bSuccess);
			Marshaler.Write(__msg, fElapsedSecond);
			global::JP2P.JMarshaler.Write(__msg,  jBuff );
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossRaidFinish_REQ, rmiID);
		}

		/// <summary>
		/// Carries no arguments, only ID 9005.
		/// </summary>
		public bool BossRaidRevial_REQ(HostID remote, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9005;
			__msg.Write(rmiID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossRaidRevial_REQ, rmiID);
		}
		public bool BossRaidRevial_REQ(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9005;
			__msg.Write(rmiID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossRaidRevial_REQ, rmiID);
		}

		/// <summary>
		/// Carries no arguments, only ID 9006.
		/// </summary>
		public bool BossLoadingFinish_NOT(HostID remote, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9006;
			__msg.Write(rmiID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossLoadingFinish_NOT, rmiID);
		}
		public bool BossLoadingFinish_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9006;
			__msg.Write(rmiID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossLoadingFinish_NOT, rmiID);
		}

		/// <summary>
		/// Carries no arguments, only ID 9007.
		/// </summary>
		public bool BossRaidDie_NOT(HostID remote, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9007;
			__msg.Write(rmiID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossRaidDie_NOT, rmiID);
		}
		public bool BossRaidDie_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9007;
			__msg.Write(rmiID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossRaidDie_NOT, rmiID);
		}

		/// <summary>
		/// Writes ID 9008 and one float. For example, a frame rate of 59.9 is written as that
		/// single float right after the ID.
		/// </summary>
		public bool BossRaidFPS_NOT(HostID remote, RmiContext rmiContext,float fFPS)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9008;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, fFPS);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BossRaidFPS_NOT, rmiID);
		}
		public bool BossRaidFPS_NOT(HostID[] remotes, RmiContext rmiContext,float fFPS)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9008;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, fFPS);
			return RmiSend(remotes, rmiContext, __msg, RmiName_BossRaidFPS_NOT, rmiID);
		}

		/// <summary>
		/// Carries no arguments, only ID 9009, so it can be sent repeatedly at little cost.
		/// </summary>
		public bool HeartBeat_NOT(HostID remote, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9009;
			__msg.Write(rmiID);
			HostID[] __sendTo = new HostID[1];
			__sendTo[0] = remote;
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_HeartBeat_NOT, rmiID);
		}
		public bool HeartBeat_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg=new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)9009;
			__msg.Write(rmiID);
			return RmiSend(remotes, rmiContext, __msg, RmiName_HeartBeat_NOT, rmiID);
		}

		/// <summary>
		/// Returns the list held in Common instead of building one here. That list has to stay in
		/// step with the 9001 to 9009 IDs written by the methods above.
		/// </summary>
		public override RmiID[] GetRmiIDList()
		{
			return Common.RmiIDList;
		}
	}
}

// Stand-in for the boss raid server's server-to-client proxy (the project has only the client's BossS2C.Stub): writes each message in the order BossS2C.Stub reads it.
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	public class BossS2CProxy : RmiProxy
	{
		public override RmiID[] GetRmiIDList()
		{
			return BossS2C.Common.RmiIDList;
		}

		Message Begin(RmiID id)
		{
			Message msg = new Message();
			msg.SimplePacketMode = core.IsSimplePacketMode();
			msg.Write(id);
			return msg;
		}

		/// <summary>
		/// Send always uses RmiContext.ReliableSend; ProudNet's generated proxies let the caller
		/// pass the RmiContext on each call.
		/// </summary>
		bool Send(HostID[] remotes, Message msg, string name, RmiID id)
		{
			return RmiSend(remotes, RmiContext.ReliableSend, msg, name, id);
		}

		public bool BossMatchResult_NOT(HostID[] remotes, int nRet, int nRoomUID, JEventBuff jBuff, int nAdminHostID)
		{
			Message msg = Begin(BossS2C.Common.BossMatchResult_NOT);
			Marshaler.Write(msg, nRet);
			Marshaler.Write(msg, nRoomUID);
			JP2P.JMarshaler.Write(msg, jBuff);
			Marshaler.Write(msg, nAdminHostID);
			return Send(remotes, msg, "BossMatchResult_NOT", BossS2C.Common.BossMatchResult_NOT);
		}

		public bool BossRaidStart_NOT(HostID[] remotes, int nRet, short sRaidID)
		{
			Message msg = Begin(BossS2C.Common.BossRaidStart_NOT);
			Marshaler.Write(msg, nRet);
			Marshaler.Write(msg, sRaidID);
			return Send(remotes, msg, "BossRaidStart_NOT", BossS2C.Common.BossRaidStart_NOT);
		}

		public bool BossPartyLeave_NOT(HostID[] remotes, short sDBIdx, int nAccountUID, int nAdminHostID)
		{
			Message msg = Begin(BossS2C.Common.BossPartyLeave_NOT);
			Marshaler.Write(msg, sDBIdx);
			Marshaler.Write(msg, nAccountUID);
			Marshaler.Write(msg, nAdminHostID);
			return Send(remotes, msg, "BossPartyLeave_NOT", BossS2C.Common.BossPartyLeave_NOT);
		}

		public bool BossRaidFinish_ACK(HostID[] remotes, int nRet, JEventBuff jBuff)
		{
			Message msg = Begin(BossS2C.Common.BossRaidFinish_ACK);
			Marshaler.Write(msg, nRet);
			JP2P.JMarshaler.Write(msg, jBuff);
			return Send(remotes, msg, "BossRaidFinish_ACK", BossS2C.Common.BossRaidFinish_ACK);
		}

		public bool BossRaidRevial_ACK(HostID[] remotes, int nRet, int nCurCubic, short sRevivalCnt)
		{
			Message msg = Begin(BossS2C.Common.BossRaidRevial_ACK);
			Marshaler.Write(msg, nRet);
			Marshaler.Write(msg, nCurCubic);
			Marshaler.Write(msg, sRevivalCnt);
			return Send(remotes, msg, "BossRaidRevial_ACK", BossS2C.Common.BossRaidRevial_ACK);
		}

		public bool BossRaidRevial_NOT(HostID[] remotes, short sDBIdx, int nAccountUID)
		{
			Message msg = Begin(BossS2C.Common.BossRaidRevial_NOT);
			Marshaler.Write(msg, sDBIdx);
			Marshaler.Write(msg, nAccountUID);
			return Send(remotes, msg, "BossRaidRevial_NOT", BossS2C.Common.BossRaidRevial_NOT);
		}

		public bool BossAllLoadingFinish_NOT(HostID[] remotes)
		{
			return Send(remotes, Begin(BossS2C.Common.BossAllLoadingFinish_NOT), "BossAllLoadingFinish_NOT", BossS2C.Common.BossAllLoadingFinish_NOT);
		}

		public bool BossMatchStart_ACK(HostID[] remotes, int nRet)
		{
			Message msg = Begin(BossS2C.Common.BossMatchStart_ACK);
			Marshaler.Write(msg, nRet);
			return Send(remotes, msg, "BossMatchStart_ACK", BossS2C.Common.BossMatchStart_ACK);
		}

		public bool BossRaidAdminHostChange_NOT(HostID[] remotes, int nAdminHostID)
		{
			Message msg = Begin(BossS2C.Common.BossRaidAdminHostChange_NOT);
			Marshaler.Write(msg, nAdminHostID);
			return Send(remotes, msg, "BossRaidAdminHostChange_NOT", BossS2C.Common.BossRaidAdminHostChange_NOT);
		}
	}
}

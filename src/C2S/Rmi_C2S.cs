/*
 * Defines the RmiID numbers 3001 to 3010 and a proxy that turns each call into an outgoing
 * message. Every proxy method creates a Message and sets its simple-packet mode from core. It then
 * writes the RmiID first and its arguments after it in a fixed order. The message goes to RmiSend
 * with the target hosts, the caller's RmiContext, and the call's name and ID. Each call has two
 * overloads: one takes a single HostID and wraps it in a one-element array, the other takes an
 * array of hosts.
 */
using System;
using Nettention.Proud;

namespace C2S
{
	/// <summary>
	/// The proxy methods write literal RmiID values rather than these constants, so renumbering a
	/// call means changing the constant, the list entry and both overloads of the matching proxy
	/// method together.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// Values run consecutively from 3001 to 3010, one per pair of proxy overloads below, and
		/// the same ten values make up RmiIDList.
		/// </summary>
		public const RmiID PVPMatchStart = (RmiID)3001;
		public const RmiID PVP_TestJoin = (RmiID)3002;
		public const RmiID PVPLeave_NOT = (RmiID)3003;
		public const RmiID PVPFinish_REQ = (RmiID)3004;
		public const RmiID PVPBotFinish_REQ = (RmiID)3005;
		public const RmiID PVPLoadingFinish_NOT = (RmiID)3006;
		public const RmiID HeartBeat_NOT = (RmiID)3007;
		public const RmiID PVPUnitSelect_NOT = (RmiID)3008;
		public const RmiID PVPFriendMatchStart_NOT = (RmiID)3009;
		public const RmiID P2P_PVP_Host_Change_NOT = (RmiID)3010;

		// list of all ids
		public static RmiID[] RmiIDList = new RmiID[]
		{
			(RmiID)3001,
			(RmiID)3002,
			(RmiID)3003,
			(RmiID)3004,
			(RmiID)3005,
			(RmiID)3006,
			(RmiID)3007,
			(RmiID)3008,
			(RmiID)3009,
			(RmiID)3010,
		};
	}

	/// <summary>
	/// Holds no state of its own beyond constant names; each call builds and sends a fresh Message,
	/// so calls share no buffer.
	/// </summary>
	public class Proxy : RmiProxy
	{

		/// <summary>
		/// Each name is passed to RmiSend alongside its RmiID and names the same call.
		/// </summary>
		private const string RmiName_PVPMatchStart = "PVPMatchStart";
		private const string RmiName_PVP_TestJoin = "PVP_TestJoin";
		private const string RmiName_PVPLeave_NOT = "PVPLeave_NOT";
		private const string RmiName_PVPFinish_REQ = "PVPFinish_REQ";
		private const string RmiName_PVPBotFinish_REQ = "PVPBotFinish_REQ";
		private const string RmiName_PVPLoadingFinish_NOT = "PVPLoadingFinish_NOT";
		private const string RmiName_HeartBeat_NOT = "HeartBeat_NOT";
		private const string RmiName_PVPUnitSelect_NOT = "PVPUnitSelect_NOT";
		private const string RmiName_PVPFriendMatchStart_NOT = "PVPFriendMatchStart_NOT";
		private const string RmiName_P2P_PVP_Host_Change_NOT = "P2P_PVP_Host_Change_NOT";
		private const string RmiName_First = "PVPMatchStart";


		// Proxy of PVPMatchStart

		public bool PVPMatchStart(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			// A new Message is created per call, so concurrent or repeated sends never reuse one
			// another's data.
			Message __msg = new Message();
			// The packet mode is read from core on every call, so a change to core's setting
			// applies to messages built afterwards.
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3001;
			// The RmiID is written before any argument, because the receiver reads the ID first to
			// decide how to decode the rest.
			__msg.Write(rmiID);
			// JEventBuff is written with the JP2P.JMarshaler helper rather than the library
			// Marshaler, so the receiver must read it with the matching helper.
			JP2P.JMarshaler.Write(__msg, jBuff);
			// The single-host overload differs from the array overload only in wrapping remote
			// into a one-element array before RmiSend.
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			// The bool returned is RmiSend's result, passed through unchanged.
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPMatchStart,(RmiID)3001);
		}

		public bool PVPMatchStart(HostID[] remotes, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3001;
			__msg.Write(rmiID);
			JP2P.JMarshaler.Write(__msg, jBuff);
			// The message is built once and handed to RmiSend together with every host in remotes.
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPMatchStart,(RmiID)3001);
		}

		// Proxy of PVP_TestJoin

		public bool PVP_TestJoin(HostID remote, RmiContext rmiContext)
		{
			// PVP_TestJoin carries no arguments; its message holds only the RmiID.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3002;
			__msg.Write(rmiID);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVP_TestJoin,(RmiID)3002);
		}

		public bool PVP_TestJoin(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3002;
			__msg.Write(rmiID);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVP_TestJoin,(RmiID)3002);
		}

		// Proxy of PVPLeave_NOT

		public bool PVPLeave_NOT(HostID remote, RmiContext rmiContext)
		{
			// Like PVP_TestJoin, PVPLeave_NOT sends just its ID.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3003;
			__msg.Write(rmiID);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPLeave_NOT,(RmiID)3003);
		}

		public bool PVPLeave_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3003;
			__msg.Write(rmiID);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPLeave_NOT,(RmiID)3003);
		}

		// Proxy of PVPFinish_REQ

		public bool PVPFinish_REQ(HostID remote, RmiContext rmiContext, System.Boolean bStrangeWin, System.Int32 replayPoint, System.Collections.Generic.List<System.Byte> replay)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3004;
			__msg.Write(rmiID);
			// Wire order is bStrangeWin, then replayPoint, then the replay bytes; a receiver must
			// read a bool, an int and a byte list in that order.
			Marshaler.Write(__msg, bStrangeWin);
			Marshaler.Write(__msg, replayPoint);
			JP2P.JMarshaler.Write(__msg, replay);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPFinish_REQ,(RmiID)3004);
		}

		public bool PVPFinish_REQ(HostID[] remotes, RmiContext rmiContext, System.Boolean bStrangeWin, System.Int32 replayPoint, System.Collections.Generic.List<System.Byte> replay)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3004;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, bStrangeWin);
			Marshaler.Write(__msg, replayPoint);
			JP2P.JMarshaler.Write(__msg, replay);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPFinish_REQ,(RmiID)3004);
		}

		// Proxy of PVPBotFinish_REQ

		public bool PVPBotFinish_REQ(HostID remote, RmiContext rmiContext, System.Boolean bWin, System.Int32 replayPoint, System.Collections.Generic.List<System.Byte> replay, JEvtSys.JEventBuff jBuff)
		{
			// PVPBotFinish_REQ extends the PVPFinish_REQ layout with a trailing JEventBuff: bool,
			// int, byte list, then jBuff.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3005;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, bWin);
			Marshaler.Write(__msg, replayPoint);
			JP2P.JMarshaler.Write(__msg, replay);
			// jBuff goes last, after the replay list, so a reader must finish decoding the list
			// before reaching it.
			JP2P.JMarshaler.Write(__msg, jBuff);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPBotFinish_REQ,(RmiID)3005);
		}

		public bool PVPBotFinish_REQ(HostID[] remotes, RmiContext rmiContext, System.Boolean bWin, System.Int32 replayPoint, System.Collections.Generic.List<System.Byte> replay, JEvtSys.JEventBuff jBuff)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3005;
			__msg.Write(rmiID);
			Marshaler.Write(__msg, bWin);
			Marshaler.Write(__msg, replayPoint);
			JP2P.JMarshaler.Write(__msg, replay);
			JP2P.JMarshaler.Write(__msg, jBuff);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPBotFinish_REQ,(RmiID)3005);
		}

		// Proxy of PVPLoadingFinish_NOT

		public bool PVPLoadingFinish_NOT(HostID remote, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3006;
			__msg.Write(rmiID);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPLoadingFinish_NOT,(RmiID)3006);
		}

		public bool PVPLoadingFinish_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3006;
			__msg.Write(rmiID);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPLoadingFinish_NOT,(RmiID)3006);
		}

		// Proxy of HeartBeat_NOT

		public bool HeartBeat_NOT(HostID remote, RmiContext rmiContext)
		{
			// HeartBeat_NOT carries only its RmiID and no payload.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3007;
			__msg.Write(rmiID);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_HeartBeat_NOT,(RmiID)3007);
		}

		public bool HeartBeat_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3007;
			__msg.Write(rmiID);
			return RmiSend(remotes,rmiContext, __msg, RmiName_HeartBeat_NOT,(RmiID)3007);
		}

		// Proxy of PVPUnitSelect_NOT

		public bool PVPUnitSelect_NOT(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			// PVPUnitSelect_NOT uses the PVPMatchStart layout: the ID followed by one JEventBuff.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3008;
			__msg.Write(rmiID);
			JP2P.JMarshaler.Write(__msg, jBuff);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPUnitSelect_NOT,(RmiID)3008);
		}

		public bool PVPUnitSelect_NOT(HostID[] remotes, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3008;
			__msg.Write(rmiID);
			JP2P.JMarshaler.Write(__msg, jBuff);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPUnitSelect_NOT,(RmiID)3008);
		}

		// Proxy of PVPFriendMatchStart_NOT

		public bool PVPFriendMatchStart_NOT(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			// Differs from PVPUnitSelect_NOT only in its RmiID and name.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3009;
			__msg.Write(rmiID);
			JP2P.JMarshaler.Write(__msg, jBuff);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPFriendMatchStart_NOT,(RmiID)3009);
		}

		public bool PVPFriendMatchStart_NOT(HostID[] remotes, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3009;
			__msg.Write(rmiID);
			JP2P.JMarshaler.Write(__msg, jBuff);
			return RmiSend(remotes,rmiContext, __msg, RmiName_PVPFriendMatchStart_NOT,(RmiID)3009);
		}

		// Proxy of P2P_PVP_Host_Change_NOT

		public bool P2P_PVP_Host_Change_NOT(HostID remote, RmiContext rmiContext)
		{
			// P2P_PVP_Host_Change_NOT sends only its ID.
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3010;
			__msg.Write(rmiID);
			HostID[] remotes = new HostID[1];
			remotes[0] = remote;
			return RmiSend(remotes,rmiContext, __msg, RmiName_P2P_PVP_Host_Change_NOT,(RmiID)3010);
		}

		public bool P2P_PVP_Host_Change_NOT(HostID[] remotes, RmiContext rmiContext)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID rmiID = (RmiID)3010;
			__msg.Write(rmiID);
			return RmiSend(remotes,rmiContext, __msg, RmiName_P2P_PVP_Host_Change_NOT,(RmiID)3010);
		}

		/// <summary>
		/// Returns the shared static Common.RmiIDList array itself rather than a copy, so every
		/// caller sees the same instance.
		/// </summary>
		public override RmiID[] GetRmiIDList() { return Common.RmiIDList; }

	}

} // namespace C2S

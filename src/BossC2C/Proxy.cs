using System;
using System.Collections.Generic;
using Nettention.Proud;
using JP2P;

namespace BossC2C
{
	/// <summary>
	/// Builds and sends the peer messages. Each message has an overload for one remote and an
	/// overload for several. Both overloads must write the same fields in the same order.
	/// </summary>
	public class Proxy : RmiProxy
	{
		const string RmiName_ReportControl = "ReportControl";
		const string RmiName_BroadCastAction = "BroadCastAction";
		const string RmiName_BroadCastAuto = "BroadCastAuto";
		const string RmiName_First = RmiName_ReportControl;

		public bool ReportControl(HostID remote, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d)
		{
			Message __msg = new Message();
			// Copies the core's packet mode onto every outgoing message, so a message is never
			// built in a different mode from its sender.
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.ReportControl;

			// The message number goes first, because the Stub reads it before any argument to
			// choose the case. The argument order below must match the Stub's reads: one Int64,
			// then three bytes.
			__msg.Write(__id);
			Marshaler.Write(__msg, a);
			Marshaler.Write(__msg, b);
			Marshaler.Write(__msg, c);
			Marshaler.Write(__msg, d);

			// The single-remote overload wraps its target in a one-element array and shares the
			// same send call.
			HostID[] __sendTo = new HostID[] { remote };
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_ReportControl, Common.ReportControl);
		}

		public bool ReportControl(HostID[] remotes, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.ReportControl;

			__msg.Write(__id);
			Marshaler.Write(__msg, a);
			Marshaler.Write(__msg, b);
			Marshaler.Write(__msg, c);
			Marshaler.Write(__msg, d);

			return RmiSend(remotes, rmiContext, __msg, RmiName_ReportControl, Common.ReportControl);
		}

		public bool BroadCastAction(HostID remote, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.BroadCastAction;

			__msg.Write(__id);
			// The byte list is written with JMarshaler rather than Marshaler. The Stub's
			// BroadCastAction case must read it with JMarshaler too.
			JMarshaler.Write(__msg, a);

			HostID[] __sendTo = new HostID[] { remote };
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BroadCastAction, Common.BroadCastAction);
		}

		public bool BroadCastAction(HostID[] remotes, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.BroadCastAction;

			__msg.Write(__id);
			JMarshaler.Write(__msg, a);

			return RmiSend(remotes, rmiContext, __msg, RmiName_BroadCastAction, Common.BroadCastAction);
		}

		public bool BroadCastAuto(HostID remote, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.BroadCastAuto;

			__msg.Write(__id);
			Marshaler.Write(__msg, uidAcc);
			Marshaler.Write(__msg, isAuto);

			HostID[] __sendTo = new HostID[] { remote };
			return RmiSend(__sendTo, rmiContext, __msg, RmiName_BroadCastAuto, Common.BroadCastAuto);
		}

		public bool BroadCastAuto(HostID[] remotes, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto)
		{
			Message __msg = new Message();
			__msg.SimplePacketMode = core.IsSimplePacketMode();
			RmiID __id = Common.BroadCastAuto;

			__msg.Write(__id);
			Marshaler.Write(__msg, uidAcc);
			Marshaler.Write(__msg, isAuto);

			return RmiSend(remotes, rmiContext, __msg, RmiName_BroadCastAuto, Common.BroadCastAuto);
		}

		public override RmiID[] GetRmiIDList()
		{
			return Common.RmiIDList;
		}
	}
}

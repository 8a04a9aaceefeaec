/*
 * Serializes three remote calls into ProudNet messages and sends them through the RmiProxy base
 * class. Each public method builds a new Message, copies the core's simple-packet setting onto it,
 * writes the call's RMI ID and then its arguments in parameter order, and passes the message to
 * RmiSend with the call's name and ID. Every call has two overloads: one wraps a single HostID in
 * a one-element array, the other passes the caller's array straight through. The receiving side
 * must read fields in the same order they are written here.
 */
namespace C2C {

public class Proxy : Nettention.Proud.RmiProxy {
	private const string RmiName_ReportControl = "ReportControl";
	private const string RmiName_BroadCastAction = "BroadCastAction";
	private const string RmiName_BroadCastAuto = "BroadCastAuto";
	private const string RmiName_First = "ReportControl";

	/// <summary>
	/// These IDs, 2001 to 2003, identify each call on the wire, so the receiver must dispatch on
	/// the same values.
	/// </summary>
	private const Nettention.Proud.RmiID RmiID_ReportControl = (Nettention.Proud.RmiID)2001;
	private const Nettention.Proud.RmiID RmiID_BroadCastAction = (Nettention.Proud.RmiID)2002;
	private const Nettention.Proud.RmiID RmiID_BroadCastAuto = (Nettention.Proud.RmiID)2003;
	
	public Proxy() {
	}
	
	public bool ReportControl(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, long a, byte b, byte c, byte d) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		// Reads base.core, so the proxy has to be attached to a core before any call; the packet
		// mode is taken again for every message.
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_ReportControl;
		// The ID goes before the payload so the receiver can choose the handler before reading any
		// arguments.
		__msg.Write(__msgID);
		// Payload layout: a as a 64-bit long, then b, c and d as single bytes, in that order.
		Nettention.Proud.Marshaler.Write(__msg, a);
		Nettention.Proud.Marshaler.Write(__msg, b);
		Nettention.Proud.Marshaler.Write(__msg, c);
		Nettention.Proud.Marshaler.Write(__msg, d);
		// The single-host overload reuses the array-based send path by wrapping the one target.
		Nettention.Proud.HostID[] __enumHosts = new Nettention.Proud.HostID[1];
		__enumHosts[0]= remote;
		return RmiSend(__enumHosts,rmiContext,__msg,RmiName_ReportControl,RmiID_ReportControl);
	}

	public bool ReportControl(Nettention.Proud.HostID [] remotes, Nettention.Proud.RmiContext rmiContext, long a, byte b, byte c, byte d) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_ReportControl;
		__msg.Write(__msgID);
		Nettention.Proud.Marshaler.Write(__msg, a);
		Nettention.Proud.Marshaler.Write(__msg, b);
		Nettention.Proud.Marshaler.Write(__msg, c);
		Nettention.Proud.Marshaler.Write(__msg, d);
		return RmiSend(remotes,rmiContext,__msg,RmiName_ReportControl,RmiID_ReportControl);
	}

	public bool BroadCastAction(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> a) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_BroadCastAction;
		__msg.Write(__msgID);
		// The byte list is written with JP2P.JMarshaler rather than Nettention.Proud.Marshaler, so
		// the receiver must decode it the same way.
		JP2P.JMarshaler.Write(__msg, a);
		Nettention.Proud.HostID[] __enumHosts = new Nettention.Proud.HostID[1];
		__enumHosts[0]= remote;
		return RmiSend(__enumHosts,rmiContext,__msg,RmiName_BroadCastAction,RmiID_BroadCastAction);
	}

	public bool BroadCastAction(Nettention.Proud.HostID [] remotes, Nettention.Proud.RmiContext rmiContext, System.Collections.Generic.List<byte> a) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_BroadCastAction;
		__msg.Write(__msgID);
		JP2P.JMarshaler.Write(__msg, a);
		return RmiSend(remotes,rmiContext,__msg,RmiName_BroadCastAction,RmiID_BroadCastAction);
	}

	public bool BroadCastAuto(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int uidAcc, bool isAuto) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_BroadCastAuto;
		__msg.Write(__msgID);
		// Payload layout: uidAcc as an int, followed by isAuto as a bool.
		Nettention.Proud.Marshaler.Write(__msg, uidAcc);
		Nettention.Proud.Marshaler.Write(__msg, isAuto);
		Nettention.Proud.HostID[] __enumHosts = new Nettention.Proud.HostID[1];
		__enumHosts[0]= remote;
		return RmiSend(__enumHosts,rmiContext,__msg,RmiName_BroadCastAuto,RmiID_BroadCastAuto);
	}

	public bool BroadCastAuto(Nettention.Proud.HostID [] remotes, Nettention.Proud.RmiContext rmiContext, int uidAcc, bool isAuto) {
		Nettention.Proud.Message __msg = new Nettention.Proud.Message();
		__msg.SimplePacketMode = base.core.IsSimplePacketMode();
		Nettention.Proud.RmiID __msgID = RmiID_BroadCastAuto;
		__msg.Write(__msgID);
		Nettention.Proud.Marshaler.Write(__msg, uidAcc);
		Nettention.Proud.Marshaler.Write(__msg, isAuto);
		return RmiSend(remotes,rmiContext,__msg,RmiName_BroadCastAuto,RmiID_BroadCastAuto);
	}

	/// <summary>
	/// Returns the shared Common.RmiIDList, not a list built from this class's own constants.
	/// </summary>
	public override Nettention.Proud.RmiID[] GetRmiIDList() {
		return Common.RmiIDList;
	}

}

}

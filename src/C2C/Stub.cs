/*
 * Decodes incoming remote calls with RmiID values 2001 to 2003 and hands their arguments to
 * delegates the caller assigns. ProcessReceivedMessage reads the RmiID at the message's current
 * read position and switches on it. For each known ID it unpacks the arguments in a fixed order
 * and calls ReportControl, BroadCastAction or BroadCastAuto with the sender's HostID and an
 * RmiContext built from the packet. Around each call it can build a text trace of the arguments
 * and fire the BeforeRmiInvocation and AfterRmiInvocation hooks with timing. A handler left at its
 * default returns false, which leads to a not-implemented warning.
 */
using System;
using Nettention.Proud;

namespace C2C
{
	public class Stub : RmiStub
	{

		/// <summary>
		/// These names are passed to the post-read check, the trace, the profiling summaries and
		/// the not-implemented warning, so each must match the RmiID its case handles.
		/// </summary>
		private const string RmiName_ReportControl = "ReportControl";
		private const string RmiName_BroadCastAction = "BroadCastAction";
		private const string RmiName_BroadCastAuto = "BroadCastAuto";
		private const string RmiName_First = "ReportControl";
	

		/// <summary>
		/// Returns true for any of the three handled IDs, even when the handler itself returned
		/// false. Returns false when the ID cannot be read or is not one of them, and in both false
		/// cases the read position is put back.
		/// </summary>
		override public bool ProcessReceivedMessage(ReceivedMessage __RecvPacket, System.Object __hostTag)
		{
			HostID remote = __RecvPacket.RemoteHostID;
			// A zero HostID only raises a warning; decoding and dispatch still go ahead with that
			// value as remote.
			if (remote == 0)
			{
				ShowUnknownHostIDWarning(remote);
			}

			Message __msg = __RecvPacket.ReadOnlyMessage;
			// Saved so that a rejected message leaves the read position as it was on entry.
			int oldReadOffset = __msg.ReadOffset;
			RmiID rmiID;
			if(__msg.Read(out rmiID) == false)
			{
				__msg.ReadOffset = oldReadOffset;
				return false;
			}

			// Each case reads its arguments in exactly the order the sender wrote them; changing
			// the order or a type on one side alone would misread every later field.
			switch (rmiID)
			{
				case (RmiID)2001:
				{
					// The context copies the packet's sender, relay flag, encryption and
					// compression modes, plus the host tag, so the handler can see how the call
					// arrived.
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = __RecvPacket.RemoteHostID;
					rmiContext.relayed = __RecvPacket.IsRelayed;
					rmiContext.hostTag = __hostTag;
					rmiContext.encryptMode = __RecvPacket.EncryptMode;
					rmiContext.compressMode = __RecvPacket.CompressMode;

					// Read back to back as one long and then three bytes; PostCheckReadMessage
					// then receives the message with its read position just past the last byte.
					long a;
					Marshaler.Read(__msg, out a);
					byte b;
					Marshaler.Read(__msg, out b);
					byte c;
					Marshaler.Read(__msg, out c);
					byte d;
					Marshaler.Read(__msg, out d);

					core.PostCheckReadMessage(__msg, RmiName_ReportControl);
					if (enableNotifyCallFromStub)
					{
						// Builds a list of argument values with a comma after each; for example a
						// = 5, b = 1, c = 2, d = 3 gives "5,1,2,3,".
						System.String s = string.Empty;
						s = s + a.ToString() + ",";
						s = s + b.ToString() + ",";
						s = s + c.ToString() + ",";
						s = s + d.ToString() + ",";
						NotifyCallFromStub((RmiID)2001, RmiName_ReportControl, s);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary before = new BeforeRmiSummary();
						before.rmiID = (RmiID)2001;
						before.rmiName = RmiName_ReportControl;
						before.hostID = remote;
						before.hostTag = __hostTag;
						BeforeRmiInvocation(before);
					}
					// The start time is taken after BeforeRmiInvocation, so the elapsed
					// milliseconds reported afterwards cover the handler call and the warning
					// check, not the before hook.
					long __messageStatTime = PreciseCurrentTime.GetTimeMs();

					bool ret = ReportControl(remote, rmiContext, a, b, c, d);
					// A false result from the handler, including the default delegate's, only
					// produces a warning; the method still returns true for this message.
					if(ret == false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_ReportControl);
					}

					if (enableStubProfiling)
					{
						AfterRmiSummary after = new AfterRmiSummary();
						after.rmiID = (RmiID)2001;
						after.rmiName = RmiName_ReportControl;
						after.hostID = remote;
						after.hostTag = __hostTag;
						after.elapsedTime = PreciseCurrentTime.GetTimeMs() - __messageStatTime;
						AfterRmiInvocation(after);
					}
					break;
				}
				case (RmiID)2002:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = __RecvPacket.RemoteHostID;
					rmiContext.relayed = __RecvPacket.IsRelayed;
					rmiContext.hostTag = __hostTag;
					rmiContext.encryptMode = __RecvPacket.EncryptMode;
					rmiContext.compressMode = __RecvPacket.CompressMode;

					System.Collections.Generic.List<System.Byte> a;
					JP2P.JMarshaler.Read(__msg, out a);

					core.PostCheckReadMessage(__msg, RmiName_BroadCastAction);
					if (enableNotifyCallFromStub)
					{
						System.String s = string.Empty;
						// List<byte>.ToString yields the type name rather than the bytes, so this
						// trace shows the list's type and not its contents.
						s = s + a.ToString() + ",";
						NotifyCallFromStub((RmiID)2002, RmiName_BroadCastAction, s);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary before = new BeforeRmiSummary();
						before.rmiID = (RmiID)2002;
						before.rmiName = RmiName_BroadCastAction;
						before.hostID = remote;
						before.hostTag = __hostTag;
						BeforeRmiInvocation(before);
					}
					long __messageStatTime = PreciseCurrentTime.GetTimeMs();

					bool ret = BroadCastAction(remote, rmiContext, a);
					if(ret == false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_BroadCastAction);
					}

					if (enableStubProfiling)
					{
						AfterRmiSummary after = new AfterRmiSummary();
						after.rmiID = (RmiID)2002;
						after.rmiName = RmiName_BroadCastAction;
						after.hostID = remote;
						after.hostTag = __hostTag;
						after.elapsedTime = PreciseCurrentTime.GetTimeMs() - __messageStatTime;
						AfterRmiInvocation(after);
					}
					break;
				}
				case (RmiID)2003:
				{
					RmiContext rmiContext = new RmiContext();
					rmiContext.sentFrom = __RecvPacket.RemoteHostID;
					rmiContext.relayed = __RecvPacket.IsRelayed;
					rmiContext.hostTag = __hostTag;
					rmiContext.encryptMode = __RecvPacket.EncryptMode;
					rmiContext.compressMode = __RecvPacket.CompressMode;

					// The int and the bool are passed to the handler in this order, matching the
					// uidAcc and isAuto parameters of BroadCastAutoDelegate.
					int a;
					Marshaler.Read(__msg, out a);
					bool b;
					Marshaler.Read(__msg, out b);

					core.PostCheckReadMessage(__msg, RmiName_BroadCastAuto);
					if (enableNotifyCallFromStub)
					{
						System.String s = string.Empty;
						s = s + a.ToString() + ",";
						s = s + b.ToString() + ",";
						NotifyCallFromStub((RmiID)2003, RmiName_BroadCastAuto, s);
					}

					if (enableStubProfiling)
					{
						BeforeRmiSummary before = new BeforeRmiSummary();
						before.rmiID = (RmiID)2003;
						before.rmiName = RmiName_BroadCastAuto;
						before.hostID = remote;
						before.hostTag = __hostTag;
						BeforeRmiInvocation(before);
					}
					long __messageStatTime = PreciseCurrentTime.GetTimeMs();

					bool ret = BroadCastAuto(remote, rmiContext, a, b);
					if(ret == false)
					{
						core.ShowNotImplementedRmiWarning(RmiName_BroadCastAuto);
					}

					if (enableStubProfiling)
					{
						AfterRmiSummary after = new AfterRmiSummary();
						after.rmiID = (RmiID)2003;
						after.rmiName = RmiName_BroadCastAuto;
						after.hostID = remote;
						after.hostTag = __hostTag;
						after.elapsedTime = PreciseCurrentTime.GetTimeMs() - __messageStatTime;
						AfterRmiInvocation(after);
					}
					break;
				}
				// Unknown IDs are declined without calling any handler or hook.
				default:
					__msg.ReadOffset = oldReadOffset;
					return false;
			}
			return true;
		}

		public delegate bool BroadCastActionDelegate(HostID remote, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a);
		public delegate bool BroadCastAutoDelegate(HostID remote, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto);
		public delegate bool ReportControlDelegate(HostID remote, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d);
		
		/// <summary>
		/// Each default handler returns false, so an unassigned handler is reported through
		/// ShowNotImplementedRmiWarning when its message arrives.
		/// </summary>
		public ReportControlDelegate ReportControl = delegate(HostID remote, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d) {return false;};
		public BroadCastActionDelegate BroadCastAction = delegate(HostID remote, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a) {return false;};
		public BroadCastAutoDelegate BroadCastAuto = delegate(HostID remote, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto) {return false;};


		/// <summary>
		/// No-op defaults let ProcessReceivedMessage call the hooks whenever profiling is on
		/// without a null check.
		/// </summary>
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = delegate (AfterRmiSummary summary) { };
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate (BeforeRmiSummary summary) { };

	

		/// <summary>
		/// Reports the IDs in Common.RmiIDList as the set this stub handles.
		/// </summary>
		public override RmiID[] GetRmiIDList {get { return Common.RmiIDList; } }
	}

} // namespace C2C

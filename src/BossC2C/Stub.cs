using System;
using System.Collections.Generic;
using Nettention.Proud;
using JP2P;

namespace BossC2C
{
	/// <summary>
	/// Decodes incoming peer messages and passes them to the handler delegates below.
	/// </summary>
	public class Stub : RmiStub
	{
		const string RmiName_ReportControl = "ReportControl";
		const string RmiName_BroadCastAction = "BroadCastAction";
		const string RmiName_BroadCastAuto = "BroadCastAuto";
		const string RmiName_First = RmiName_ReportControl;
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = delegate(AfterRmiSummary summary) { };
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate(BeforeRmiSummary summary) { };
		public delegate bool ReportControlDelegate(HostID remote, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d);
		/// <summary>
		/// Each default handler returns false. Until a real handler is assigned, every received
		/// call of that kind logs a not-implemented warning.
		/// </summary>
		public ReportControlDelegate ReportControl = delegate(HostID remote, RmiContext rmiContext, System.Int64 a, System.Byte b, System.Byte c, System.Byte d) { return false; };
		public delegate bool BroadCastActionDelegate(HostID remote, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a);
		public BroadCastActionDelegate BroadCastAction = delegate(HostID remote, RmiContext rmiContext, System.Collections.Generic.List<System.Byte> a) { return false; };
		public delegate bool BroadCastAutoDelegate(HostID remote, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto);
		public BroadCastAutoDelegate BroadCastAuto = delegate(HostID remote, RmiContext rmiContext, System.Int32 uidAcc, System.Boolean isAuto) { return false; };

		public override bool ProcessReceivedMessage(ReceivedMessage pa, Object hostTag)
		{
			HostID remote = pa.RemoteHostID;
			// An unknown sender is only reported. Decoding still goes on with HostID_None as the
			// remote.
			if (remote == HostID.HostID_None)
			{
				ShowUnknownHostIDWarning(remote);
			}

			Message __msg = pa.ReadOnlyMessage;
			int __first_offset = __msg.ReadOffset;
			RmiID __id = RmiID.RmiID_None;
			if (!__msg.Read(out __id))
			{
				// If the message number cannot be read, the read offset is put back so the message
				// is left as it was received.
				__msg.ReadOffset = __first_offset;
				return false;
			}

			switch (__id)
			{
				case Common.ReportControl:    // string RmiName_ReportControl = "ReportControl";
					{
						RmiContext rmiContext = new RmiContext();
						rmiContext.sentFrom = pa.RemoteHostID;
						rmiContext.relayed = pa.IsRelayed;
						rmiContext.hostTag = hostTag;
						rmiContext.encryptMode = pa.EncryptMode;
						rmiContext.compressMode = pa.CompressMode;

						 
						// These reads must stay in the order the Proxy writes them. Each field is
						// read from wherever the previous one stopped.
						System.Int64 a; Marshaler.Read(__msg, out a);
						System.Byte b; Marshaler.Read(__msg, out b);
						System.Byte c; Marshaler.Read(__msg, out c);
						System.Byte d; Marshaler.Read(__msg, out d);
						// The message is checked only after all arguments have been read, so a new
						// argument needs its read added above this line.
						core.PostCheckReadMessage(__msg, RmiName_ReportControl);
												if (enableNotifyCallFromStub)
						{
							string dbgHintString = string.Empty;
							dbgHintString += a.ToString() + ",";
							dbgHintString += b.ToString() + ",";
							dbgHintString += c.ToString() + ",";
							dbgHintString += d.ToString() + ",";
							NotifyCallFromStub(Common.ReportControl, RmiName_ReportControl, dbgHintString);
						}

						if (enableStubProfiling)
						{
							BeforeRmiSummary sm = new BeforeRmiSummary();
							sm.rmiID = Common.ReportControl;
							sm.rmiName = RmiName_ReportControl;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							BeforeRmiInvocation(sm);
						}
						// The start time is taken even when profiling is off. It is used only for
						// elapsedTime in the after-summary.
						long beforeCallTime = PreciseCurrentTime.GetTimeMs();

						bool __ret = ReportControl(remote, rmiContext, a, b, c, d);
						// A handler that returns false is treated as not implemented, so a real
						// handler should return true once it has handled the call.
						if (!__ret)
						{
							core.ShowNotImplementedRmiWarning(RmiName_ReportControl);
						}

						if (enableStubProfiling)
						{
							AfterRmiSummary sm = new AfterRmiSummary();
							sm.rmiID = Common.ReportControl;
							sm.rmiName = RmiName_ReportControl;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							sm.elapsedTime = PreciseCurrentTime.GetTimeMs() - beforeCallTime;
							AfterRmiInvocation(sm);
						}
					}
					break;
				case Common.BroadCastAction:    // string RmiName_BroadCastAction = "BroadCastAction";
					{
						RmiContext rmiContext = new RmiContext();
						rmiContext.sentFrom = pa.RemoteHostID;
						rmiContext.relayed = pa.IsRelayed;
						rmiContext.hostTag = hostTag;
						rmiContext.encryptMode = pa.EncryptMode;
						rmiContext.compressMode = pa.CompressMode;

						 
						System.Collections.Generic.List<System.Byte> a; JMarshaler.Read(__msg, out a);
						core.PostCheckReadMessage(__msg, RmiName_BroadCastAction);
												if (enableNotifyCallFromStub)
						{
							string dbgHintString = string.Empty;
							dbgHintString += a.ToString() + ",";
							NotifyCallFromStub(Common.BroadCastAction, RmiName_BroadCastAction, dbgHintString);
						}

						if (enableStubProfiling)
						{
							BeforeRmiSummary sm = new BeforeRmiSummary();
							sm.rmiID = Common.BroadCastAction;
							sm.rmiName = RmiName_BroadCastAction;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							BeforeRmiInvocation(sm);
						}
						long beforeCallTime = PreciseCurrentTime.GetTimeMs();

						bool __ret = BroadCastAction(remote, rmiContext, a);
						if (!__ret)
						{
							core.ShowNotImplementedRmiWarning(RmiName_BroadCastAction);
						}

						if (enableStubProfiling)
						{
							AfterRmiSummary sm = new AfterRmiSummary();
							sm.rmiID = Common.BroadCastAction;
							sm.rmiName = RmiName_BroadCastAction;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							sm.elapsedTime = PreciseCurrentTime.GetTimeMs() - beforeCallTime;
							AfterRmiInvocation(sm);
						}
					}
					break;
				case Common.BroadCastAuto:    // string RmiName_BroadCastAuto = "BroadCastAuto";
					{
						RmiContext rmiContext = new RmiContext();
						rmiContext.sentFrom = pa.RemoteHostID;
						rmiContext.relayed = pa.IsRelayed;
						rmiContext.hostTag = hostTag;
						rmiContext.encryptMode = pa.EncryptMode;
						rmiContext.compressMode = pa.CompressMode;

						 
						System.Int32 uidAcc; Marshaler.Read(__msg, out uidAcc);
						System.Boolean isAuto; Marshaler.Read(__msg, out isAuto);
						core.PostCheckReadMessage(__msg, RmiName_BroadCastAuto);
												if (enableNotifyCallFromStub)
						{
							string dbgHintString = string.Empty;
							dbgHintString += uidAcc.ToString() + ",";
							dbgHintString += isAuto.ToString() + ",";
							NotifyCallFromStub(Common.BroadCastAuto, RmiName_BroadCastAuto, dbgHintString);
						}

						if (enableStubProfiling)
						{
							BeforeRmiSummary sm = new BeforeRmiSummary();
							sm.rmiID = Common.BroadCastAuto;
							sm.rmiName = RmiName_BroadCastAuto;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							BeforeRmiInvocation(sm);
						}
						long beforeCallTime = PreciseCurrentTime.GetTimeMs();

						bool __ret = BroadCastAuto(remote, rmiContext, uidAcc, isAuto);
						if (!__ret)
						{
							core.ShowNotImplementedRmiWarning(RmiName_BroadCastAuto);
						}

						if (enableStubProfiling)
						{
							AfterRmiSummary sm = new AfterRmiSummary();
							sm.rmiID = Common.BroadCastAuto;
							sm.rmiName = RmiName_BroadCastAuto;
							sm.hostID = remote;
							sm.hostTag = hostTag;
							sm.elapsedTime = PreciseCurrentTime.GetTimeMs() - beforeCallTime;
							AfterRmiInvocation(sm);
						}
					}
					break;
				default:
					// An unrecognised number also puts the offset back and returns false, meaning
					// this stub did not take the message.
					__msg.ReadOffset = __first_offset;
					return false;
			}
			return true;
		}

		public override RmiID[] GetRmiIDList
		{
			get { return Common.RmiIDList; }
		}

	}
}

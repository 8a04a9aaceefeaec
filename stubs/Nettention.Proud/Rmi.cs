// Stand-in for the Nettention ProudNet library (Nettention.Proud): RmiProxy, RmiStub and the core (IRmiHost) they send through and are dispatched from.
using System;
using System.Collections.Generic;

namespace Nettention.Proud
{
	/// <summary>
	/// The object a proxy sends through and a stub is dispatched from: the NetClient or NetServer
	/// it is attached to.
	/// </summary>
	public interface IRmiHost
	{
		bool IsSimplePacketMode();
		/// <summary>Sends msg to each remote; false when nothing could be sent.</summary>
		bool Send(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID);
		/// <summary>Reports bytes left unread after a stub read all arguments of rmiName.</summary>
		void PostCheckReadMessage(Message msg, string rmiName);
		void ShowNotImplementedRmiWarning(string rmiName);
	}

	/// <summary>Base of the generated proxies. Attach it to a NetClient or NetServer before calling it.</summary>
	public abstract class RmiProxy
	{
		public IRmiHost core;

		public abstract RmiID[] GetRmiIDList();

		/// <summary>Hands the written message to the core; false when not attached or not connected.</summary>
		protected bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			if (core == null)
				return false;
			return core.Send(remotes, rmiContext ?? RmiContext.ReliableSend, msg, rmiName, rmiID);
		}
	}

	/// <summary>Base of the generated stubs. The core offers each received message to its stubs in attach order.</summary>
	public abstract class RmiStub
	{
		public delegate void AfterRmiInvocationDelegate(AfterRmiSummary summary);
		public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);

		public IRmiHost core;
		public bool enableStubProfiling = false;
		public bool enableNotifyCallFromStub = false;

		/// <summary>True when the message's RmiID is one of this stub's (the read position is restored otherwise).</summary>
		public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

		public abstract RmiID[] GetRmiIDList { get; }

		/// <summary>Called with the arguments as text when enableNotifyCallFromStub is set.</summary>
		public virtual void NotifyCallFromStub(RmiID rmiID, string rmiName, string paramString)
		{
			NetLog.Info("[Proud] " + rmiName + "(" + (int)rmiID + "): " + paramString);
		}

		public void ShowUnknownHostIDWarning(HostID remote)
		{
			NetLog.Warning("[Proud] " + GetType().FullName + ": message from unknown host " + (int)remote);
		}
	}

	/// <summary>Where the replacement reports warnings; a host may replace the writer.</summary>
	public static class NetLog
	{
		public static Action<string> Writer = s => Console.Error.WriteLine(s);

		public static void Info(string text) { Writer?.Invoke(text); }
		public static void Warning(string text) { Writer?.Invoke(text); }
	}

	/// <summary>
	/// What NetClient and NetServer share: the attached proxies and stubs, the dispatch of one
	/// received message into the stubs, and the warnings.
	/// </summary>
	public abstract class RmiHostBase : IRmiHost
	{
		readonly List<RmiProxy> m_proxies = new List<RmiProxy>();
		readonly List<RmiStub> m_stubs = new List<RmiStub>();

		public void AttachProxy(RmiProxy proxy)
		{
			if (proxy == null)
				throw new ArgumentNullException("proxy");
			lock (m_proxies)
			{
				proxy.core = this;
				if (!m_proxies.Contains(proxy))
					m_proxies.Add(proxy);
			}
		}

		public void AttachStub(RmiStub stub)
		{
			if (stub == null)
				throw new ArgumentNullException("stub");
			lock (m_stubs)
			{
				stub.core = this;
				if (!m_stubs.Contains(stub))
					m_stubs.Add(stub);
			}
		}

		public virtual bool IsSimplePacketMode()
		{
			return false;
		}

		public abstract bool Send(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID);

		public void PostCheckReadMessage(Message msg, string rmiName)
		{
			if (msg.ReadOffset != msg.Length)
				NetLog.Warning("[Proud] " + rmiName + ": " + (msg.Length - msg.ReadOffset) + " of " + msg.Length + " bytes left unread");
		}

		public void ShowNotImplementedRmiWarning(string rmiName)
		{
			NetLog.Warning("[Proud] " + rmiName + ": no handler (the stub's delegate returned false)");
		}

		/// <summary>Offers one received message to the stubs in attach order; false when none took it.</summary>
		protected bool Dispatch(HostID from, bool relayed, EncryptMode encryptMode, CompressMode compressMode, byte[] payload)
		{
			RmiStub[] stubs;
			lock (m_stubs)
				stubs = m_stubs.ToArray();
			Message msg = new Message(payload);
			ReceivedMessage pa = new ReceivedMessage();
			pa.RemoteHostID = from;
			pa.IsRelayed = relayed;
			pa.EncryptMode = encryptMode;
			pa.CompressMode = compressMode;
			pa.ReadOnlyMessage = msg;
			foreach (RmiStub stub in stubs)
			{
				msg.ReadOffset = 0;
				if (stub.ProcessReceivedMessage(pa, null))
					return true;
			}
			msg.ReadOffset = 0;
			RmiID id;
			msg.Read(out id);
			NetLog.Warning("[Proud] " + GetType().Name + ": no attached stub takes RmiID " + (int)id + " from host " + (int)from);
			return false;
		}

		public override string ToString()
		{
			return GetType().Name;
		}
	}
}

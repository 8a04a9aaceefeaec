// Stand-in for the Nettention ProudNet library (Nettention.Proud): NetServer, the server side the stand-in game servers host the RMI stubs and proxies on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
	public class StartServerParameter
	{
		/// <summary>TCP port to listen on (all addresses); 0 picks a free one (see NetServer.LocalPort).</summary>
		public int tcpPort;
		/// <summary>When set, a client whose NetConnectionParam.protocolVersion differs is refused (ProtocolVersionMismatch).</summary>
		public Guid protocolVersion = new Guid();
	}

	public class NetClientInfo
	{
		public HostID hostID;
		public string tcpAddrFromServer;
	}

	/// <summary>
	/// Listens on a TCP port, gives each client that says hello a HostID (2, 3, ...; P2P groups
	/// take numbers from the same counter) and answers JoinServerComplete. Threading: one thread
	/// accepts, one thread per client reads; every ClientJoinHandler / ClientLeaveHandler call and
	/// every stub handler runs on the one dispatch thread of this server, one at a time, in arrival
	/// order. Proxy calls, group calls and CloseConnection may be made from any thread.
	/// A client's call addressed to HostID_Server goes to the attached stubs; one addressed to a
	/// client or a P2P group is relayed to that client or to every group member (the sender too,
	/// if it is a member) with IsRelayed set. A proxy call from the server may address clients or groups.
	/// </summary>
	public class NetServer : RmiHostBase
	{
		public delegate void ClientJoinDelegate(NetClientInfo clientInfo);
		public delegate void ClientLeaveDelegate(NetClientInfo clientInfo, ErrorInfo errorInfo, ByteArray comment);

		public ClientJoinDelegate ClientJoinHandler;
		public ClientLeaveDelegate ClientLeaveHandler;

		class Client
		{
			public NetClientInfo info;
			public TcpClient tcp;
			public NetworkStream stream;
			public readonly object sendLock = new object();
		}

		readonly object m_lock = new object();
		readonly Dictionary<HostID, Client> m_clients = new Dictionary<HostID, Client>();
		readonly Dictionary<HostID, List<HostID>> m_groups = new Dictionary<HostID, List<HostID>>();
		int m_nextHostID = (int)HostID.HostID_Server + 1;
		TcpListener m_listener;
		System.Guid m_version;
		BlockingCollection<Action> m_work;

		/// <summary>The port listened on, once started.</summary>
		public int LocalPort { get; private set; }

		/// <summary>Starts listening; throws when the port cannot be bound.</summary>
		public void Start(StartServerParameter param)
		{
			m_version = param.protocolVersion != null ? param.protocolVersion.value : System.Guid.Empty;
			m_listener = new TcpListener(IPAddress.Any, param.tcpPort);
			m_listener.Start();
			LocalPort = ((IPEndPoint)m_listener.LocalEndpoint).Port;
			m_work = new BlockingCollection<Action>();
			BlockingCollection<Action> work = m_work;
			TcpListener listener = m_listener;
			Thread dispatch = new Thread(() => DispatchLoop(work));
			dispatch.IsBackground = true;
			dispatch.Name = "NetServer dispatch :" + LocalPort;
			dispatch.Start();
			Thread accept = new Thread(() => AcceptLoop(listener));
			accept.IsBackground = true;
			accept.Name = "NetServer accept :" + LocalPort;
			accept.Start();
		}

		/// <summary>Stops listening and closes every connection; no leave handlers are called.</summary>
		public void Stop()
		{
			List<Client> all;
			lock (m_lock)
			{
				if (m_listener == null)
					return;
				m_listener.Stop();
				m_listener = null;
				all = new List<Client>(m_clients.Values);
				m_clients.Clear();
				m_groups.Clear();
				m_work.CompleteAdding();
			}
			foreach (Client c in all)
				c.tcp.Close();
		}

		public HostID[] GetClientHostIDs()
		{
			lock (m_lock)
				return new List<HostID>(m_clients.Keys).ToArray();
		}

		public NetClientInfo GetClientInfo(HostID clientHostID)
		{
			lock (m_lock)
			{
				Client c;
				return m_clients.TryGetValue(clientHostID, out c) ? c.info : null;
			}
		}

		/// <summary>Closes a client's connection; its ClientLeaveHandler call follows on the dispatch thread.</summary>
		public bool CloseConnection(HostID clientHostID)
		{
			Client c;
			lock (m_lock)
			{
				if (!m_clients.TryGetValue(clientHostID, out c))
					return false;
			}
			c.tcp.Close();
			return true;
		}

		/// <summary>Makes a P2P group of the given clients (none is fine) and returns its HostID.</summary>
		public HostID CreateP2PGroup(HostID[] members)
		{
			HostID group;
			lock (m_lock)
			{
				group = (HostID)m_nextHostID++;
				m_groups[group] = new List<HostID>();
			}
			if (members != null)
				foreach (HostID m in members)
					JoinP2PGroup(m, group);
			return group;
		}

		/// <summary>
		/// Adds a client to a group. The new member gets P2PMemberJoin for each member (itself
		/// included); every other member gets P2PMemberJoin for the new one.
		/// </summary>
		public bool JoinP2PGroup(HostID memberHostID, HostID groupHostID)
		{
			List<Outgoing> outgoing = new List<Outgoing>();
			lock (m_lock)
			{
				List<HostID> members;
				if (!m_groups.TryGetValue(groupHostID, out members) || !m_clients.ContainsKey(memberHostID) || members.Contains(memberHostID))
					return false;
				members.Add(memberHostID);
				int count = members.Count;
				foreach (HostID m in members)
				{
					MemberFrame(outgoing, FrameKind.MemberJoin, memberHostID, m, groupHostID, count);
					if (m != memberHostID)
						MemberFrame(outgoing, FrameKind.MemberJoin, m, memberHostID, groupHostID, count);
				}
			}
			Flush(outgoing);
			return true;
		}

		/// <summary>
		/// Removes a client from a group. It gets P2PMemberLeave for each member (itself
		/// included); every remaining member gets P2PMemberLeave for it.
		/// </summary>
		public bool LeaveP2PGroup(HostID memberHostID, HostID groupHostID)
		{
			List<Outgoing> outgoing = new List<Outgoing>();
			bool ok;
			lock (m_lock)
				ok = LeaveGroupLocked(outgoing, memberHostID, groupHostID, true);
			Flush(outgoing);
			return ok;
		}

		/// <summary>Removes every member (as LeaveP2PGroup does) and the group.</summary>
		public bool DestroyP2PGroup(HostID groupHostID)
		{
			List<Outgoing> outgoing = new List<Outgoing>();
			lock (m_lock)
			{
				List<HostID> members;
				if (!m_groups.TryGetValue(groupHostID, out members))
					return false;
				foreach (HostID m in members.ToArray())
					LeaveGroupLocked(outgoing, m, groupHostID, true);
				m_groups.Remove(groupHostID);
			}
			Flush(outgoing);
			return true;
		}

		public HostID[] GetP2PGroupMembers(HostID groupHostID)
		{
			lock (m_lock)
			{
				List<HostID> members;
				return m_groups.TryGetValue(groupHostID, out members) ? members.ToArray() : new HostID[0];
			}
		}

		bool LeaveGroupLocked(List<Outgoing> outgoing, HostID memberHostID, HostID groupHostID, bool tellLeaver)
		{
			List<HostID> members;
			if (!m_groups.TryGetValue(groupHostID, out members) || !members.Contains(memberHostID))
				return false;
			int count = members.Count - 1;
			foreach (HostID m in members)
			{
				if (tellLeaver)
					MemberFrame(outgoing, FrameKind.MemberLeave, memberHostID, m, groupHostID, count);
				if (m != memberHostID)
					MemberFrame(outgoing, FrameKind.MemberLeave, m, memberHostID, groupHostID, count);
			}
			members.Remove(memberHostID);
			return true;
		}

		struct Outgoing
		{
			public Client to;
			public MemoryStream frame;
		}

		/// <summary>Queues a member join/leave frame for client 'to' (under m_lock; written by Flush outside it).</summary>
		void MemberFrame(List<Outgoing> outgoing, FrameKind kind, HostID to, HostID member, HostID group, int count)
		{
			Client c;
			if (!m_clients.TryGetValue(to, out c))
				return;
			MemoryStream ms = Wire.Begin(kind);
			Wire.PutInt(ms, (int)member);
			Wire.PutInt(ms, (int)group);
			Wire.PutInt(ms, count);
			outgoing.Add(new Outgoing { to = c, frame = ms });
		}

		static void Flush(List<Outgoing> outgoing)
		{
			foreach (Outgoing o in outgoing)
				WriteTo(o.to, o.frame);
		}

		public override bool Send(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			if (remotes == null)
				return false;
			return Deliver(remotes, HostID.HostID_Server, false, rmiContext.encryptMode, rmiContext.compressMode, msg.Data);
		}

		/// <summary>Writes the message to every client the targets name (groups expanded); true when at least one got it.</summary>
		bool Deliver(IEnumerable<HostID> targets, HostID from, bool relayed, EncryptMode em, CompressMode cm, byte[] payload)
		{
			List<Client> to = new List<Client>();
			lock (m_lock)
			{
				foreach (HostID h in targets)
				{
					Client c;
					List<HostID> members;
					if (m_clients.TryGetValue(h, out c))
					{
						if (!to.Contains(c))
							to.Add(c);
					}
					else if (m_groups.TryGetValue(h, out members))
					{
						foreach (HostID m in members)
							if (m_clients.TryGetValue(m, out c) && !to.Contains(c))
								to.Add(c);
					}
				}
			}
			bool any = false;
			foreach (Client c in to)
			{
				MemoryStream ms = Wire.Begin(FrameKind.RmiFromHost);
				Wire.PutInt(ms, (int)from);
				ms.WriteByte(relayed ? (byte)1 : (byte)0);
				ms.WriteByte((byte)em);
				ms.WriteByte((byte)cm);
				ms.Write(payload, 0, payload.Length);
				any |= WriteTo(c, ms);
			}
			return any;
		}

		static bool WriteTo(Client c, MemoryStream body)
		{
			lock (c.sendLock)
			{
				try
				{
					Wire.WriteFrame(c.stream, body);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		void DispatchLoop(BlockingCollection<Action> work)
		{
			foreach (Action a in work.GetConsumingEnumerable())
			{
				try
				{
					a();
				}
				catch (Exception ex)
				{
					NetLog.Warning("[Proud] NetServer handler threw: " + ex);
				}
			}
		}

		void Post(Action a)
		{
			try
			{
				m_work.Add(a);
			}
			catch (InvalidOperationException)
			{
				// stopped
			}
		}

		void AcceptLoop(TcpListener listener)
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				tcp.NoDelay = true;
				Thread t = new Thread(() => ClientLoop(tcp));
				t.IsBackground = true;
				t.Start();
			}
		}

		void ClientLoop(TcpClient tcp)
		{
			Client me = new Client();
			me.tcp = tcp;
			me.stream = tcp.GetStream();
			bool joined = false;
			try
			{
				byte[] body;
				while ((body = Wire.ReadFrame(me.stream)) != null)
				{
					int pos = 1;
					switch ((FrameKind)body[0])
					{
						case FrameKind.Hello:
						{
							if (joined)
								break;
							byte[] g = new byte[16];
							Buffer.BlockCopy(body, 1, g, 0, 16);
							MemoryStream reply = Wire.Begin(FrameKind.JoinResult);
							if (m_version != System.Guid.Empty && new System.Guid(g) != m_version)
							{
								Wire.PutInt(reply, (int)ErrorType.ProtocolVersionMismatch);
								Wire.PutInt(reply, 0);
								WriteTo(me, reply);
								return;
							}
							lock (m_lock)
							{
								if (m_listener == null)
									return;
								me.info = new NetClientInfo();
								me.info.hostID = (HostID)m_nextHostID++;
								me.info.tcpAddrFromServer = tcp.Client.RemoteEndPoint.ToString();
								m_clients[me.info.hostID] = me;
								joined = true;
								Wire.PutInt(reply, (int)ErrorType.Ok);
								Wire.PutInt(reply, (int)me.info.hostID);
								WriteTo(me, reply);
							}
							NetClientInfo info = me.info;
							Post(() => { if (ClientJoinHandler != null) ClientJoinHandler(info); });
							break;
						}
						case FrameKind.RmiToHosts:
						{
							if (!joined)
								break;
							int n = Wire.GetInt(body, ref pos);
							List<HostID> targets = new List<HostID>();
							for (int i = 0; i < n; i++)
								targets.Add((HostID)Wire.GetInt(body, ref pos));
							EncryptMode em = (EncryptMode)body[pos++];
							CompressMode cm = (CompressMode)body[pos++];
							byte[] payload = new byte[body.Length - pos];
							Buffer.BlockCopy(body, pos, payload, 0, payload.Length);
							HostID from = me.info.hostID;
							if (targets.Remove(HostID.HostID_Server))
								Post(() => Dispatch(from, false, em, cm, payload));
							if (targets.Count > 0)
								Deliver(targets, from, true, em, cm, payload);
							break;
						}
						case FrameKind.Ping:
						{
							MemoryStream pong = Wire.Begin(FrameKind.Pong);
							pong.Write(body, 1, 8);
							WriteTo(me, pong);
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				tcp.Close();
				if (joined)
				{
					bool wasListed;
					List<Outgoing> outgoing = new List<Outgoing>();
					lock (m_lock)
					{
						wasListed = m_clients.Remove(me.info.hostID);
						if (wasListed)
							foreach (HostID g in new List<HostID>(m_groups.Keys))
								LeaveGroupLocked(outgoing, me.info.hostID, g, false);
					}
					Flush(outgoing);
					if (wasListed)
					{
						NetClientInfo info = me.info;
						Post(() => { if (ClientLeaveHandler != null) ClientLeaveHandler(info, new ErrorInfo(ErrorType.DisconnectFromRemote), new ByteArray()); });
					}
				}
			}
		}
	}
}

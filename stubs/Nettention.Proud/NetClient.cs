// Stand-in for the Nettention ProudNet library (Nettention.Proud): NetClient, the client that connects to a server over TCP.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
	/// <summary>ProudNet's protocol-version Guid.</summary>
	public class Guid
	{
		public System.Guid value;

		public Guid() { }
		public Guid(System.Guid value) { this.value = value; }

		public override string ToString() { return value.ToString(); }
	}

	public class NetConnectionParam
	{
		public string serverIP = string.Empty;
		public ushort serverPort;
		/// <summary>Must equal the server's StartServerParameter.protocolVersion (both may stay unset).</summary>
		public Guid protocolVersion = new Guid();
	}

	/// <summary>
	/// Connects to a NetServer over TCP. Connect starts a background thread that connects (10 s
	/// timeout), says hello and then reads frames; everything it receives (join result, RMI
	/// messages, P2P member join/leave, loss of the server) is queued and handed to the handlers
	/// and the attached stubs by FrameMove, on the caller's thread, in arrival order. A proxy call
	/// writes its frame at once on the caller's thread; a call to a peer's HostID goes to the
	/// server, which relays it; a call to the local HostID is queued for the local stubs.
	/// </summary>
	public class NetClient : RmiHostBase
	{
		public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
		public delegate void LeaveServerDelegate(ErrorInfo errorInfo);
		public delegate void P2PMemberJoinDelegate(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField);
		public delegate void P2PMemberLeaveDelegate(HostID memberHostID, HostID groupHostID, int memberCount);

		public JoinServerCompleteDelegate JoinServerCompleteHandler;
		public LeaveServerDelegate LeaveServerHandler;
		public P2PMemberJoinDelegate P2PMemberJoinHandler;
		public P2PMemberLeaveDelegate P2PMemberLeaveHandler;

		/// <summary>How long a TCP connect may take before JoinServerComplete reports TCPConnectFailure.</summary>
		public static int ConnectTimeoutMs = 10000;
		const int PING_INTERVAL_MS = 1000;

		readonly object m_sendLock = new object();
		readonly ConcurrentQueue<QueuedEvent> m_events = new ConcurrentQueue<QueuedEvent>();
		TcpClient m_tcp;
		NetworkStream m_stream;
		int m_generation;
		bool m_busy;                  // a connection attempt or connection is alive
		volatile bool m_connected;
		volatile int m_localHostID;
		volatile int m_lastPingMs = -1;
		long m_lastPingSentMs = -PING_INTERVAL_MS;

		struct QueuedEvent
		{
			public int generation;
			public Action action;
		}

		/// <summary>Starts connecting; false when a connection (or attempt) is already alive or the parameters are unusable.</summary>
		public bool Connect(NetConnectionParam param)
		{
			if (param == null || string.IsNullOrEmpty(param.serverIP))
				return false;
			int generation;
			lock (m_sendLock)
			{
				if (m_busy)
					return false;
				m_busy = true;
				generation = ++m_generation;
			}
			string ip = param.serverIP;
			int port = param.serverPort;
			System.Guid version = param.protocolVersion != null ? param.protocolVersion.value : System.Guid.Empty;
			Thread t = new Thread(() => Run(generation, ip, port, version));
			t.IsBackground = true;
			t.Name = "NetClient " + ip + ":" + port;
			t.Start();
			return true;
		}

		/// <summary>Closes the connection at once. The handlers are not called for it; queued events of the connection are dropped.</summary>
		public void Disconnect()
		{
			TcpClient tcp;
			lock (m_sendLock)
			{
				m_generation++;
				m_busy = false;
				m_connected = false;
				m_localHostID = (int)HostID.HostID_None;
				m_lastPingMs = -1;
				tcp = m_tcp;
				m_tcp = null;
				m_stream = null;
			}
			if (tcp != null)
				tcp.Close();
		}

		public HostID GetLocalHostID()
		{
			return (HostID)m_localHostID;
		}

		/// <summary>Round trip to the server in ms as last measured; -1 before the first measurement or for other hosts.</summary>
		public int GetLastUnreliablePingMs(HostID remoteHostID)
		{
			if (remoteHostID != HostID.HostID_Server || !m_connected)
				return -1;
			return m_lastPingMs;
		}

		/// <summary>Delivers the queued events and messages; call it every frame.</summary>
		public void FrameMove()
		{
			if (m_connected && PreciseCurrentTime.GetTimeMs() - m_lastPingSentMs >= PING_INTERVAL_MS)
			{
				m_lastPingSentMs = PreciseCurrentTime.GetTimeMs();
				MemoryStream ping = Wire.Begin(FrameKind.Ping);
				ping.Write(BitConverter.GetBytes(m_lastPingSentMs), 0, 8);
				WriteFrame(ping);
			}
			int count = m_events.Count;
			QueuedEvent e;
			while (count-- > 0 && m_events.TryDequeue(out e))
			{
				if (e.generation == Volatile.Read(ref m_generation))
					e.action();
			}
		}

		public override bool Send(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
		{
			if (!m_connected || remotes == null)
				return false;
			HostID local = GetLocalHostID();
			byte[] payload = msg.Data;
			int others = 0;
			foreach (HostID h in remotes)
			{
				if (h == local)
				{
					EncryptMode em = rmiContext.encryptMode;
					CompressMode cm = rmiContext.compressMode;
					Enqueue(m_generation, () => Dispatch(local, false, em, cm, payload));
				}
				else
					others++;
			}
			if (others == 0)
				return true;
			MemoryStream ms = Wire.Begin(FrameKind.RmiToHosts);
			Wire.PutInt(ms, others);
			foreach (HostID h in remotes)
				if (h != local)
					Wire.PutInt(ms, (int)h);
			ms.WriteByte((byte)rmiContext.encryptMode);
			ms.WriteByte((byte)rmiContext.compressMode);
			ms.Write(payload, 0, payload.Length);
			return WriteFrame(ms);
		}

		bool WriteFrame(MemoryStream body)
		{
			lock (m_sendLock)
			{
				if (m_stream == null)
					return false;
				try
				{
					Wire.WriteFrame(m_stream, body);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		void Enqueue(int generation, Action action)
		{
			QueuedEvent e;
			e.generation = generation;
			e.action = action;
			m_events.Enqueue(e);
		}

		void Run(int generation, string ip, int port, System.Guid version)
		{
			TcpClient tcp = new TcpClient();
			tcp.NoDelay = true;
			try
			{
				if (!tcp.ConnectAsync(ip, port).Wait(ConnectTimeoutMs))
					throw new TimeoutException("connect timed out");
			}
			catch (Exception ex)
			{
				tcp.Close();
				Exception inner = ex is AggregateException && ex.InnerException != null ? ex.InnerException : ex;
				Finish(generation, null, () => RaiseJoin(new ErrorInfo(ErrorType.TCPConnectFailure, inner.Message)));
				return;
			}

			NetworkStream stream = tcp.GetStream();
			lock (m_sendLock)
			{
				if (generation != m_generation)
				{
					tcp.Close();
					return;
				}
				m_tcp = tcp;
				m_stream = stream;
			}
			MemoryStream hello = Wire.Begin(FrameKind.Hello);
			hello.Write(version.ToByteArray(), 0, 16);
			WriteFrame(hello);

			bool joined = false;
			try
			{
				byte[] body;
				while ((body = Wire.ReadFrame(stream)) != null)
				{
					int pos = 1;
					switch ((FrameKind)body[0])
					{
						case FrameKind.JoinResult:
						{
							ErrorType error = (ErrorType)Wire.GetInt(body, ref pos);
							int hostID = Wire.GetInt(body, ref pos);
							if (error != ErrorType.Ok)
							{
								Finish(generation, tcp, () => RaiseJoin(new ErrorInfo(error)));
								return;
							}
							lock (m_sendLock)
							{
								if (generation != m_generation)
									return;
								m_localHostID = hostID;
								m_connected = true;
							}
							joined = true;
							Enqueue(generation, () => RaiseJoin(new ErrorInfo(ErrorType.Ok)));
							break;
						}
						case FrameKind.RmiFromHost:
						{
							HostID from = (HostID)Wire.GetInt(body, ref pos);
							bool relayed = body[pos++] != 0;
							EncryptMode em = (EncryptMode)body[pos++];
							CompressMode cm = (CompressMode)body[pos++];
							byte[] payload = new byte[body.Length - pos];
							Buffer.BlockCopy(body, pos, payload, 0, payload.Length);
							Enqueue(generation, () => Dispatch(from, relayed, em, cm, payload));
							break;
						}
						case FrameKind.MemberJoin:
						{
							HostID member = (HostID)Wire.GetInt(body, ref pos);
							HostID group = (HostID)Wire.GetInt(body, ref pos);
							int count = Wire.GetInt(body, ref pos);
							Enqueue(generation, () => { if (P2PMemberJoinHandler != null) P2PMemberJoinHandler(member, group, count, new ByteArray()); });
							break;
						}
						case FrameKind.MemberLeave:
						{
							HostID member = (HostID)Wire.GetInt(body, ref pos);
							HostID group = (HostID)Wire.GetInt(body, ref pos);
							int count = Wire.GetInt(body, ref pos);
							Enqueue(generation, () => { if (P2PMemberLeaveHandler != null) P2PMemberLeaveHandler(member, group, count); });
							break;
						}
						case FrameKind.Pong:
							m_lastPingMs = (int)(PreciseCurrentTime.GetTimeMs() - BitConverter.ToInt64(body, pos));
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			ErrorInfo info = new ErrorInfo(ErrorType.DisconnectFromRemote);
			if (joined)
				Finish(generation, tcp, () => { if (LeaveServerHandler != null) LeaveServerHandler(info); });
			else
				Finish(generation, tcp, () => RaiseJoin(new ErrorInfo(ErrorType.TCPConnectFailure, "closed by the server")));
		}

		/// <summary>Ends the connection of this generation (unless Disconnect already did) and queues its last event.</summary>
		void Finish(int generation, TcpClient tcp, Action last)
		{
			lock (m_sendLock)
			{
				if (generation != m_generation)
				{
					if (tcp != null)
						tcp.Close();
					return;
				}
				m_busy = false;
				m_connected = false;
				m_localHostID = (int)HostID.HostID_None;
				m_tcp = null;
				m_stream = null;
				Enqueue(generation, last);
			}
			if (tcp != null)
				tcp.Close();
		}

		void RaiseJoin(ErrorInfo info)
		{
			if (JoinServerCompleteHandler != null)
				JoinServerCompleteHandler(info, new ByteArray());
		}
	}
}

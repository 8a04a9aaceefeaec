// Stand-in for the game server (JNetClient's TCP protocol): one request frame per connection, one reply frame, answered by the handlers of this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using JEvtSys;
using UtilSys;

namespace Server
{
	/// <summary>
	/// Frame (both ways): Int32 prefix, then JUtil.EncryptData of a JEventBuff. The client's
	/// prefix is the encrypted length + 2 (JNetClient.Send); the reply's prefix is the whole
	/// frame's length (encrypted length + 4), so the client's reader, which stops once the bytes
	/// read reach the prefix, always has the whole frame.
	/// Request: Int16 event id, Int32 account UID, JShort auth code, nested body buffer.
	/// Reply: Int16 ACK id, Int16 JError, Dictionary&lt;short,byte&gt; quest completions,
	/// List&lt;short&gt; achievement completions, nested body buffer (QuickLZ over 100 bytes when
	/// smaller, as the client does).
	/// A request without handler is answered with its ACK id and eFRET_FAILED. Before a handler
	/// runs, the stand-in's day turns if it is over (Ranking.TurnDay) and the caller's daily counts
	/// come back at his first request of a new day (Daily.Turn).
	/// </summary>
	public class GameServer
	{
		class Entry
		{
			public Func<Call, JError> Fn;
			public bool Login;
		}

		static readonly Dictionary<EEventID, Entry> s_handlers = Collect();

		TcpListener m_listener;
		public int Port { get; private set; }

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and sets Ports.Game.</summary>
		public static GameServer Start(int port)
		{
			GameServer s = new GameServer();
			s.m_listener = new TcpListener(IPAddress.Loopback, port);
			s.m_listener.Start();
			s.Port = ((IPEndPoint)s.m_listener.LocalEndpoint).Port;
			Ports.Game = s.Port;
			Thread t = new Thread(s.AcceptLoop);
			t.IsBackground = true;
			t.Name = "game :" + s.Port;
			t.Start();
			return s;
		}

		public void Stop()
		{
			m_listener.Stop();
		}

		/// <summary>Sets (or with null removes) the handler of a request, e.g. from a test.</summary>
		public static void SetHandler(EEventID request, Func<Call, JError> fn, bool login = true)
		{
			lock (Accounts.Sync)
			{
				if (fn == null)
					s_handlers.Remove(request);
				else
					s_handlers[request] = new Entry { Fn = fn, Login = login };
			}
		}

		public static bool HasHandler(EEventID request)
		{
			lock (Accounts.Sync)
				return s_handlers.ContainsKey(request);
		}

		static Dictionary<EEventID, Entry> Collect()
		{
			Dictionary<EEventID, Entry> map = new Dictionary<EEventID, Entry>();
			foreach (Type t in typeof(GameServer).Assembly.GetTypes())
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					foreach (HandlerAttribute h in m.GetCustomAttributes<HandlerAttribute>())
					{
						if (map.ContainsKey(h.Request))
							throw new InvalidOperationException("two handlers for " + h.Request + ": " + t.Name + "." + m.Name);
						map[h.Request] = new Entry { Fn = (Func<Call, JError>)m.CreateDelegate(typeof(Func<Call, JError>)), Login = h.Login };
					}
			return map;
		}

		void AcceptLoop()
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = m_listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(tcp));
			}
		}

		static void Serve(TcpClient tcp)
		{
			using (tcp)
			{
				try
				{
					NetworkStream stream = tcp.GetStream();
					stream.ReadTimeout = 30000;
					byte[] head = ReadExactly(stream, 4);
					if (head == null)
						return;
					byte[] enc = ReadExactly(stream, BitConverter.ToInt32(head, 0) - 2);
					if (enc == null)
						return;
					byte[] reply = Handle(enc);
					stream.Write(reply, 0, reply.Length);
					stream.Flush();
				}
				catch (Exception ex)
				{
					Log.Error("game", ex.Message);
				}
			}
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			if (count < 0)
				return null;
			byte[] buf = new byte[count];
			int got = 0;
			while (got < count)
			{
				int n = stream.Read(buf, got, count - got);
				if (n <= 0)
					return null;
				got += n;
			}
			return buf;
		}

		/// <summary>One encrypted request (without prefix) in, one whole reply frame (with prefix) out.</summary>
		public static byte[] Handle(byte[] encrypted)
		{
			byte[] plain;
			JUtil.DecryptData(encrypted, out plain);
			JEventBuff buf = new JEventBuff(plain);
			short evt = 0;
			int uid = 0;
			JShort auth = 0;
			JEventBuff body = new JEventBuff();
			buf.Get(ref evt).Get(ref uid).Get(ref auth).Get(ref body);
			if (body.m_bIsCompress)
				body.Decompress();

			Call c = new Call();
			c.ReqID = (EEventID)evt;
			c.AckID = JEventAck.GetAckID(c.ReqID);
			if (c.AckID == EEventID.eDefault)
				c.AckID = (EEventID)(evt + 1);
			c.AccountUID = uid;
			c.AuthCode = auth;
			c.Req = body;

			JError result;
			lock (Accounts.Sync)
			{
				result = Run(c);
				Accounts.Dirty = true;
			}
			if (result != JError.eSUCCESS)
				c.Ack = new JEventBuff();
			Log.Info("game", c.ReqID + " uid=" + uid + " -> " + c.AckID + " " + result);

			if (c.Ack.m_listBuff.Count > 100)
				c.Ack.Compress(false);
			JEventBuff o = new JEventBuff();
			o.Put((short)c.AckID).Put((short)result).Put(c.QuestComplete).Put(c.AchieveComplete).Put(c.Ack);
			byte[] enc = JUtil.EncryptData(o.m_listBuff.ToArray());
			byte[] frame = new byte[enc.Length + 4];
			Buffer.BlockCopy(BitConverter.GetBytes(frame.Length), 0, frame, 0, 4);
			Buffer.BlockCopy(enc, 0, frame, 4, enc.Length);
			return frame;
		}

		static JError Run(Call c)
		{
			Entry e;
			if (!s_handlers.TryGetValue(c.ReqID, out e))
			{
				Log.Error("game", "no handler for " + c.ReqID);
				return JError.eFRET_FAILED;
			}
			Ranking.TurnDay();
			if (e.Login)
			{
				c.Account = Accounts.Get(c.AccountUID);
				if (c.Account == null || (short)c.Account.Data.m_sAuthCode != (short)c.AuthCode)
					return JError.eFRET_WRONG_AUTH_CODE;
				c.Account.LastSeen = DateTime.Now;
				Daily.Turn(c.Account);
			}
			try
			{
				Progress.State before = Progress.Take(c.Account);
				JError r = e.Fn(c);
				if (r == JError.eFRET_OK)
					Progress.After(c, before);
				return r;
			}
			catch (Exception ex)
			{
				Log.Error("game", c.ReqID + ": " + ex);
				return JError.eFRET_FAILED;
			}
		}
	}
}

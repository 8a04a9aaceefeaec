// Stand-in for the game's web servers (patch, server-list and notice hosts): a small HTTP/1.1 server on 127.0.0.1 that answers by path, ignoring the host (the client reaches it through http_proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
	/// <summary>
	/// Answers GET requests in proxy form ("GET http://host/path?q HTTP/1.1") or origin form
	/// ("GET /path?q HTTP/1.1"), one request per connection:
	///   BundleHelper.GetCorePath() + X.txt   the core file Info.InitCore reads (built here; see CoreFile)
	///   .../CheckAppState.aspx          app state JSON (not blocked, not white-listed)
	///   .../recommendserver.aspx?...    server list JSON naming 127.0.0.1 and Ports
	///   .../me/friends?...              the Facebook Graph friend query (Friend.GraphFriends)
	///   .../Pack_N/?_CRC.txt?..., .../Pack_N/X_CRC.txt   pack list "name,crc32" of the files in
	///                                   Root/.../Pack_N/ (unless the file itself exists)
	///   anything else                   the file Root + path, else 404
	/// Root is Assets/Web of the checkout (or $WEB_ROOT); a file there wins over a built answer.
	/// </summary>
	public class WebServer
	{
		public static string Root = FindRoot();

		TcpListener m_listener;
		public int Port { get; private set; }

		/// <summary>Listens on 127.0.0.1:port (0 = a free port) and sets Ports.Web.</summary>
		public static WebServer Start(int port)
		{
			WebServer s = new WebServer();
			s.m_listener = new TcpListener(IPAddress.Loopback, port);
			s.m_listener.Start();
			s.Port = ((IPEndPoint)s.m_listener.LocalEndpoint).Port;
			Ports.Web = s.Port;
			Thread t = new Thread(s.AcceptLoop);
			t.IsBackground = true;
			t.Name = "web :" + s.Port;
			t.Start();
			return s;
		}

		public void Stop()
		{
			m_listener.Stop();
		}

		static string FindRoot()
		{
			string env = Environment.GetEnvironmentVariable("WEB_ROOT");
			if (!string.IsNullOrEmpty(env))
				return env;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Web")))
						return Path.Combine(d.FullName, "Assets", "Web");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Web");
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
					string head = ReadHead(stream);
					if (head == null)
						return;
					string[] line = head.Split('\n')[0].Trim().Split(' ');
					if (line.Length < 2 || (line[0] != "GET" && line[0] != "HEAD"))
					{
						Write(stream, 405, "text/plain", Encoding.UTF8.GetBytes("GET only"), false);
						return;
					}
					string target = line[1];
					int scheme = target.IndexOf("://", StringComparison.Ordinal);
					if (scheme >= 0)
					{
						int slash = target.IndexOf('/', scheme + 3);
						target = slash >= 0 ? target.Substring(slash) : "/";
					}
					int q = target.IndexOf('?');
					string path = Uri.UnescapeDataString(q >= 0 ? target.Substring(0, q) : target);
					string query = q >= 0 ? target.Substring(q + 1) : string.Empty;

					string type;
					byte[] body = Answer(path, query, out type);
					int status = body != null ? 200 : 404;
					if (body == null)
					{
						type = "text/plain";
						body = Encoding.UTF8.GetBytes("not found: " + path);
					}
					Log.Info("web", status + " " + line[1]);
					Write(stream, status, type, body, line[0] == "HEAD");
				}
				catch (Exception ex)
				{
					Log.Error("web", ex.Message);
				}
			}
		}

		/// <summary>The body for a path (null = 404).</summary>
		public static byte[] Answer(string path, string query, out string type)
		{
			type = "application/json";
			string name = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
			if (name == "checkappstate.aspx")
				return Encoding.UTF8.GetBytes("{\"strMsg\":\"\",\"bIsBlockApp\":false,\"bIsWhite\":false}");
			if (name == "recommendserver.aspx")
				return Encoding.UTF8.GetBytes(ServerListJson(query));
			if (path.EndsWith("/me/friends"))
			{
				string friends = Friend.GraphFriends(path, query);
				return friends != null ? Encoding.UTF8.GetBytes(friends) : null;
			}

			type = "application/octet-stream";
			string file = LocalPath(path);
			if (file != null && File.Exists(file))
			{
				if (name.EndsWith(".txt") || name.EndsWith(".json") || name.EndsWith(".xml"))
					type = "text/plain; charset=utf-8";
				return File.ReadAllBytes(file);
			}
			if (name.EndsWith(".txt") && path.Substring(0, path.LastIndexOf('/') + 1) == new Uri(BundleHelper.GetCorePath()).AbsolutePath)
			{
				type = "text/plain; charset=utf-8";
				return Encoding.UTF8.GetBytes(CoreFile());
			}
			// Without a platform define the client asks for ".../Pack_N/?_CRC.txt?nocache=...".
			bool crcList = name.EndsWith("_crc.txt") || (name.Length == 0 && query.StartsWith("_CRC.txt", StringComparison.OrdinalIgnoreCase));
			if (crcList)
			{
				string dir = LocalPath(path.Substring(0, path.LastIndexOf('/') + 1));
				if (dir != null && Directory.Exists(dir))
				{
					type = "text/plain; charset=utf-8";
					return Encoding.UTF8.GetBytes(PackList(dir));
				}
			}
			return null;
		}

		/// <summary>Pack volume the core file names; its packs are the files of Root/Pack/Pack_&lt;VolPack&gt;/.</summary>
		public static int VolPack = 1;

		/// <summary>
		/// The core file in Info.InitCore's "Key=Value" format: this client's version, no repair,
		/// the server list at &lt;core host&gt;/ServerList/ and the packs at &lt;core host&gt;/Pack/
		/// (any host reaches this server through http_proxy).
		/// </summary>
		public static string CoreFile()
		{
			string host = new Uri(BundleHelper.GetCorePath()).GetLeftPart(UriPartial.Authority) + "/";
			return "Version=" + Info.APPLICATION_VERSION + "\n"
				+ "RepairServer=false\n"
				+ "LinkWeb=\n"
				+ "ServerListURL=" + host + "ServerList/\n"
				+ "PathPack=" + host + "Pack/\n"
				+ "VolPack=" + VolPack + "\n";
		}

		/// <summary>Root + path, or null when the path leaves Root.</summary>
		static string LocalPath(string path)
		{
			string full = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
			string root = Path.GetFullPath(Root);
			return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
		}

		/// <summary>"name,crc" per pack file (CRC-32 as WWW.LoadFromCacheOrDownload checks it), '\n' between lines, none after the last.</summary>
		public static string PackList(string dir)
		{
			List<string> lines = new List<string>();
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				string n = Path.GetFileName(f);
				if (n.EndsWith("_CRC.txt", StringComparison.OrdinalIgnoreCase))
					continue;
				lines.Add(n + "," + UnityEngine.WWW.Crc32(File.ReadAllBytes(f)));
			}
			return string.Join("\n", lines);
		}

		/// <summary>
		/// What PageHome.GetServerList_ reads: ReturnCode 0, the server numbers, GameServerList
		/// (Info.ServerInfo) and DBList (Info.DBInfo): the worlds Ports.ServerUID..Ports.Worlds, every
		/// service on 127.0.0.1; the last server of the login (query mail, logintype) is its world.
		/// </summary>
		public static string ServerListJson(string query)
		{
			string h = "\"" + Ports.Host + "\"";
			System.Collections.Specialized.NameValueCollection q = System.Web.HttpUtility.ParseQueryString(query);
			byte loginType;
			Account a;
			lock (Accounts.Sync)
				a = byte.TryParse(q["logintype"], out loginType) ? Accounts.Find(q["mail"] ?? string.Empty, loginType) : null;
			List<string> servers = new List<string>(), dbs = new List<string>();
			for (short id = Ports.ServerUID; id <= Ports.Worlds; id++)
			{
				servers.Add("{\"DBIdx\":" + id + ",\"IP\":" + h + ",\"Port\":" + Ports.Game + ",\"bIsActive\":true}");
				dbs.Add("{\"DBIdx\":" + id
					+ ",\"ChatIP\":" + h + ",\"ChatPort\":" + Ports.Chat
					+ ",\"PVPIP\":" + h + ",\"PVPPort\":" + Ports.Pvp
					+ ",\"GWIP\":" + h + ",\"GWPort\":" + Ports.GuildWar
					+ ",\"BossIP\":" + h + ",\"BossPort\":" + Ports.Boss
					+ ",\"bCheck\":false}");
			}
			return "{\"ReturnCode\":0,\"ReturnMsg\":\"\",\"RecentConnectServer\":" + (a != null ? a.World : Ports.ServerUID)
				+ ",\"RecommendServer\":" + Ports.ServerUID + ",\"MaxServer\":" + Ports.Worlds + ",\"TransferServer\":0"
				+ ",\"GameServerList\":[" + string.Join(",", servers) + "],\"DBList\":[" + string.Join(",", dbs) + "]}";
		}

		static string ReadHead(NetworkStream stream)
		{
			List<byte> bytes = new List<byte>();
			int b;
			while ((b = stream.ReadByte()) >= 0)
			{
				bytes.Add((byte)b);
				int n = bytes.Count;
				if (n >= 4 && bytes[n - 4] == '\r' && bytes[n - 3] == '\n' && bytes[n - 2] == '\r' && bytes[n - 1] == '\n')
					return Encoding.ASCII.GetString(bytes.ToArray());
				if (n > 65536)
					return null;
			}
			return null;
		}

		static void Write(NetworkStream stream, int status, string type, byte[] body, bool headOnly)
		{
			string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
			string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length
				+ "\r\nCache-Control: no-cache\r\nConnection: close\r\n\r\n";
			byte[] h = Encoding.ASCII.GetBytes(head);
			stream.Write(h, 0, h.Length);
			if (!headOnly)
				stream.Write(body, 0, body.Length);
			stream.Flush();
		}
	}
}

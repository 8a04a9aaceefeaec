// Stand-in for the game's chat server (network library): hosts the project's ChatC2S stub and ChatS2C proxy; channel and guild chat, guild chat membership, friendly-match invitations.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// A client logs in with its account UID and auth code (checked against Accounts), is put in
	/// channel 1 (or, reconnecting from the Heltant defence channel, the channel it last changed
	/// to) and gets the channel's and its guild's recent lines. A line goes to everyone in the
	/// sender's channel (guild lines to everyone of the guild), the sender included. Voice clips
	/// are stored (Chat.StoreClip) and go out as a link the client fetches with ChatVoiceGet_REQ.
	/// </summary>
	public class ChatServer
	{
		public const int HistoryMax = 30;

		class Client
		{
			public HostID Host;
			public Account Account;
			public short Channel = 1;
			/// <summary>The guild whose chat the client is in (the account's is gone once the game server let it leave).</summary>
			public int Guild = -1;
		}

		NetServer m_net;
		readonly ChatC2S.Stub m_stub = new ChatC2S.Stub();
		readonly ChatS2C.Proxy m_proxy = new ChatS2C.Proxy();
		readonly Dictionary<HostID, Client> m_clients = new Dictionary<HostID, Client>();
		readonly Dictionary<short, List<JChatMsg>> m_channelLines = new Dictionary<short, List<JChatMsg>>();
		readonly Dictionary<int, List<JChatMsg>> m_guildLines = new Dictionary<int, List<JChatMsg>>();
		readonly Dictionary<int, short> m_lastChannel = new Dictionary<int, short>();
		long m_guildChatCnt;
		readonly Random m_random = new Random();

		public int Port { get; private set; }

		/// <summary>Listens on the port (0 = a free port) and sets Ports.Chat.</summary>
		public static ChatServer Start(int port)
		{
			ChatServer s = new ChatServer();
			s.m_net = new NetServer();
			s.m_net.AttachStub(s.m_stub);
			s.m_net.AttachProxy(s.m_proxy);
			s.m_net.ClientLeaveHandler = (info, err, comment) => { lock (Accounts.Sync) s.m_clients.Remove(info.hostID); };
			s.Bind();
			s.m_net.Start(new StartServerParameter { tcpPort = port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			s.Port = s.m_net.LocalPort;
			Ports.Chat = s.Port;
			return s;
		}

		public void Stop()
		{
			m_net.Stop();
		}

		void Bind()
		{
			m_stub.Login_REQ = (remote, ctx, uid, auth, heltant) => Locked(() => Login(remote, uid, auth, heltant));
			m_stub.Chat_REQ = (remote, ctx, msg) => Locked(() => Say(remote, false, msg, JChatMsg.ContentType.eText, -1, null, null));
			m_stub.ChatGuild_REQ = (remote, ctx, msg) => Locked(() => Say(remote, true, msg, JChatMsg.ContentType.eText, -1, null, null));
			m_stub.Chat_Link_REQ = (remote, ctx, msg, type, link, data, lengths) => Locked(() => Say(remote, false, msg, (JChatMsg.ContentType)type, link, data, lengths));
			m_stub.ChatGuild_Link_REQ = (remote, ctx, msg, type, link, data, lengths) => Locked(() => Say(remote, true, msg, (JChatMsg.ContentType)type, link, data, lengths));
			m_stub.ChatChannelChange_REQ = (remote, ctx, channel) => Locked(() => ChangeChannel(remote, channel));
			m_stub.GuildChatRead_NOT = (remote, ctx) => true;
			m_stub.GuildJoin_REQ = (remote, ctx, guildUID) => Locked(() => GuildJoin(remote, guildUID));
			m_stub.GuildJoinAccept_REQ = (remote, ctx, accountUID) => Locked(() => GuildJoinAccept(remote, accountUID));
			m_stub.GuildWithdrawal_REQ = (remote, ctx) => Locked(() => GuildLeave(remote, false));
			m_stub.GuildDisperse_REQ = (remote, ctx) => Locked(() => GuildLeave(remote, true));
			m_stub.GuildKick_REQ = (remote, ctx, accountUID) => Locked(() => GuildKick(remote, accountUID));
			m_stub.FriendMatch_REQ = (remote, ctx, dbIdx, friendUID) => Locked(() => FriendMatch(remote, friendUID));
		}

		static bool Locked(Func<bool> f)
		{
			lock (Accounts.Sync)
				return f();
		}

		Client Find(HostID host)
		{
			Client c;
			return m_clients.TryGetValue(host, out c) ? c : null;
		}

		Client FindAccount(int accountUID)
		{
			foreach (Client c in m_clients.Values)
				if (c.Account.UID == accountUID)
					return c;
			return null;
		}

		HostID[] Hosts(Func<Client, bool> which)
		{
			List<HostID> list = new List<HostID>();
			foreach (Client c in m_clients.Values)
				if (which(c))
					list.Add(c.Host);
			return list.ToArray();
		}

		static List<JChatMsg> Lines<K>(Dictionary<K, List<JChatMsg>> all, K key)
		{
			List<JChatMsg> list;
			if (!all.TryGetValue(key, out list))
				all[key] = list = new List<JChatMsg>();
			return list;
		}

		static void Keep(List<JChatMsg> lines, JChatMsg msg)
		{
			lines.Add(msg);
			if (lines.Count > HistoryMax)
				lines.RemoveAt(0);
		}

		static JEventBuff Buff(List<JChatMsg> lines)
		{
			return new JEventBuff().Put(lines);
		}

		List<JChatMsg> GuildHistory(Account a)
		{
			return a.GuildUID == -1 ? new List<JChatMsg>() : new List<JChatMsg>(Lines(m_guildLines, a.GuildUID));
		}

		bool Login(HostID remote, int uid, short auth, bool heltantChannel)
		{
			Account a = Accounts.Get(uid);
			if (a == null || (short)a.Data.m_sAuthCode != auth)
			{
				m_proxy.Login_ACK(remote, RmiContext.ReliableSend, false, 0, new JEventBuff().Put(new List<JChatMsg>()));
				return true;
			}
			Client c = new Client { Host = remote, Account = a, Guild = a.GuildUID };
			short last;
			if (heltantChannel && m_lastChannel.TryGetValue(uid, out last))
				c.Channel = last;
			m_clients[remote] = c;

			List<JChatMsg> lines = new List<JChatMsg>(Lines(m_channelLines, c.Channel));
			lines.AddRange(GuildHistory(a));
			m_proxy.Login_ACK(remote, RmiContext.ReliableSend, true, c.Channel, Buff(lines));
			Log.Info("chat", a.UID + " logged in, channel " + c.Channel);
			return true;
		}

		bool Say(HostID remote, bool guild, string text, JChatMsg.ContentType type, long linkUID, List<byte> voiceData, List<byte> voiceLengths)
		{
			Client c = Find(remote);
			if (c == null || (guild && c.Account.GuildUID == -1))
			{
				if (guild)
					m_proxy.ChatGuild_ACK(remote, RmiContext.ReliableSend, (int)JError.eFRET_FAILED);
				else
					m_proxy.Chat_ACK(remote, RmiContext.ReliableSend, (int)JError.eFRET_FAILED);
				return true;
			}

			JChatMsg msg = new JChatMsg();
			msg.m_eType = guild ? JChatMsg.Type.eGuild : JChatMsg.Type.eChannel;
			msg.m_eContType = type;
			msg.m_strNick = c.Account.Nick;
			msg.m_sAccountLv = (short)Units.AccountLevel(c.Account);
			msg.m_sUnitID = c.Account.Data.m_sUnitID;
			msg.m_strMsg = text;
			msg.m_dTime = DateTime.Now;
			msg.m_nLinkUID = linkUID;
			// A clip is kept here and fetched by its link (ChatVoiceGet_REQ); the line carries only the link.
			if (type == JChatMsg.ContentType.eVoice && voiceData != null && voiceData.Count > 0)
				msg.m_nLinkUID = Chat.StoreClip(voiceLengths, voiceData);

			if (guild)
				msg.m_nGuildChatCnt = ++m_guildChatCnt;
			JEventBuff line = new JEventBuff().Put(msg);
			if (guild)
			{
				Keep(Lines(m_guildLines, c.Account.GuildUID), msg);
				m_proxy.ChatGuild_ACK(remote, RmiContext.ReliableSend, (int)JError.PROTOCOL_RET_SUCCESS);
				int g = c.Account.GuildUID;
				m_proxy.ChatGuild_NOT(Hosts(o => o.Account.GuildUID == g), RmiContext.ReliableSend, line.m_listBuff);
			}
			else
			{
				Keep(Lines(m_channelLines, c.Channel), msg);
				m_proxy.Chat_ACK(remote, RmiContext.ReliableSend, (int)JError.PROTOCOL_RET_SUCCESS);
				short ch = c.Channel;
				m_proxy.Chat_NOT(Hosts(o => o.Channel == ch), RmiContext.ReliableSend, line.m_listBuff);
			}
			return true;
		}

		bool ChangeChannel(HostID remote, short channel)
		{
			Client c = Find(remote);
			if (c == null)
			{
				m_proxy.ChatChannelChange_ACK(remote, RmiContext.ReliableSend, channel, Buff(new List<JChatMsg>()), (int)JError.eFRET_FAILED);
				return true;
			}
			c.Channel = channel;
			m_lastChannel[c.Account.UID] = channel;
			m_proxy.ChatChannelChange_ACK(remote, RmiContext.ReliableSend, channel, Buff(new List<JChatMsg>(Lines(m_channelLines, channel))), (int)JError.PROTOCOL_RET_SUCCESS);
			return true;
		}

		bool GuildJoin(HostID remote, int guildUID)
		{
			Client c = Find(remote);
			if (c == null)
				return true;
			c.Account.GuildUID = c.Guild = guildUID;
			m_proxy.GuildJoin_ACK(remote, RmiContext.ReliableSend, true, Buff(GuildHistory(c.Account)));
			return true;
		}

		bool GuildJoinAccept(HostID remote, int accountUID)
		{
			Client master = Find(remote);
			Account joined = Accounts.Get(accountUID);
			if (master == null || joined == null)
				return true;
			joined.GuildUID = master.Account.GuildUID;
			JGuildInfo guild = Guild.Of(joined);
			Client c = FindAccount(accountUID);
			if (c != null)
			{
				c.Guild = joined.GuildUID;
				m_proxy.GuildJoinAccept_NOT(c.Host, RmiContext.ReliableSend, guild != null ? guild.m_strGuildName : string.Empty, Buff(GuildHistory(joined)));
			}
			return true;
		}

		bool GuildLeave(HostID remote, bool disperse)
		{
			Client c = Find(remote);
			if (c == null)
				return true;
			int g = c.Account.GuildUID;
			if (!disperse)
			{
				g = c.Guild;
				c.Account.GuildUID = c.Guild = -1;
				m_proxy.GuildWithdrawal_ACK(remote, RmiContext.ReliableSend, true);
				MemberGone(g, remote);
				return true;
			}
			HostID[] members = Hosts(o => g != -1 && o.Account.GuildUID == g);
			foreach (Account a in Accounts.All)
				if (a.GuildUID == g)
					a.GuildUID = -1;
			m_guildLines.Remove(g);
			if (members.Length == 0)
				members = new[] { remote };
			m_proxy.GuildDisperse_ACK(members, RmiContext.ReliableSend, true);
			return true;
		}

		bool GuildKick(HostID remote, int accountUID)
		{
			Account kicked = Accounts.Get(accountUID);
			if (kicked != null)
				kicked.GuildUID = -1;
			Client c = FindAccount(accountUID);
			if (c != null)
				m_proxy.GuildKick_NOT(c.Host, RmiContext.ReliableSend, true);
			Client master = Find(remote);
			if (master != null)
				MemberGone(master.Account.GuildUID, remote);
			return true;
		}

		/// <summary>A member left or was sent away: the guild's other members (but the one who did it) get GuildKick_NOT(false), the sign to ask for the member list again.</summary>
		void MemberGone(int guildUID, HostID by)
		{
			HostID[] members = Hosts(o => guildUID != -1 && o.Account.GuildUID == guildUID && o.Host != by);
			if (members.Length > 0)
				m_proxy.GuildKick_NOT(members, RmiContext.ReliableSend, false);
		}

		/// <summary>Invites an online friend: both get the same code, which PvpServer matches on.</summary>
		bool FriendMatch(HostID remote, int friendUID)
		{
			Client c = Find(remote);
			Client friend = FindAccount(friendUID);
			if (c == null || friend == null)
			{
				m_proxy.FriendPVP_ACK(remote, RmiContext.ReliableSend, (int)JError.eFRET_FAILED, string.Empty);
				return true;
			}
			string code = m_random.Next(100000, 1000000).ToString();
			m_proxy.FriendPVP_ACK(remote, RmiContext.ReliableSend, (int)JError.PROTOCOL_RET_SUCCESS, code);
			m_proxy.FriendPVP_NOT(friend.Host, RmiContext.ReliableSend, c.Account.Nick, code);
			return true;
		}
	}
}

// Stand-in for the game's guild war server (network library): hosts the project's GuildC2S stub and GuildS2C proxy; the guild war lobby (state, match request, buff donation, boards, chat).
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// A client logs in with its account (GWarLogin_REQ) and gets its guild's lobby: no record,
	/// the war state (none, or matching until the requested hour after GWarMatchApply_REQ until
	/// GWarMatchCancel_REQ), no buff donated, no skirmish. No opponent guild ever comes, so no war
	/// starts: joining the war map, choosing war units and the skirmish are refused
	/// (eFRET_FAILED); boards, history and skirmish records are empty. All-chat lines go to every
	/// client of the same guild.
	/// </summary>
	public class GuildWarServer
	{
		class Client
		{
			public HostID Host;
			public Account Account;
		}

		class GuildState
		{
			public EGWarstate State = EGWarstate.eNone;
			public DateTime MatchAt;
			public int[] BuffDonate = new int[4];
		}

		NetServer m_net;
		readonly GuildC2S.Stub m_stub = new GuildC2S.Stub();
		readonly GuildS2C.Proxy m_proxy = new GuildS2C.Proxy();
		readonly Dictionary<HostID, Client> m_clients = new Dictionary<HostID, Client>();
		readonly Dictionary<int, GuildState> m_guilds = new Dictionary<int, GuildState>();

		public int Port { get; private set; }

		/// <summary>Listens on the port (0 = a free port) and sets Ports.GuildWar.</summary>
		public static GuildWarServer Start(int port)
		{
			GuildWarServer s = new GuildWarServer();
			s.m_net = new NetServer();
			s.m_net.AttachStub(s.m_stub);
			s.m_net.AttachProxy(s.m_proxy);
			s.m_net.ClientLeaveHandler = (info, err, comment) => { lock (Accounts.Sync) s.m_clients.Remove(info.hostID); };
			s.Bind();
			s.m_net.Start(new StartServerParameter { tcpPort = port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			s.Port = s.m_net.LocalPort;
			Ports.GuildWar = s.Port;
			return s;
		}

		public void Stop()
		{
			m_net.Stop();
		}

		static readonly RmiContext Rc = RmiContext.ReliableSend;
		const int Failed = (int)JError.eFRET_FAILED;
		const int Ok = (int)JError.PROTOCOL_RET_SUCCESS;

		void Bind()
		{
			m_stub.GWarLogin_REQ = (remote, ctx, uid, auth, db) => Locked(() => Login(remote, uid, auth));
			m_stub.GWarMatchApply_REQ = (remote, ctx, hour, minute) => Locked(() => MatchApply(remote, hour, minute));
			m_stub.GWarMatchCancel_REQ = (remote, ctx) => Locked(() => MatchCancel(remote));
			m_stub.GWarBuffDonate_REQ = (remote, ctx, idx, donate, guildPoint) => Locked(() => BuffDonate(remote, idx, donate, guildPoint));
			m_stub.GWarStatusBoard_REQ = (remote, ctx) => Locked(() => { m_proxy.GWarStatusBoard_ACK(remote, Rc, new JEventBuff().Put(new List<JGuildWarStatusBoard>()).Put(new List<JGuildWarStatusBoard>())); return true; });
			m_stub.GWarUserHistory_REQ = (remote, ctx, info) => Locked(() => { m_proxy.GWarUserHistory_ACK(remote, Rc, Ok, new List<byte>()); return true; });
			m_stub.GWarAllChat_REQ = (remote, ctx, msg) => Locked(() => AllChat(remote, msg));
			m_stub.GWarBattleJoin_REQ = (remote, ctx) => Locked(() => { m_proxy.GWarBattleJoin_ACK(remote, Rc, Failed, new List<byte>()); return true; });
			m_stub.GWarBattleLeave_REQ = (remote, ctx) => Locked(() => { m_proxy.GWarBattleLeave_ACK(remote, Rc, Ok); return true; });
			m_stub.GWarUnitSelect_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarUnitSelect_ACK(remote, Rc, Failed, new JEventBuff()); return true; });
			m_stub.GWarSkirmishEnemyList_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarSkirmishEnemyList_ACK(remote, Rc, Failed, new JEventBuff()); return true; });
			m_stub.GWarSkirmishStart_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarSkirmishStart_ACK(remote, Rc, Failed, 0); return true; });
			m_stub.GWarSkirmishFinish_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarSkirmishFinish_ACK(remote, Rc, Failed, new JEventBuff()); return true; });
			m_stub.GWarSkirmishRecord_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarSkirmishRecord_ACK(remote, Rc, Ok, new JEventBuff().Put(new List<JGuildWarSkirmishRecordInfo>())); return true; });
			m_stub.GWarSkirmishReplayGet_REQ = (remote, ctx, buff) => Locked(() => { m_proxy.GWarSkirmishReplayGet_ACK(remote, Rc, Ok, new JEventBuff().Put(new List<byte>()).Put(new List<byte>()).Put(new List<byte>())); return true; });
			m_stub.HeartBeat_NOT = (remote, ctx) => true;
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

		GuildState StateOf(Account a)
		{
			GuildState g;
			if (!m_guilds.TryGetValue(a.GuildUID, out g))
				m_guilds[a.GuildUID] = g = new GuildState();
			return g;
		}

		bool Login(HostID remote, int uid, short auth)
		{
			Account a = Accounts.Get(uid);
			if (a == null || (short)a.Data.m_sAuthCode != auth)
			{
				m_proxy.GWarLogin_ACK(remote, Rc, (int)JError.eFRET_WRONG_AUTH_CODE, new List<byte>());
				return true;
			}
			foreach (Client old in new List<Client>(m_clients.Values))
				if (old.Account == a && old.Host != remote)
				{
					m_proxy.GWarLoginDualConnect_NOT(old.Host, Rc);
					m_clients.Remove(old.Host);
				}
			m_clients[remote] = new Client { Host = remote, Account = a };

			GuildState g = StateOf(a);
			if (g.State == EGWarstate.eMatching && DateTime.Now >= g.MatchAt)
				g.State = EGWarstate.eNone;
			int remain = g.State == EGWarstate.eMatching ? (int)(g.MatchAt - DateTime.Now).TotalSeconds : 0;
			JGuildWarBuffDonate mine = new JGuildWarBuffDonate();
			JEventBuff b = new JEventBuff();
			b.Put(new List<JGWarRecord>())
				.Put(new JGWarResultInfo())
				.Put(new JGWarResultInfo())
				.Put((byte)g.State)
				.Put(0)
				.Put(remain)
				.Put((byte)0)
				.Put(false)
				.Put(mine)
				.Put(new JGuildWarBuffDonate())
				.Put(new JGuildWarSkirmishInfo())
				.Put(new Dictionary<byte, JArenaTeamInfo>());
			m_proxy.GWarLogin_ACK(remote, Rc, Ok, b.m_listBuff);
			return true;
		}

		/// <summary>The guild's points (Guild.Guilds), 0 without a guild.</summary>
		static int GuildPoints(Account a)
		{
			JGuildInfo g = Guild.Of(a);
			return g != null ? g.m_nDonatePoint : 0;
		}

		/// <summary>Matching until the next hour:minute; the guild points stay as they are.</summary>
		bool MatchApply(HostID remote, byte hour, byte minute)
		{
			Client c = Find(remote);
			if (c == null)
				return true;
			GuildState g = StateOf(c.Account);
			DateTime at = DateTime.Today.AddHours(hour).AddMinutes(minute);
			if (at <= DateTime.Now)
				at = at.AddDays(1);
			g.State = EGWarstate.eMatching;
			g.MatchAt = at;
			m_proxy.GWarMatchApply_ACK(remote, Rc, Ok, GuildPoints(c.Account));
			return true;
		}

		bool MatchCancel(HostID remote)
		{
			Client c = Find(remote);
			if (c == null)
				return true;
			StateOf(c.Account).State = EGWarstate.eNone;
			m_proxy.GWarMatchCancel_ACK(remote, Rc, Ok, GuildPoints(c.Account));
			return true;
		}

		/// <summary>Donates gold (or guild points) to one of the four buffs.</summary>
		bool BuffDonate(HostID remote, byte idx, int donate, bool guildPoint)
		{
			Client c = Find(remote);
			JAccountInfo d = c != null ? c.Account.Data : null;
			if (d == null || idx >= 4 || donate <= 0 || (!guildPoint && d.m_nGold < donate))
			{
				m_proxy.GWarBuffDonate_ACK(remote, Rc, Failed, idx, 0, 0, 0, 0, 0, 0, 0, 0);
				return true;
			}
			if (!guildPoint)
				d.m_nGold -= donate;
			int[] buff = StateOf(c.Account).BuffDonate;
			buff[idx] += donate;
			m_proxy.GWarBuffDonate_ACK(remote, Rc, Ok, idx, buff[idx], donate, d.m_nGold, GuildPoints(c.Account), buff[0], buff[1], buff[2], buff[3]);
			return true;
		}

		bool AllChat(HostID remote, string msg)
		{
			Client c = Find(remote);
			if (c == null)
				return true;
			JEventBuff line = new JEventBuff().Put((byte)0).Put(c.Account.Nick).Put(msg);
			foreach (Client o in m_clients.Values)
				if (o.Account.GuildUID == c.Account.GuildUID)
					m_proxy.GWarAllChat_NOT(o.Host, Rc, line);
			return true;
		}
	}
}

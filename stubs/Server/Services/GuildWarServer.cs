// Stand-in for the game's guild war server (network library): hosts the project's GuildC2S stub and GuildS2C proxy; the guild war lobby (state, match request, buff donation, boards, chat) and the skirmish.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// A client logs in with its account (GWarLogin_REQ) and gets its guild's lobby from the
	/// guild's war (GuildWars: records, rival, state and its remaining time, buff donations, the
	/// skirmish counts and the account's skirmish defence teams). GWarMatchApply_REQ pays the
	/// GuildWarReqPoint (GuildLv) of guild points and asks for a match at an hour:minute;
	/// GWarMatchCancel_REQ cancels it (a cap on the waits: GuildWars.WaitSeconds). From the match
	/// on, GWarSkirmishEnemyList_REQ lists the rival guild's members with a defence team; while the
	/// skirmish runs GWarSkirmishStart_REQ counts a play (at most GuildWarSkirmishMaxPlay),
	/// GWarSkirmishFinish_REQ scores it (GuildWars). In the preparation GWarBuffDonate_REQ adds to
	/// one of the four buffs (each member's and the guild points' share kept for the donors list).
	/// The war map and its status board: GuildWarMapServer; the history is empty. All-chat lines
	/// go to every client of the same guild.
	/// </summary>
	public partial class GuildWarServer
	{
		class Client
		{
			public HostID Host;
			public Account Account;
			/// <summary>The war map the client is on (GuildWarMapServer), null in the lobby.</summary>
			public WarMap OnMap;
		}

		NetServer m_net;
		readonly GuildC2S.Stub m_stub = new GuildC2S.Stub();
		readonly GuildS2C.Proxy m_proxy = new GuildS2C.Proxy();
		readonly Dictionary<HostID, Client> m_clients = new Dictionary<HostID, Client>();

		public int Port { get; private set; }

		/// <summary>Listens on the port (0 = a free port) and sets Ports.GuildWar.</summary>
		public static GuildWarServer Start(int port)
		{
			GuildWarServer s = new GuildWarServer();
			s.m_net = new NetServer();
			s.m_net.AttachStub(s.m_stub);
			s.m_net.AttachProxy(s.m_proxy);
			s.m_net.ClientLeaveHandler = (info, err, comment) => { lock (Accounts.Sync) { s.LeaveMap(s.Find(info.hostID)); s.m_clients.Remove(info.hostID); } };
			s.Bind();
			s.m_net.Start(new StartServerParameter { tcpPort = port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			s.Port = s.m_net.LocalPort;
			Ports.GuildWar = s.Port;
			return s;
		}

		public void Stop()
		{
			m_finishTimer.Dispose();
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
			m_stub.GWarUserHistory_REQ = (remote, ctx, info) => Locked(() => { m_proxy.GWarUserHistory_ACK(remote, Rc, Ok, new List<byte>()); return true; });
			m_stub.GWarAllChat_REQ = (remote, ctx, msg) => Locked(() => AllChat(remote, msg));
			BindMap();
			m_stub.GWarSkirmishEnemyList_REQ = (remote, ctx, buff) => Locked(() => SkirmishEnemyList(remote));
			m_stub.GWarSkirmishStart_REQ = (remote, ctx, buff) => Locked(() => SkirmishStart(remote, buff));
			m_stub.GWarSkirmishFinish_REQ = (remote, ctx, buff) => Locked(() => SkirmishFinish(remote, buff));
			m_stub.GWarSkirmishRecord_REQ = (remote, ctx, buff) => Locked(() => SkirmishRecord(remote));
			m_stub.GWarSkirmishReplayGet_REQ = (remote, ctx, buff) => Locked(() => SkirmishReplayGet(remote, buff));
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

		static GuildWarState StateOf(Account a)
		{
			return GuildWars.Now(a.GuildUID);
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

			GuildWarState g = StateOf(a);
			DateTime now = DateTime.Now;
			int remain = 0;
			if (g.State == EGWarstate.eMatching)
				remain = (int)(g.MatchAt - now).TotalSeconds;
			else if (g.State == EGWarstate.ePrepareWar)
				remain = (int)(g.WarAt - now).TotalSeconds;
			else if (g.State == EGWarstate.eFinishWar)
				remain = (int)(g.EndAt.AddHours(Arena.Static("GuildWarCooltimeHour", 1)) - now).TotalSeconds;
			bool war = g.State == EGWarstate.ePrepareWar || g.State == EGWarstate.eWar;
			JGuildWarBuffDonate mine = Donate(g), theirs = g.Rival != -1 && war ? Donate(GuildWars.Of(g.Rival)) : new JGuildWarBuffDonate();
			JEventBuff b = new JEventBuff();
			b.Put(g.Records)
				.Put(GuildWars.Result(a.GuildUID))
				.Put(GuildWars.Result(war ? g.Rival : -1))
				.Put((byte)g.State)
				.Put(0)
				.Put(Math.Max(0, remain))
				.Put(a.GWarJob)
				.Put(war)
				.Put(mine)
				.Put(theirs)
				.Put(GuildWars.Skirmish(a.GuildUID))
				.Put(a.SkirmishTeam);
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
			GuildWarState g = StateOf(c.Account);
			JGuildInfo guild = Guild.Of(c.Account);
			Dictionary<string, string> lv = guild != null ? Sheets.Find("GuildLv", "GuildLv", guild.m_byGuildLv.ToString()) : null;
			int price = lv != null ? lv.Int("GuildWarReqPoint", 0) : 0;
			if (guild == null || g.State != EGWarstate.eNone || guild.m_nDonatePoint < price)
			{
				m_proxy.GWarMatchApply_ACK(remote, Rc, Failed, GuildPoints(c.Account));
				return true;
			}
			guild.m_nDonatePoint -= price;
			g.MatchPaid = price;
			DateTime at = DateTime.Today.AddHours(hour).AddMinutes(minute);
			if (at <= DateTime.Now)
				at = at.AddDays(1);
			if (GuildWars.WaitSeconds > 0)
				at = new DateTime((DateTime.Now.Ticks / TimeSpan.TicksPerSecond / GuildWars.WaitSeconds + 1) * GuildWars.WaitSeconds * TimeSpan.TicksPerSecond);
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
			GuildWarState g = StateOf(c.Account);
			if (g.State != EGWarstate.eMatching)
			{
				m_proxy.GWarMatchCancel_ACK(remote, Rc, Failed, GuildPoints(c.Account));
				return true;
			}
			g.State = EGWarstate.eNone;
			JGuildInfo guild = Guild.Of(c.Account);
			if (guild != null)
				guild.m_nDonatePoint += g.MatchPaid;
			m_proxy.GWarMatchCancel_ACK(remote, Rc, Ok, GuildPoints(c.Account));
			return true;
		}

		static JGuildWarBuffDonate Donate(GuildWarState g)
		{
			return new JGuildWarBuffDonate { m_nBuffDonate1 = g.BuffDonate[0], m_nBuffDonate2 = g.BuffDonate[1], m_nBuffDonate3 = g.BuffDonate[2], m_nBuffDonate4 = g.BuffDonate[3] };
		}

		/// <summary>
		/// Donates to one of the four buffs (1..4) in the preparation: each point donated costs
		/// GWarDonateGold gold of the player, or GWarDonatePoint guild points.
		/// </summary>
		bool BuffDonate(HostID remote, byte idx, int donate, bool guildPoint)
		{
			Client c = Find(remote);
			JAccountInfo d = c != null ? c.Account.Data : null;
			JGuildInfo guild = c != null ? Guild.Of(c.Account) : null;
			GuildWarState g = c != null ? StateOf(c.Account) : null;
			int cost = donate * (guildPoint ? Arena.Static("GWarDonatePoint", 10) : Arena.Static("GWarDonateGold", 1000));
			if (d == null || guild == null || g.State != EGWarstate.ePrepareWar || idx < 1 || idx > 4 || donate <= 0
				|| (guildPoint ? guild.m_nDonatePoint : d.m_nGold) < cost)
			{
				m_proxy.GWarBuffDonate_ACK(remote, Rc, Failed, idx, 0, 0, 0, 0, 0, 0, 0, 0);
				return true;
			}
			if (guildPoint)
				guild.m_nDonatePoint -= cost;
			else
				d.m_nGold -= cost;
			int[] buff = g.BuffDonate, mine;
			if (!g.MemberDonate.TryGetValue(c.Account.UID, out mine))
				g.MemberDonate[c.Account.UID] = mine = new int[4];
			buff[idx - 1] += donate;
			(guildPoint ? g.PointDonate : mine)[idx - 1] += donate;
			m_proxy.GWarBuffDonate_ACK(remote, Rc, Ok, idx, buff[idx - 1], mine[idx - 1], d.m_nGold, GuildPoints(c.Account), buff[0], buff[1], buff[2], buff[3]);
			return true;
		}

		/// <summary>The skirmish counts and the rival members to attack, while the guild prepares for or is at war.</summary>
		bool SkirmishEnemyList(HostID remote)
		{
			Client c = Find(remote);
			GuildWarState g = c != null ? StateOf(c.Account) : null;
			// The ring stays open to the war's rival after the skirmish time (a play that ran past it comes back to it); attacks need the skirmish time.
			if (g == null || (g.State != EGWarstate.ePrepareWar && g.State != EGWarstate.eWar))
			{
				m_proxy.GWarSkirmishEnemyList_ACK(remote, Rc, Failed, new JEventBuff());
				return true;
			}
			m_proxy.GWarSkirmishEnemyList_ACK(remote, Rc, Ok, new JEventBuff().Put(GuildWars.Skirmish(c.Account.GuildUID)).Put(GuildWars.Enemies(g)));
			return true;
		}

		/// <summary>
		/// (rival server, rival guild, rival account, nick, rank) -> the plays used: a play is
		/// counted at the start, up to GuildWarSkirmishMaxPlay, against a listed rival member.
		/// </summary>
		bool SkirmishStart(HostID remote, JEventBuff req)
		{
			short db = 0; int guildUID = -1, uid = -1; string nick = string.Empty; int rank = 0;
			req.Get(ref db).Get(ref guildUID).Get(ref uid).Get(ref nick).Get(ref rank);
			Client c = Find(remote);
			GuildWarState g = c != null ? StateOf(c.Account) : null;
			byte plays = 0;
			if (g != null)
				g.Plays.TryGetValue(c.Account.UID, out plays);
			if (g == null || !GuildWars.SkirmishOn(g) || guildUID != g.Rival || plays >= Arena.Static("GuildWarSkirmishMaxPlay", 2)
				|| GuildWars.Enemies(g).Find(e => e.m_nAccountUID == uid) == null)
			{
				m_proxy.GWarSkirmishStart_ACK(remote, Rc, Failed, plays);
				return true;
			}
			g.Plays[c.Account.UID] = ++plays;
			g.PlayCnt++;
			m_proxy.GWarSkirmishStart_ACK(remote, Rc, Ok, plays);
			return true;
		}

		/// <summary>
		/// (rival server, rival guild, rival account, rounds won, nick, rank, three round logs) ->
		/// the stars gained: the rounds won above the best the guild took from that member before
		/// (at most GuildWarSkirmishMaxStar); each gives GuildWarSkirmishGetPoint guild war points.
		/// The best attacker's logs are kept for the replay.
		/// </summary>
		bool SkirmishFinish(HostID remote, JEventBuff req)
		{
			short db = 0, won = 0; int guildUID = -1, uid = -1, rank = 0; string nick = string.Empty;
			List<byte> log1 = new List<byte>(), log2 = new List<byte>(), log3 = new List<byte>();
			req.Get(ref db).Get(ref guildUID).Get(ref uid).Get(ref won).Get(ref nick).Get(ref rank).Get(ref log1).Get(ref log2).Get(ref log3);
			Client c = Find(remote);
			GuildWarState g = c != null ? StateOf(c.Account) : null;
			if (g == null || guildUID != g.Rival || won < 0)
			{
				m_proxy.GWarSkirmishFinish_ACK(remote, Rc, Failed, new JEventBuff());
				return true;
			}
			short before;
			g.StarsOn.TryGetValue(uid, out before);
			short stars = (short)Math.Min(won, Arena.Static("GuildWarSkirmishMaxStar", 3));
			short gained = (short)Math.Max(0, stars - before);
			if (gained > 0)
			{
				g.StarsOn[uid] = stars;
				g.Star += gained;
				g.BestNick[uid] = c.Account.Nick;
				g.Replays[uid] = new[] { log1, log2, log3 };
				c.Account.Data.m_nGuildWarPoint += gained * Arena.Static("GuildWarSkirmishGetPoint", 10);
			}
			g.SkirmishRecords.Insert(0, new JGuildWarSkirmishRecordInfo
			{
				m_nGuildUID = c.Account.GuildUID,
				m_nAccountUID = c.Account.UID,
				m_sLeaderUnitID = c.Account.Data.m_sUnitID,
				m_strNick = c.Account.Nick,
				m_sStar = stars,
				m_strOtherNick = nick,
				m_nOtherRank = rank,
			});
			m_proxy.GWarSkirmishFinish_ACK(remote, Rc, Ok, new JEventBuff().Put(gained));
			return true;
		}

		/// <summary>The guild's skirmish plays in this war, newest first.</summary>
		bool SkirmishRecord(HostID remote)
		{
			Client c = Find(remote);
			List<JGuildWarSkirmishRecordInfo> list = c != null ? StateOf(c.Account).SkirmishRecords : new List<JGuildWarSkirmishRecordInfo>();
			m_proxy.GWarSkirmishRecord_ACK(remote, Rc, Ok, new JEventBuff().Put(list));
			return true;
		}

		/// <summary>(server, guild, account) -> the best attack on that rival member: its three round logs.</summary>
		bool SkirmishReplayGet(HostID remote, JEventBuff req)
		{
			short db = 0; int guildUID = -1, uid = -1;
			req.Get(ref db).Get(ref guildUID).Get(ref uid);
			Client c = Find(remote);
			List<byte>[] logs;
			if (c == null || !StateOf(c.Account).Replays.TryGetValue(uid, out logs))
			{
				m_proxy.GWarSkirmishReplayGet_ACK(remote, Rc, Failed, new JEventBuff());
				return true;
			}
			m_proxy.GWarSkirmishReplayGet_ACK(remote, Rc, Ok, new JEventBuff().Put(logs[0]).Put(logs[1]).Put(logs[2]));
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

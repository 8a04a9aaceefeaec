// Stand-in for the game's boss raid server (network library): hosts the project's BossC2S stub and a BossS2C proxy; party matching, P2P group, start, loading, revival and finish.
using System;
using System.Collections.Generic;
using System.Threading;
using JClass;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// BossMatchStart_REQ puts the player in the party forming for its boss level; a party closes
	/// when it has MaxParty players or BossWaitSeconds after its first player came. Its players
	/// form a P2P group (NetServer relays their peer messages); the first is the host. Each gets
	/// BossMatchResult_NOT with the party (JBossUserInfo). The host's BossRaidStart_REQ starts
	/// the raid for all, loading finishes are gathered (BossAllLoadingFinish_NOT), and the host's
	/// BossRaidFinish_REQ ends it: every player gets BossRaidFinish_ACK (on a clear the Raid row's
	/// RewardGold more gold and a pull of its RewardRandomBoxID). The start takes a boss raid play
	/// of each player. A revival costs the cubic PopupRessurection shows (RevivalCubic). A leaver is announced to the rest
	/// (BossPartyLeave_NOT, with the new host when the host left).
	/// </summary>
	public class BossServer
	{
		public static int BossWaitSeconds = 3;
		public const int MaxParty = 4;
		public const int ClearGold = 1000;

		class Player
		{
			public HostID Host;
			public Account Account;
			public short DBIdx;
			public string NickTitle;
			public List<long> Units = new List<long>();
			public Party Party;
			public bool Loaded;
			public short Revivals;
		}

		class Party
		{
			public int UID;
			public short BossLv;
			public short RaidID = -1;
			public DateTime Since = DateTime.Now;
			public bool Closed;
			public HostID Group;
			public HostID Admin;
			public List<Player> Players = new List<Player>();
		}

		NetServer m_net;
		readonly BossC2S.Stub m_stub = new BossC2S.Stub();
		readonly BossS2CProxy m_proxy = new BossS2CProxy();
		readonly Dictionary<HostID, Player> m_players = new Dictionary<HostID, Player>();
		readonly List<Party> m_forming = new List<Party>();
		int m_nextParty = 1;
		Timer m_timer;

		public int Port { get; private set; }

		/// <summary>Listens on the port (0 = a free port) and sets Ports.Boss.</summary>
		public static BossServer Start(int port)
		{
			BossServer s = new BossServer();
			s.m_net = new NetServer();
			s.m_net.AttachStub(s.m_stub);
			s.m_net.AttachProxy(s.m_proxy);
			s.m_net.ClientLeaveHandler = (info, err, comment) => { lock (Accounts.Sync) { s.Leave(info.hostID); s.m_players.Remove(info.hostID); } };
			s.Bind();
			s.m_net.Start(new StartServerParameter { tcpPort = port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			s.Port = s.m_net.LocalPort;
			Ports.Boss = s.Port;
			s.m_timer = new Timer(_ => { lock (Accounts.Sync) s.CloseParties(); }, null, 1000, 1000);
			return s;
		}

		public void Stop()
		{
			m_timer.Dispose();
			m_net.Stop();
		}

		void Bind()
		{
			m_stub.BossMatchStart_REQ = (remote, ctx, db, uid, auth, bossLv, title, buff) => Locked(() => MatchStart(remote, db, uid, auth, bossLv, title, buff));
			m_stub.BossRaidStart_REQ = (remote, ctx, room, raidID) => Locked(() => RaidStart(remote, raidID));
			m_stub.BossLoadingFinish_NOT = (remote, ctx) => Locked(() => LoadingFinish(remote));
			m_stub.BossRaidFinish_REQ = (remote, ctx, room, raidID, success, elapsed, buff) => Locked(() => RaidFinish(remote, success, buff, elapsed));
			m_stub.BossRaidRevial_REQ = (remote, ctx) => Locked(() => Revival(remote));
			m_stub.BossLeave_NOT = (remote, ctx) => Locked(() => Leave(remote));
			m_stub.BossRaidDie_NOT = (remote, ctx) => true;
			m_stub.BossRaidFPS_NOT = (remote, ctx, fps) => true;
			m_stub.HeartBeat_NOT = (remote, ctx) => true;
		}

		static bool Locked(Func<bool> f)
		{
			lock (Accounts.Sync)
				return f();
		}

		Player Find(HostID host)
		{
			Player p;
			return m_players.TryGetValue(host, out p) ? p : null;
		}

		static HostID[] Hosts(Party party)
		{
			return party.Players.ConvertAll(p => p.Host).ToArray();
		}

		/// <summary>jBuff: unit UIDs, guild flag.</summary>
		bool MatchStart(HostID remote, short db, int uid, short auth, short bossLv, string title, JEventBuff buff)
		{
			List<long> units = new List<long>();
			bool isGuild = false;
			buff.Get(ref units).Get(ref isGuild);
			Account a = Accounts.Get(uid);
			if (a == null || (short)a.Data.m_sAuthCode != auth)
			{
				m_proxy.BossMatchStart_ACK(new[] { remote }, (int)JError.eFRET_WRONG_AUTH_CODE);
				return true;
			}
			Leave(remote);
			Player p = new Player { Host = remote, Account = a, DBIdx = db, NickTitle = title ?? string.Empty, Units = units };
			m_players[remote] = p;

			Party party = m_forming.Find(o => o.BossLv == bossLv);
			if (party == null)
			{
				party = new Party { UID = m_nextParty++, BossLv = bossLv };
				m_forming.Add(party);
			}
			party.Players.Add(p);
			p.Party = party;
			Log.Info("boss", a.UID + " joins party " + party.UID + " (boss level " + bossLv + ")");
			if (party.Players.Count >= MaxParty)
				Close(party);
			return true;
		}

		void CloseParties()
		{
			foreach (Party party in m_forming.ToArray())
				if ((DateTime.Now - party.Since).TotalSeconds >= BossWaitSeconds)
					Close(party);
		}

		void Close(Party party)
		{
			m_forming.Remove(party);
			party.Closed = true;
			party.Admin = party.Players[0].Host;
			party.Group = m_net.CreateP2PGroup(Hosts(party));
			List<JBossUserInfo> users = new List<JBossUserInfo>();
			foreach (Player p in party.Players)
				users.Add(UserInfo(p, party));
			m_proxy.BossMatchResult_NOT(Hosts(party), (int)JError.PROTOCOL_RET_SUCCESS, party.UID, new JEventBuff().Put(users), (int)party.Admin);
		}

		static JBossUserInfo UserInfo(Player p, Party party)
		{
			JAccountInfo d = p.Account.Data;
			JBossUserInfo u = new JBossUserInfo();
			u.m_sDBIdx = p.DBIdx;
			u.m_nAccountUID = d.m_nAccountUID;
			u.m_strNickTitle = p.NickTitle;
			u.m_strNick = d.m_strNick;
			foreach (long uid in p.Units)
			{
				JUnitInfo unit;
				if (d.m_dictUnit.TryGetValue(uid, out unit))
					u.m_listUnitList.Add(unit);
			}
			u.m_nRoomUID = party.UID;
			u.m_sBossLv = party.BossLv;
			u.m_nAdminHostID = (int)party.Admin;
			u.m_sRevivalCnt = p.Revivals;
			u.m_jGuildSkillInfo = d.m_jGuildSkillInfo;
			u.m_dictAccountSkill = d.m_dictAccountSkill;
			u.m_dictSpiritActive = d.m_dictSpiritActive;
			return u;
		}

		bool RaidStart(HostID remote, short raidID)
		{
			Player p = Find(remote);
			if (p == null || p.Party == null || !p.Party.Closed)
				return true;
			p.Party.RaidID = raidID;
			foreach (Player o in p.Party.Players)
			{
				o.Loaded = false;
				o.Account.RaidPlays = (short)Math.Max(0, o.Account.RaidPlays - 1);
			}
			m_proxy.BossRaidStart_NOT(Hosts(p.Party), (int)JError.PROTOCOL_RET_SUCCESS, raidID);
			return true;
		}

		bool LoadingFinish(HostID remote)
		{
			Player p = Find(remote);
			if (p == null || p.Party == null)
				return true;
			p.Loaded = true;
			if (!p.Party.Players.Exists(o => !o.Loaded))
				m_proxy.BossAllLoadingFinish_NOT(Hosts(p.Party));
			return true;
		}

		/// <summary>jBuff: the players' damage (List&lt;JBossUserDmgInfo&gt;), handed back to every player.</summary>
		bool RaidFinish(HostID remote, bool success, JEventBuff buff, float elapsed)
		{
			Player p = Find(remote);
			if (p == null || p.Party == null)
				return true;
			List<JBossUserDmgInfo> dmg = new List<JBossUserDmgInfo>();
			buff.Get(ref dmg);
			Party party = p.Party;
			Dictionary<string, string> raid = Sheets.Find("Raid", "RaidID", party.RaidID.ToString()) ?? new Dictionary<string, string>();
			foreach (Player o in party.Players)
			{
				JAccountInfo d = o.Account.Data;
				JDropInfo drop = new JDropInfo();
				if (success)
				{
					d.m_nGold += raid.Int("RewardGold", ClearGold);
					BattleRewards.OpenRandomBox(d, (short)raid.Int("RewardRandomBoxID", -1), drop);
					Progress.Play(new Call { Account = o.Account }, EContentType.eRaid, JDict.EQuestGoalType.eDaily_raid_dun_clear_count);
					Ranking.RaidCleared(o.Account, raid.Int("RaidGrade"), elapsed);
				}
				JEventBuff b = new JEventBuff().Put(drop).Put(d.m_nGold).Put(success).Put(false).Put(dmg);
				m_proxy.BossRaidFinish_ACK(new[] { o.Host }, (int)JError.PROTOCOL_RET_SUCCESS, b);
			}
			return true;
		}

		bool Revival(HostID remote)
		{
			Player p = Find(remote);
			if (p == null || p.Party == null)
				return true;
			JAccountInfo d = p.Account.Data;
			int cost = RevivalCubic(p.Revivals);
			if (d.m_nCubic < cost)
			{
				m_proxy.BossRaidRevial_ACK(new[] { remote }, (int)JError.eFRET_FAILED, d.m_nCubic, p.Revivals);
				return true;
			}
			d.m_nCubic -= cost;
			p.Revivals++;
			m_proxy.BossRaidRevial_ACK(new[] { remote }, (int)JError.PROTOCOL_RET_SUCCESS, d.m_nCubic, p.Revivals);
			// Every member, the reviver too, raises the fallen units (World.Ressurection; the ACK only pays).
			m_proxy.BossRaidRevial_NOT(Hosts(p.Party), p.DBIdx, d.m_nAccountUID);
			return true;
		}

		/// <summary>A revival's cubic as DictStatic.GetRevivalCubic reckons it: RaidRevialCubic x (1 + RaidRevialRate x the revivals so far).</summary>
		static int RevivalCubic(short revivals)
		{
			Dictionary<string, string> rate = Sheets.Find("StaticInfo", "Type", "RaidRevialRate");
			return (int)(Units.Static("RaidRevialCubic", 50) * (1f + (rate != null ? float.Parse(rate.Str("Value", "1.5"), System.Globalization.CultureInfo.InvariantCulture) : 1.5f) * revivals));
		}

		/// <summary>Takes the player out of its party; the rest hear of it (with the new host when the host left).</summary>
		bool Leave(HostID remote)
		{
			Player p = Find(remote);
			if (p == null || p.Party == null)
				return true;
			Party party = p.Party;
			p.Party = null;
			party.Players.Remove(p);
			if (!party.Closed)
			{
				if (party.Players.Count == 0)
					m_forming.Remove(party);
				return true;
			}
			m_net.LeaveP2PGroup(remote, party.Group);
			if (party.Players.Count == 0)
			{
				m_net.DestroyP2PGroup(party.Group);
				return true;
			}
			int admin = 0;
			if (party.Admin == remote)
			{
				party.Admin = party.Players[0].Host;
				admin = (int)party.Admin;
			}
			m_proxy.BossPartyLeave_NOT(Hosts(party), p.DBIdx, p.Account.UID, admin);
			return true;
		}
	}
}

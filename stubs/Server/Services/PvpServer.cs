// Stand-in for the game's PVP (Lenus) server (network library): hosts the project's C2S stub and S2C proxy; matching, P2P group, unit select, loading, finish and score.
using System;
using System.Collections.Generic;
using System.Threading;
using JClass;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// PVPMatchStart: a player waiting already becomes the opponent (the first waiter hosts the
	/// room); after BotWaitSeconds alone the player gets a bot match against another account's
	/// Lenus team (or a copy of its own). PVPFriendMatchStart_NOT pairs the two players holding
	/// the same code (ChatServer hands it out). The room's players form a P2P group, whose
	/// messages NetServer relays. Unit selects and loading finishes are gathered and announced
	/// once every player sent one. The loser reports PVPFinish_REQ (a leaver or a dropped client
	/// loses); both get PVPFinish_ACK. Score: a win gives WinScore plus the streak bonus (up to
	/// 5) and WinPoint Lenus points, a loss takes WinScore (not below 0) and gives LosePoint.
	/// </summary>
	public class PvpServer
	{
		public static int BotWaitSeconds = 5;
		public const int WinScore = 10, WinPoint = 10, LosePoint = 2;
		/// <summary>Added to the unit UIDs of a bot that copies the player's own team.</summary>
		const long BotUnitUID = 1L << 40;

		class Player
		{
			public HostID Host;
			public Account Account;
			public List<long> Units = new List<long>();
			public DateTime WaitSince;
			public string FriendCode;
			public Room Room;
			public List<long> Selected;
			public bool Loaded;
		}

		class Room
		{
			public int UID;
			public HostID Group;
			public HostID Admin;
			public bool Bot, Friendly, Over;
			public List<Player> Players = new List<Player>();
			public JPVPUserInfo BotInfo;
		}

		NetServer m_net;
		readonly C2S.Stub m_stub = new C2S.Stub();
		readonly S2C.Proxy m_proxy = new S2C.Proxy();
		readonly Dictionary<HostID, Player> m_players = new Dictionary<HostID, Player>();
		readonly List<Player> m_waiting = new List<Player>();
		int m_nextRoom = 1;
		Timer m_timer;

		public int Port { get; private set; }

		/// <summary>Listens on the port (0 = a free port) and sets Ports.Pvp.</summary>
		public static PvpServer Start(int port)
		{
			PvpServer s = new PvpServer();
			s.m_net = new NetServer();
			s.m_net.AttachStub(s.m_stub);
			s.m_net.AttachProxy(s.m_proxy);
			s.m_net.ClientLeaveHandler = (info, err, comment) => { lock (Accounts.Sync) s.Leave(info.hostID, true); };
			s.Bind();
			s.m_net.Start(new StartServerParameter { tcpPort = port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			s.Port = s.m_net.LocalPort;
			Ports.Pvp = s.Port;
			s.m_timer = new Timer(_ => { lock (Accounts.Sync) s.MatchBots(); }, null, 1000, 1000);
			return s;
		}

		public void Stop()
		{
			m_timer.Dispose();
			m_net.Stop();
		}

		void Bind()
		{
			m_stub.PVPMatchStart = (remote, ctx, buff) => Locked(() => MatchStart(remote, buff, false));
			m_stub.PVPFriendMatchStart_NOT = (remote, ctx, buff) => Locked(() => MatchStart(remote, buff, true));
			m_stub.PVPUnitSelect_NOT = (remote, ctx, buff) => Locked(() => UnitSelect(remote, buff));
			m_stub.PVPLoadingFinish_NOT = (remote, ctx) => Locked(() => LoadingFinish(remote));
			m_stub.PVPFinish_REQ = (remote, ctx, strangeWin, replayPoint, replay) => Locked(() => Finish(remote, replay));
			m_stub.PVPBotFinish_REQ = (remote, ctx, win, replayPoint, replay, buff) => Locked(() => BotFinish(remote, win, replay));
			m_stub.PVPLeave_NOT = (remote, ctx) => Locked(() => Leave(remote, false));
			m_stub.P2P_PVP_Host_Change_NOT = (remote, ctx) => Locked(() => HostChange(remote));
			m_stub.HeartBeat_NOT = (remote, ctx) => true;
			m_stub.PVP_TestJoin = (remote, ctx) => true;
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

		/// <summary>Buffer: DB index, account UID, auth code, unit UIDs, then the high-ping flag (random) or the code (friendly).</summary>
		bool MatchStart(HostID remote, JEventBuff buff, bool friendly)
		{
			short db = 0, auth = 0;
			int uid = 0;
			List<long> units = new List<long>();
			buff.Get(ref db).Get(ref uid).Get(ref auth).Get(ref units);
			string code = null;
			bool highPing = false;
			if (friendly)
				buff.Get(ref code);
			else
				buff.Get(ref highPing);

			Account a = Accounts.Get(uid);
			if (a == null || (short)a.Data.m_sAuthCode != auth)
			{
				m_proxy.PVPMatchResult_NOT(remote, RmiContext.ReliableSend, false, 0, new JEventBuff(), 0, false, 0, false);
				return true;
			}
			Leave(remote, false);
			Player p = new Player { Host = remote, Account = a, Units = units, WaitSince = DateTime.Now, FriendCode = code };
			m_players[remote] = p;

			Player other = m_waiting.Find(o => o.FriendCode == code && o.Account != a);
			if (other == null)
			{
				m_waiting.Add(p);
				Log.Info("pvp", a.UID + " waits" + (friendly ? " with code " + code : string.Empty));
				return true;
			}
			m_waiting.Remove(other);
			Room r = NewRoom(new List<Player> { other, p });
			r.Friendly = friendly;
			foreach (Player me in r.Players)
			{
				Player them = me == other ? p : other;
				m_proxy.PVPMatchResult_NOT(me.Host, RmiContext.ReliableSend, true, r.UID, new JEventBuff().Put(UserInfo(them.Account, them.Units, r.UID)), (int)r.Admin, false, 0, false);
			}
			Log.Info("pvp", "room " + r.UID + ": " + other.Account.UID + " vs " + a.UID);
			return true;
		}

		Room NewRoom(List<Player> players)
		{
			Room r = new Room { UID = m_nextRoom++, Players = players, Admin = players[0].Host };
			List<HostID> hosts = new List<HostID>();
			foreach (Player p in players)
			{
				p.Room = r;
				hosts.Add(p.Host);
			}
			r.Group = m_net.CreateP2PGroup(hosts.ToArray());
			return r;
		}

		/// <summary>Random matchers alone for BotWaitSeconds get a bot.</summary>
		void MatchBots()
		{
			foreach (Player p in m_waiting.ToArray())
			{
				if (p.FriendCode != null || (DateTime.Now - p.WaitSince).TotalSeconds < BotWaitSeconds)
					continue;
				m_waiting.Remove(p);
				Room r = NewRoom(new List<Player> { p });
				r.Bot = true;
				r.BotInfo = BotFor(p, r.UID);
				m_proxy.PVPMatchResult_NOT(p.Host, RmiContext.ReliableSend, true, r.UID, new JEventBuff().Put(r.BotInfo), (int)r.Admin, true, 0, false);
				Log.Info("pvp", "room " + r.UID + ": " + p.Account.UID + " vs bot " + r.BotInfo.m_nAccountUID);
			}
		}

		/// <summary>Another account with a Lenus team, else a copy of the player's own (its units under other UIDs, so both sides' units stay apart in the battle).</summary>
		static JPVPUserInfo BotFor(Player p, int room)
		{
			foreach (Account a in Accounts.All)
				if (a != p.Account && a.LenusTeam.Count > 0)
					return UserInfo(a, a.LenusTeam, room);
			JPVPUserInfo copy = UserInfo(p.Account, p.Units, room);
			for (int i = 0; i < copy.m_listUnitList.Count; i++)
			{
				JUnitInfo u = new JUnitInfo(copy.m_listUnitList[i]);
				u.m_nUnitUID += BotUnitUID;
				copy.m_listUnitList[i] = u;
			}
			return copy;
		}

		/// <summary>What the opponent's screen shows of a player (JPVPUserInfo), with the units named.</summary>
		static JPVPUserInfo UserInfo(Account a, List<long> units, int room)
		{
			JAccountInfo d = a.Data;
			JPVPUserInfo u = new JPVPUserInfo();
			u.m_nAccountUID = d.m_nAccountUID;
			u.m_sAccountLv = (short)BattleRewards.Level("AccountLevel", d.m_nExp);
			u.m_byLeague = a.LenusRank.m_byLeague;
			u.m_nScore = a.LenusRank.m_nScore;
			foreach (long uid in units)
			{
				JUnitInfo unit;
				if (d.m_dictUnit.TryGetValue(uid, out unit))
					u.m_listUnitList.Add(unit);
			}
			u.m_nRoomUID = room;
			u.m_strNick = d.m_strNick;
			u.m_byStreakWin = a.LenusRank.m_byStreakWin;
			u.m_jGuildSkillInfo = d.m_jGuildSkillInfo;
			u.m_dictAccountSkill = d.m_dictAccountSkill;
			u.m_sLeaderUnitID = d.m_sUnitID;
			u.m_nRank = a.LenusRank.m_nRank;
			u.m_dictSpiritActive = d.m_dictSpiritActive;
			return u;
		}

		bool UnitSelect(HostID remote, JEventBuff buff)
		{
			Player p = Find(remote);
			if (p == null || p.Room == null)
				return true;
			p.Selected = new List<long>();
			buff.Get(ref p.Selected);
			Room r = p.Room;
			if (r.Players.Exists(o => o.Selected == null))
				return true;
			foreach (Player me in r.Players)
			{
				List<long> enemy = new List<long>();
				if (r.Bot)
					foreach (JUnitInfo unit in r.BotInfo.m_listUnitList)
						enemy.Add(unit.m_nUnitUID);
				else
					enemy = r.Players.Find(o => o != me).Selected;
				m_proxy.PVPAllUnitSelectFinish_NOT(me.Host, RmiContext.ReliableSend, new JEventBuff().Put(me.Selected).Put(enemy));
			}
			return true;
		}

		bool LoadingFinish(HostID remote)
		{
			Player p = Find(remote);
			if (p == null || p.Room == null)
				return true;
			p.Loaded = true;
			if (!p.Room.Players.Exists(o => !o.Loaded))
				m_proxy.PVPAllLoadingFinish_NOT(p.Room.Group, RmiContext.ReliableSend);
			return true;
		}

		/// <summary>The reporter (a player of a match between players) lost; the room ends.</summary>
		bool Finish(HostID remote, List<byte> replay)
		{
			Player p = Find(remote);
			if (p == null || p.Room == null || p.Room.Over)
				return true;
			End(p.Room, p, replay);
			return true;
		}

		bool BotFinish(HostID remote, bool win, List<byte> replay)
		{
			Player p = Find(remote);
			if (p == null || p.Room == null || p.Room.Over)
				return true;
			Room r = p.Room;
			r.Over = true;
			Result(p, win, r.Friendly);
			Lenus.Record(p.Account, Fighters(p), null, null, r.BotInfo, win, r.Friendly, replay);
			Close(r);
			return true;
		}

		void End(Room r, Player loser, List<byte> replay)
		{
			r.Over = true;
			foreach (Player me in r.Players)
				Result(me, me != loser, r.Friendly);
			Player first = r.Players[0];
			Player second = r.Players.Count > 1 ? r.Players[1] : null;
			if (second != null)
				Lenus.Record(first.Account, Fighters(first), second.Account, Fighters(second), null, first != loser, r.Friendly, replay);
			Close(r);
		}

		/// <summary>The units a player fought with: those selected, else those brought to the match.</summary>
		static List<JUnitInfo> Fighters(Player p)
		{
			List<JUnitInfo> list = new List<JUnitInfo>();
			foreach (long uid in p.Selected ?? p.Units)
			{
				JUnitInfo u;
				if (p.Account.Data.m_dictUnit.TryGetValue(uid, out u))
					list.Add(u);
			}
			return list;
		}

		void Result(Player me, bool win, bool friendly)
		{
			Account a = me.Account;
			if (friendly)
			{
				if (win) a.FriendlyWin++; else a.FriendlyLose++;
				m_proxy.PVPFriendFinish_ACK(me.Host, RmiContext.ReliableSend, true, win, a.FriendlyWin, a.FriendlyLose);
				return;
			}
			JLenusMyRankInfo rank = a.LenusRank;
			a.LenusPlays = (short)Math.Max(0, a.LenusPlays - 1);
			int bonus = 0;
			if (win)
			{
				bonus = Math.Min((int)rank.m_byStreakWin, 5);
				rank.m_nScore += WinScore + bonus;
				rank.m_byStreakWin++;
				a.Data.m_nLenusPoint += WinPoint;
			}
			else
			{
				rank.m_nScore = Math.Max(0, rank.m_nScore - WinScore);
				rank.m_byStreakWin = 0;
				a.Data.m_nLenusPoint += LosePoint;
			}
			Lenus.Refresh(a);
			Progress.Play(new Call { Account = a }, JClass.EContentType.eLenus, JDict.EQuestGoalType.eDaily_lenus_play_count);
			Events.Progress(a, (byte)JDict.ELocalEvent.eLenusLeague, rank.m_byLeague);
			m_proxy.PVPFinish_ACK(me.Host, RmiContext.ReliableSend, true, win, rank.m_byLeague, rank.m_nScore, WinScore, bonus, a.Data.m_nLenusPoint);
		}

		void Close(Room r)
		{
			m_net.DestroyP2PGroup(r.Group);
			foreach (Player p in r.Players)
			{
				p.Room = null;
				p.Selected = null;
				p.Loaded = false;
			}
		}

		/// <summary>Leaving (or dropping) stops waiting; in a running match the leaver loses.</summary>
		bool Leave(HostID remote, bool gone)
		{
			Player p = Find(remote);
			if (p == null)
				return true;
			m_waiting.Remove(p);
			if (p.Room != null && !p.Room.Over)
			{
				Room r = p.Room;
				if (r.Bot)
				{
					r.Over = true;
					if (!gone)
						Result(p, false, r.Friendly);
					Close(r);
				}
				else
					End(r, p, null);
			}
			if (gone)
				m_players.Remove(remote);
			return true;
		}

		/// <summary>The host asks to hand the host role to the other player.</summary>
		bool HostChange(HostID remote)
		{
			Player p = Find(remote);
			if (p == null || p.Room == null || p.Room.Bot)
				return true;
			Room r = p.Room;
			Player other = r.Players.Find(o => o.Host != r.Admin);
			if (other == null)
				return true;
			r.Admin = other.Host;
			m_proxy.PVPAdminChange_NOT(r.Group, RmiContext.ReliableSend, (int)r.Admin);
			return true;
		}
	}
}

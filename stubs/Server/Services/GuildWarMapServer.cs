// Stand-in for the game's guild war server (network library): the war map of a guild war (join, war units, moves, sight, fights, skills, score, the end and its rewards).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using JClass;
using JDict;
using JEvtSys;
using Nettention.Proud;

namespace Server
{
	/// <summary>
	/// The war map. While two guilds are at war (GuildWars eWar), GWarBattleJoin_REQ puts the member
	/// on the map of map 1 of the GuildWarMap sheet (columns C1.. = x, rows R = y): the guild with
	/// the lower UID is team 1 (red, starting on its camp tile -9), the other team 2 (blue, camp -8).
	/// His map job is his war position (EGWarJob; the commander has no piece and casts the skills on
	/// the tile he selects); his war units to choose from are his war party (GWarTeamSet_REQ).
	/// GWarUnitSelect_REQ takes three of them (a dead piece comes back at its camp so).
	/// A move (GWarBattleMove_REQ) goes one step across or down to a tile that is not a barrier
	/// (negative, except the own camp), once the piece's move cooldown (Soldier/ScoutMoveCooltime)
	/// is over and while no magic eye holds it; it conquers the tile for the team. A team sees the
	/// enemy pieces within 1 tile of its pieces (2 of its scouts) and on its magic eye's tiles:
	/// each team's clients get the tiles as their team sees them (the enemies on them) whenever that
	/// changes (GWarBattleMove_NOT, with the mover or with no user), and the score
	/// (GWarBattleScore_NOT: the values of the tiles each team holds and
	/// GuildWarBattleConquerScore a won fight, which count for the war's result with the skirmish
	/// stars). A move onto a tile with an enemy piece starts a fight (GWarBattlePVPStart_NOT to both
	/// players, a P2P group hosted by the mover; GWarBattlePVPAllLoadingFinish_NOT once both loaded);
	/// the loser reports it (GWarBattlePVPFinish_REQ with the winner's units' HP; leaving loses): the
	/// winner takes the tile, the loser's piece dies (back at its camp, its party healed, moving
	/// again GuildWarResurrectionCooltimeMIn seconds later). Skills (GWarBattleSkillCast_REQ, the
	/// GuildWarBuff sheet: job, CoolTime, MaintainTime): the commander's ping (1), magic eye (2: the
	/// tile and its neighbours, seen by his team and holding every piece on them for MaintainTime),
	/// meteo (3: kills the enemy pieces on the tile) and knockback (4: pushes a lone enemy piece a
	/// tile back towards its camp); the scout's haste (11: his next HasteMoves moves wait 1 s) and
	/// the soldier's recovery (21: his units back to full HP). When the war's time is up (checked
	/// each second) every client on the map gets GWarBattleFinish_NOT with his guild's result and
	/// both teams' members, and each member who was on the map gets the GuildWarReward of his
	/// contribution by mail (GuildWarLoseRewardRate of it after a loss).
	/// </summary>
	public partial class GuildWarServer
	{
		const byte Red = 1, Blue = 2, Die = 3;
		const byte Ping = 1, MagicEye = 2, Meteo = 3, Knockback = 4, Haste = 11, Recovery = 21;
		const int HasteMoves = 3;

		class Fight
		{
			public int Room;
			public HostID Group;
			/// <summary>The mover (hosts the battle), the piece met.</summary>
			public JGuildWarUser[] Users;
			public HashSet<int> Loaded = new HashSet<int>();
			public JGuildWarMapTile Tile;
		}

		class Eye
		{
			public byte Team;
			public List<JGuildWarMapTile> Tiles;
			public DateTime Until;
		}

		class WarMap
		{
			public int RedGuild, BlueGuild;
			public DateTime WarAt;
			public JGuildWarMapInfo Info = new JGuildWarMapInfo();
			/// <summary>Each member's record (tiles conquered, fights, contribution).</summary>
			public Dictionary<int, JContributeExtend> Record = new Dictionary<int, JContributeExtend>();
			/// <summary>When each piece may move again; when each member may cast each skill again (uid * 100 + skill).</summary>
			public Dictionary<int, DateTime> MoveAt = new Dictionary<int, DateTime>();
			public Dictionary<int, DateTime> SkillAt = new Dictionary<int, DateTime>();
			public List<Fight> Fights = new List<Fight>();
			public List<Eye> Eyes = new List<Eye>();
			/// <summary>What each team's clients were last sent of each tile.</summary>
			public Dictionary<byte, Dictionary<int, string>> Sent = new Dictionary<byte, Dictionary<int, string>> { { Red, new Dictionary<int, string>() }, { Blue, new Dictionary<int, string>() } };
			public bool Finished;
		}

		readonly Dictionary<int, WarMap> m_maps = new Dictionary<int, WarMap>();
		Timer m_finishTimer;
		int m_nextRoom = 1;

		void BindMap()
		{
			m_stub.GWarBattleJoin_REQ = (remote, ctx) => Locked(() => BattleJoin(remote));
			m_stub.GWarUnitSelect_REQ = (remote, ctx, buff) => Locked(() => UnitSelect(remote, buff));
			m_stub.GWarBattleMove_REQ = (remote, ctx, x, y) => Locked(() => BattleMove(remote, x, y));
			m_stub.GWarBattleLeave_REQ = (remote, ctx) => Locked(() => BattleLeave(remote));
			m_stub.GWarBattlePVPLoadingFinish_NOT = (remote, ctx) => Locked(() => FightLoaded(remote));
			m_stub.GWarBattlePVPFinish_REQ = (remote, ctx, info) => Locked(() => FightLost(remote, info));
			m_stub.GWarBattleSkillCast_REQ = (remote, ctx, idx, x, y) => Locked(() => SkillCast(remote, idx, x, y));
			m_stub.GWarStatusBoard_REQ = (remote, ctx) => Locked(() => StatusBoard(remote));
			m_finishTimer = new Timer(_ => Locked(CheckFinish), null, 1000, 1000);
		}

		/// <summary>The map of the war the account's guild is in (made on the first join), null without a war.</summary>
		WarMap MapOf(Account a)
		{
			GuildWarState g = StateOf(a);
			if (g.State != EGWarstate.eWar || g.Rival == -1)
				return null;
			int red = Math.Min(a.GuildUID, g.Rival);
			WarMap m;
			if (m_maps.TryGetValue(red, out m) && !m.Finished && m.WarAt == g.WarAt)
				return m;
			m = new WarMap { RedGuild = red, BlueGuild = Math.Max(a.GuildUID, g.Rival), WarAt = g.WarAt };
			foreach (Dictionary<string, string> row in Sheets.Rows("GuildWarMap"))
			{
				int r = row.Int("R", 0);
				if (r < 1 || r > 15)
					continue;
				for (byte x = 1; row.ContainsKey("C" + x); x++)
				{
					if (!m.Info.m_dicMap.ContainsKey(x))
						m.Info.m_dicMap[x] = new Dictionary<byte, JGuildWarMapTile>();
					m.Info.m_dicMap[x][(byte)r] = new JGuildWarMapTile(x, (byte)r, (short)row.Int("C" + x, 0));
				}
			}
			m.Info.m_dicTeam[Red] = new JGuildWarTeam();
			m.Info.m_dicTeam[Blue] = new JGuildWarTeam();
			m_maps[red] = m;
			return m;
		}

		static byte TeamOf(WarMap m, Account a)
		{
			return a.GuildUID == m.RedGuild ? Red : Blue;
		}

		static JGuildWarUser UserOf(WarMap m, Account a)
		{
			JGuildWarUser u;
			return m.Info.m_dicTeam[TeamOf(m, a)].m_dicUsers.TryGetValue(a.UID, out u) ? u : null;
		}

		static IEnumerable<JGuildWarUser> Users(WarMap m)
		{
			foreach (JGuildWarTeam t in m.Info.m_dicTeam.Values)
				foreach (JGuildWarUser u in t.m_dicUsers.Values)
					yield return u;
		}

		static IEnumerable<JGuildWarMapTile> Tiles(WarMap m)
		{
			foreach (Dictionary<byte, JGuildWarMapTile> col in m.Info.m_dicMap.Values)
				foreach (JGuildWarMapTile t in col.Values)
					yield return t;
		}

		static JGuildWarMapTile TileAt(WarMap m, int x, int y)
		{
			Dictionary<byte, JGuildWarMapTile> col;
			JGuildWarMapTile t;
			return x > 0 && y > 0 && m.Info.m_dicMap.TryGetValue((byte)x, out col) && col.TryGetValue((byte)y, out t) ? t : null;
		}

		static int Dist(JGuildWarUser u, JGuildWarMapTile t)
		{
			return Math.Abs(u.m_byPosX - t.m_byPosX) + Math.Abs(u.m_byPosY - t.m_byPosY);
		}

		/// <summary>The team's camp tile (-9 red, -8 blue); else the first (red) or last (blue) tile.</summary>
		static JGuildWarMapTile Camp(WarMap m, byte team)
		{
			JGuildWarMapTile first = null, last = null;
			foreach (JGuildWarMapTile t in Tiles(m))
			{
				if (t.m_sValue == (team == Red ? -9 : -8))
					return t;
				if (first == null)
					first = t;
				last = t;
			}
			return team == Red ? first : last;
		}

		/// <summary>A piece is on the board while it has units and lives (the commander has none).</summary>
		static bool OnBoard(JGuildWarUser u)
		{
			return u.m_listUnitInfo.Count > 0 && u.m_byState != Die;
		}

		static List<JGuildWarUser> PiecesOn(WarMap m, JGuildWarMapTile t)
		{
			List<JGuildWarUser> list = new List<JGuildWarUser>();
			foreach (JGuildWarUser u in Users(m))
				if (OnBoard(u) && Dist(u, t) == 0)
					list.Add(u);
			return list;
		}

		static Fight FightOf(WarMap m, JGuildWarUser u)
		{
			return m.Fights.Find(f => f.Users[0] == u || f.Users[1] == u);
		}

		static bool Sees(WarMap m, byte team, JGuildWarMapTile t)
		{
			foreach (JGuildWarUser u in m.Info.m_dicTeam[team].m_dicUsers.Values)
				if (OnBoard(u) && Dist(u, t) <= (u.m_byJob == (byte)EGWarJob.eScout ? 2 : 1))
					return true;
			return m.Eyes.Exists(e => e.Team == team && e.Tiles.Contains(t));
		}

		/// <summary>The tile as the team sees it: its own pieces counted, the enemy pieces listed where it sees them.</summary>
		static JGuildWarMapTile View(WarMap m, byte team, JGuildWarMapTile t)
		{
			JGuildWarMapTile v = new JGuildWarMapTile(t.m_byPosX, t.m_byPosY, t.m_sValue) { m_byTeam = t.m_byTeam, m_bBattle = t.m_bBattle, m_bMagiceye = m.Eyes.Exists(e => e.Tiles.Contains(t)) };
			bool sees = Sees(m, team, t);
			foreach (JGuildWarUser u in PiecesOn(m, t))
				if (u.m_byTeam == team)
					v.m_byAllyCount++;
				else if (sees)
				{
					v.m_byEnemyCount++;
					v.m_listEnemyInfo.Add(new JGuildWarEnemyInfo { m_nEnemyUID = u.m_nUID, m_sEnemyUnitID = u.m_sUnitID, m_byJob = u.m_byJob, m_listHP = u.m_listUnitInfo.ConvertAll(x => x.m_fHP), m_nRank = u.m_nRank, m_strNick = u.m_strNick });
				}
			return v;
		}

		static string Sig(JGuildWarMapTile v)
		{
			string s = v.m_byTeam + "," + v.m_bBattle + "," + v.m_bMagiceye + "," + v.m_byAllyCount;
			foreach (JGuildWarEnemyInfo e in v.m_listEnemyInfo)
				s += ";" + e.m_nEnemyUID + ":" + string.Join("/", e.m_listHP);
			return s;
		}

		IEnumerable<Client> OnMap(WarMap m)
		{
			foreach (Client o in m_clients.Values)
				if (o.OnMap == m)
					yield return o;
		}

		Client ClientOf(WarMap m, JGuildWarUser u)
		{
			foreach (Client o in OnMap(m))
				if (o.Account.UID == u.m_nUID)
					return o;
			return null;
		}

		HostID[] Hosts(WarMap m, byte team = 0)
		{
			List<HostID> list = new List<HostID>();
			foreach (Client o in OnMap(m))
				if (team == 0 || TeamOf(m, o.Account) == team)
					list.Add(o.Host);
			return list.ToArray();
		}

		/// <summary>
		/// Sends each team the tiles it now sees otherwise (with the mover to his team, with no user
		/// to a team that only sees the change), and the score to all.
		/// </summary>
		void Update(WarMap m, JGuildWarUser mover)
		{
			foreach (byte team in new[] { Red, Blue })
			{
				List<JGuildWarMapTile> changed = new List<JGuildWarMapTile>();
				foreach (JGuildWarMapTile t in Tiles(m))
				{
					JGuildWarMapTile v = View(m, team, t);
					string sig = Sig(v), old;
					if (m.Sent[team].TryGetValue(t.m_byPosX * 256 + t.m_byPosY, out old) && old == sig)
						continue;
					m.Sent[team][t.m_byPosX * 256 + t.m_byPosY] = sig;
					changed.Add(v);
				}
				JGuildWarUser user = mover != null && mover.m_byTeam == team ? Fresh(m, mover) : new JGuildWarUser { m_nUID = -1, m_byTeam = team };
				if (changed.Count > 0 || user == mover)
					m_proxy.GWarBattleMove_NOT(Hosts(m, team), Rc, new JEventBuff().Put(user).Put(changed).m_listBuff);
			}
			int[] score = Score(m);
			GuildWars.Of(m.RedGuild).MapScore = score[0];
			GuildWars.Of(m.BlueGuild).MapScore = score[1];
			m_proxy.GWarBattleScore_NOT(Hosts(m), Rc, score[0], score[1]);
		}

		/// <summary>The map as the team sees it: every tile, and only the own team's users.</summary>
		static JGuildWarMapInfo Seen(WarMap m, byte team)
		{
			JGuildWarMapInfo i = new JGuildWarMapInfo();
			foreach (JGuildWarMapTile t in Tiles(m))
			{
				if (!i.m_dicMap.ContainsKey(t.m_byPosX))
					i.m_dicMap[t.m_byPosX] = new Dictionary<byte, JGuildWarMapTile>();
				JGuildWarMapTile v = View(m, team, t);
				i.m_dicMap[t.m_byPosX][t.m_byPosY] = v;
				m.Sent[team][t.m_byPosX * 256 + t.m_byPosY] = Sig(v);
			}
			i.m_dicTeam[team] = m.Info.m_dicTeam[team];
			return i;
		}

		static JContributeExtend RecordOf(WarMap m, JGuildWarUser u)
		{
			JContributeExtend r;
			if (!m.Record.TryGetValue(u.m_nUID, out r))
				m.Record[u.m_nUID] = r = new JContributeExtend { m_nGuildUID = u.m_byTeam == Red ? m.RedGuild : m.BlueGuild, m_nAccountUID = u.m_nUID, m_strNick = u.m_strNick, m_sDBIdx = Ports.ServerUID, m_sUnitID = u.m_sUnitID, m_byTeam = u.m_byTeam };
			return r;
		}

		/// <summary>The user with the seconds left of his move cooldown and of his skills' (1: the soldier's or scout's skill or the magic eye, 2: meteo, 3: knockback).</summary>
		static JGuildWarUser Fresh(WarMap m, JGuildWarUser u)
		{
			DateTime move;
			u.m_nCoolTime = m.MoveAt.TryGetValue(u.m_nUID, out move) ? Math.Max(0, (int)Math.Ceiling((move - DateTime.Now).TotalSeconds)) : 0;
			byte[] skills = u.m_byJob == (byte)EGWarJob.eCommander ? new[] { MagicEye, Meteo, Knockback } : new[] { u.m_byJob == (byte)EGWarJob.eScout ? Haste : Recovery };
			int[] left = new int[3];
			for (int i = 0; i < skills.Length; i++)
			{
				DateTime at;
				if (m.SkillAt.TryGetValue(u.m_nUID * 100 + skills[i], out at))
					left[i] = Math.Max(0, (int)Math.Ceiling((at - DateTime.Now).TotalSeconds));
			}
			u.m_nRemainSkillCoolTime1 = left[0];
			u.m_nRemainSkillCoolTime2 = left[1];
			u.m_nRemainSkillCoolTime3 = left[2];
			return u;
		}

		static Dictionary<string, string> Buff(byte idx)
		{
			return Sheets.Find("GuildWarBuff", "Index", idx.ToString());
		}

		bool BattleJoin(HostID remote)
		{
			Client c = Find(remote);
			WarMap m = c != null ? MapOf(c.Account) : null;
			if (m == null)
			{
				m_proxy.GWarBattleJoin_ACK(remote, Rc, Failed, new List<byte>());
				return true;
			}
			Account a = c.Account;
			byte team = TeamOf(m, a);
			JGuildWarUser u = UserOf(m, a);
			bool isNew = u == null;
			if (isNew)
			{
				JGuildWarMapTile camp = Camp(m, team);
				u = new JGuildWarUser { m_nUID = a.UID, m_sUnitID = a.Data.m_sUnitID, m_byJob = Math.Max(a.GWarJob, (byte)EGWarJob.eSoldier), m_byTeam = team, m_strNick = a.Nick, m_byPosX = camp.m_byPosX, m_byPosY = camp.m_byPosY };
				u.m_sLv = (short)BattleRewards.Level("AccountLevel", a.Data.m_nExp);
				u.m_nBuffDonate_1 = StateOf(a).BuffDonate[0];
				u.m_jGuildSkillInfo = a.Data.m_jGuildSkillInfo;
				u.m_dictAccountSkill = a.Data.m_dictAccountSkill;
				u.m_dictSpiritActive = a.Data.m_dictSpiritActive;
				foreach (long uid in a.GWarTeam)
				{
					JUnitInfo unit;
					if (a.Data.m_dictUnit.TryGetValue(uid, out unit))
						u.m_listAllUnitInfo.Add(new JUnitHPInfo(unit) { m_fHP = 1f });
				}
				m.Info.m_dicTeam[team].m_dicUsers[a.UID] = u;
				RecordOf(m, u);
			}
			c.OnMap = m;
			m_proxy.GWarBattleJoin_ACK(remote, Rc, Ok, new JEventBuff().Put(Seen(m, team)).m_listBuff);
			if (isNew)
				foreach (Client o in OnMap(m))
					if (o != c && TeamOf(m, o.Account) == team)
						m_proxy.GWarBattleJoin_NOT(o.Host, Rc, new JEventBuff().Put(u).m_listBuff);
			return true;
		}

		/// <summary>Three of the member's war units; the user with them (a dead piece is back at its camp, moving once its time is over).</summary>
		bool UnitSelect(HostID remote, JEventBuff req)
		{
			Client c = Find(remote);
			WarMap m = c != null ? c.OnMap : null;
			JGuildWarUser u = m != null ? UserOf(m, c.Account) : null;
			List<long> uids = new List<long>();
			req.Get(ref uids);
			List<JUnitHPInfo> chosen = new List<JUnitHPInfo>();
			if (u != null)
				foreach (long uid in uids)
				{
					JUnitHPInfo unit = u.m_listAllUnitInfo.Find(x => x.m_nUnitUID == uid);
					if (unit != null && unit.m_fHP > 0 && !chosen.Contains(unit))
						chosen.Add(unit);
				}
			if (u == null || chosen.Count != 3 || u.m_byJob == (byte)EGWarJob.eCommander || FightOf(m, u) != null
				|| (u.m_listUnitInfo.Count > 0 && u.m_byState != Die && Dist(u, Camp(m, u.m_byTeam)) != 0))
			{
				m_proxy.GWarUnitSelect_ACK(remote, Rc, Failed, new JEventBuff());
				return true;
			}
			u.m_listUnitInfo = chosen;
			u.m_byState = 0;
			m_proxy.GWarUnitSelect_ACK(remote, Rc, Ok, new JEventBuff().Put(Fresh(m, u)));
			Update(m, null);
			return true;
		}

		/// <summary>True while the piece cannot move: no piece, in a fight, cooling down or held by a magic eye.</summary>
		static bool Held(WarMap m, JGuildWarUser u)
		{
			DateTime at;
			return !OnBoard(u) || FightOf(m, u) != null || (m.MoveAt.TryGetValue(u.m_nUID, out at) && DateTime.Now < at) || Frozen(m, u);
		}

		static bool Frozen(WarMap m, JGuildWarUser u)
		{
			return m.Eyes.Exists(e => e.Tiles.Exists(t => Dist(u, t) == 0));
		}

		bool BattleMove(HostID remote, byte x, byte y)
		{
			Client c = Find(remote);
			WarMap m = c != null ? c.OnMap : null;
			JGuildWarUser u = m != null && !m.Finished ? UserOf(m, c.Account) : null;
			JGuildWarMapTile t = m != null ? TileAt(m, x, y) : null;
			if (u == null || t == null || Held(m, u) || Dist(u, t) != 1 || t.m_bBattle
				|| (t.m_sValue < 0 && t.m_sValue != (u.m_byTeam == Red ? -9 : -8)))
			{
				// The refused mover gets himself as he is, which lets his client send moves again.
				if (u != null)
					m_proxy.GWarBattleMove_NOT(remote, Rc, new JEventBuff().Put(Fresh(m, u)).Put(new List<JGuildWarMapTile>()).m_listBuff);
				return true;
			}
			bool haste = u.m_byScoutSkillMoveCnt > 0;
			if (haste)
				u.m_byScoutSkillMoveCnt--;
			m.MoveAt[u.m_nUID] = DateTime.Now.AddSeconds(haste ? 1 : Arena.Static(u.m_byJob == (byte)EGWarJob.eScout ? "ScoutMoveCooltime" : "SoldierMoveCooltime", 5));
			u.m_byPosX = x;
			u.m_byPosY = y;
			JGuildWarUser enemy = PiecesOn(m, t).Find(o => o.m_byTeam != u.m_byTeam && FightOf(m, o) == null);
			if (enemy == null)
				Conquer(m, u, t);
			else
				t.m_bBattle = true;
			Update(m, u);
			if (enemy != null)
				StartFight(m, u, enemy, t);
			return true;
		}

		static void Conquer(WarMap m, JGuildWarUser u, JGuildWarMapTile t)
		{
			if (t.m_byTeam == u.m_byTeam || t.m_sValue <= 0)
				return;
			t.m_byTeam = u.m_byTeam;
			JContributeExtend r = RecordOf(m, u);
			r.m_nConqure++;
			r.m_nContribute += t.m_sValue;
		}

		/// <summary>The values of the tiles each team holds and its won fights (red, blue).</summary>
		static int[] Score(WarMap m)
		{
			int[] s = new int[2];
			foreach (JGuildWarMapTile t in Tiles(m))
				if (t.m_sValue > 0 && (t.m_byTeam == Red || t.m_byTeam == Blue))
					s[t.m_byTeam - 1] += t.m_sValue;
			foreach (JContributeExtend r in m.Record.Values)
				s[r.m_byTeam - 1] += r.m_sBattleWinCnt * Arena.Static("GuildWarBattleConquerScore", 10);
			return s;
		}

		/// <summary>What the opponent's battle shows of a player.</summary>
		static JGWarPVPUserInfo PvpInfo(JGuildWarUser u, int room)
		{
			Account a = Accounts.Get(u.m_nUID);
			return new JGWarPVPUserInfo
			{
				m_nAccountUID = u.m_nUID, m_sAccountLv = u.m_sLv, m_nRoomUID = room, m_strNick = u.m_strNick, m_byJob = u.m_byJob,
				m_listUnitList = u.m_listUnitInfo, m_jGuildSkillInfo = a.Data.m_jGuildSkillInfo, m_dictAccountSkill = a.Data.m_dictAccountSkill,
				m_nBuffDonate_1 = u.m_nBuffDonate_1, m_dictSpiritActive = a.Data.m_dictSpiritActive,
			};
		}

		/// <summary>Both players get their opponent (a piece whose player is not on the map loses at once).</summary>
		void StartFight(WarMap m, JGuildWarUser mover, JGuildWarUser met, JGuildWarMapTile t)
		{
			Client a = ClientOf(m, mover), b = ClientOf(m, met);
			Fight f = new Fight { Room = m_nextRoom++, Users = new[] { mover, met }, Tile = t };
			m.Fights.Add(f);
			if (b == null)
			{
				EndFight(m, f, met, new Dictionary<long, float>());
				return;
			}
			Log.Info("gwar", "fight " + f.Room + " on " + t.m_byPosX + "," + t.m_byPosY + ": " + mover.m_nUID + " vs " + met.m_nUID);
			f.Group = m_net.CreateP2PGroup(new[] { a.Host, b.Host });
			m_proxy.GWarBattlePVPStart_NOT(a.Host, Rc, f.Room, new JEventBuff().Put(PvpInfo(met, f.Room)).m_listBuff, (int)a.Host);
			m_proxy.GWarBattlePVPStart_NOT(b.Host, Rc, f.Room, new JEventBuff().Put(PvpInfo(mover, f.Room)).m_listBuff, (int)a.Host);
		}

		bool FightLoaded(HostID remote)
		{
			Client c = Find(remote);
			Fight f = c != null && c.OnMap != null ? c.OnMap.Fights.Find(x => x.Users[0].m_nUID == c.Account.UID || x.Users[1].m_nUID == c.Account.UID) : null;
			if (f == null)
				return true;
			f.Loaded.Add(c.Account.UID);
			if (f.Loaded.Count == 2)
				m_proxy.GWarBattlePVPAllLoadingFinish_NOT(m_net.GetP2PGroupMembers(f.Group), Rc);
			return true;
		}

		/// <summary>The reporter lost his fight: (winner's unit UID -> HP rate).</summary>
		bool FightLost(HostID remote, List<byte> info)
		{
			Client c = Find(remote);
			WarMap m = c != null ? c.OnMap : null;
			JGuildWarUser u = m != null ? UserOf(m, c.Account) : null;
			Fight f = u != null ? FightOf(m, u) : null;
			if (f == null)
				return true;
			Dictionary<long, float> hp = new Dictionary<long, float>();
			new JEventBuff { m_listBuff = info }.Get(ref hp);
			EndFight(m, f, u, hp);
			return true;
		}

		/// <summary>The winner keeps his units' HP and takes the tile; the loser dies.</summary>
		void EndFight(WarMap m, Fight f, JGuildWarUser loser, Dictionary<long, float> hp)
		{
			JGuildWarUser winner = f.Users[0] == loser ? f.Users[1] : f.Users[0];
			Log.Info("gwar", "fight " + f.Room + ": " + winner.m_nUID + " wins");
			m.Fights.Remove(f);
			if (f.Group != HostID.HostID_None)
				m_net.DestroyP2PGroup(f.Group);
			foreach (JUnitHPInfo unit in winner.m_listUnitInfo)
			{
				float rate;
				if (hp.TryGetValue(unit.m_nUnitUID, out rate))
					unit.m_fHP = Math.Max(0.01f, rate);
			}
			f.Tile.m_bBattle = false;
			JContributeExtend w = RecordOf(m, winner), l = RecordOf(m, loser);
			w.m_sBattleCnt++;
			w.m_sBattleWinCnt++;
			w.m_nContribute += Arena.Static("GuildWarBattleConquerScore", 10);
			l.m_sBattleCnt++;
			Kill(m, loser);
			Conquer(m, winner, f.Tile);
			Client cw = ClientOf(m, winner), cl = ClientOf(m, loser);
			if (cw != null)
				m_proxy.GWarBattlePVPFinish_NOT(cw.Host, Rc, true, new JEventBuff().Put(winner.m_listUnitInfo.ConvertAll(x => x.m_fHP)).m_listBuff);
			if (cl != null)
				m_proxy.GWarBattlePVPFinish_NOT(cl.Host, Rc, false, new JEventBuff().Put(new List<float>()).m_listBuff);
			m_proxy.GWarBattlePVPFinishUserUpdate_NOT(Hosts(m), Rc, new JEventBuff().Put(winner.m_strNick).Put(winner.m_byTeam).Put(Fresh(m, loser)).Put(Fresh(m, winner)).m_listBuff);
			Update(m, null);
		}

		/// <summary>The piece dies: back at its camp with its party healed and no units chosen, moving again after the resurrection time.</summary>
		static void Kill(WarMap m, JGuildWarUser u)
		{
			JGuildWarMapTile camp = Camp(m, u.m_byTeam);
			u.m_byPosX = camp.m_byPosX;
			u.m_byPosY = camp.m_byPosY;
			u.m_byState = Die;
			u.m_byScoutSkillMoveCnt = 0;
			m.MoveAt[u.m_nUID] = DateTime.Now.AddSeconds(Arena.Static("GuildWarResurrectionCooltimeMIn", 10));
			u.m_listUnitInfo = new List<JUnitHPInfo>();
			foreach (JUnitHPInfo unit in u.m_listAllUnitInfo)
				unit.m_fHP = 1f;
		}

		/// <summary>
		/// (skill, x, y): the member casts a skill of his job (GuildWarBuff GWarJob) once its
		/// CoolTime since his last cast is over.
		/// </summary>
		bool SkillCast(HostID remote, byte idx, byte x, byte y)
		{
			Client c = Find(remote);
			WarMap m = c != null && c.OnMap != null && !c.OnMap.Finished ? c.OnMap : null;
			JGuildWarUser u = m != null ? UserOf(m, c.Account) : null;
			Dictionary<string, string> buff = Buff(idx);
			JGuildWarMapTile t = m != null ? TileAt(m, x, y) : null;
			DateTime at;
			int cool = buff.Int("CoolTime", 60);
			bool ok = u != null && t != null && buff != null && buff.Int("GWarJob", 0) == u.m_byJob
				&& (idx == Ping || !m.SkillAt.TryGetValue(u.m_nUID * 100 + idx, out at) || DateTime.Now >= at)
				&& (u.m_byJob == (byte)EGWarJob.eCommander || (OnBoard(u) && FightOf(m, u) == null));
			if (ok && idx != Ping)
				m.SkillAt[u.m_nUID * 100 + idx] = DateTime.Now.AddSeconds(cool);
			byte team = u != null ? u.m_byTeam : (byte)0;
			switch (idx)
			{
			case Ping:
				if (ok)
					m_proxy.GWarBattlePing_NOT(Hosts(m, team), Rc, x, y);
				break;
			case MagicEye:
				m_proxy.GWarBattleSkillMagicEye_ACK(remote, Rc, ok ? Ok : Failed, cool);
				if (!ok)
					break;
				Eye e = new Eye { Team = team, Until = DateTime.Now.AddSeconds(buff.Int("MaintainTime", 30)), Tiles = new List<JGuildWarMapTile>() };
				foreach (JGuildWarMapTile n in Tiles(m))
					if (Math.Abs(n.m_byPosX - x) + Math.Abs(n.m_byPosY - y) <= JGuildWarManager.DISTANCE_FOR_DETECT)
						e.Tiles.Add(n);
				m.Eyes.Add(e);
				RecordOf(m, u).m_sUseScan++;
				foreach (byte side in new[] { Red, Blue })
				{
					List<JGuildWarMapTile> seen = e.Tiles.ConvertAll(n => View(m, side, n));
					foreach (JGuildWarMapTile v in seen)
						m.Sent[side][v.m_byPosX * 256 + v.m_byPosY] = Sig(v);
					m_proxy.GWarBattleSkillMagicEye_NOT(Hosts(m, side), Rc, new JEventBuff().Put(team).Put(x).Put(y).Put(seen).m_listBuff);
				}
				break;
			case Meteo:
				m_proxy.GWarBattleSkillMeteo_ACK(remote, Rc, ok ? Ok : Failed, cool);
				if (!ok)
					break;
				m_proxy.GWarBattleSkillMeteo_NOT(Hosts(m), Rc, x, y, team);
				foreach (JGuildWarUser o in PiecesOn(m, t))
					if (o.m_byTeam != team && FightOf(m, o) == null)
					{
						Kill(m, o);
						RecordOf(m, u).m_sMeteoEnemyKill++;
						m_proxy.GWarBattlePVPFinishUserUpdate_NOT(Hosts(m), Rc, new JEventBuff().Put(u.m_strNick).Put(team).Put(Fresh(m, o)).Put(o).m_listBuff);
					}
				Update(m, null);
				break;
			case Knockback:
				m_proxy.GWarBattleSkillKnockback_ACK(remote, Rc, ok ? Ok : Failed, cool);
				if (!ok)
					break;
				m_proxy.GWarBattleSkillKnockback_NOT(Hosts(m), Rc, x, y, team);
				List<JGuildWarUser> on = PiecesOn(m, t);
				int dir = team == Red ? 1 : -1;
				JGuildWarMapTile back = TileAt(m, x + dir, y) ?? TileAt(m, x, y + dir);
				if (on.Count != 1 || on[0].m_byTeam == team || Frozen(m, on[0]) || FightOf(m, on[0]) != null || back == null
					|| (back.m_sValue < 0 && back.m_sValue != (on[0].m_byTeam == Red ? -9 : -8)))
					break;
				on[0].m_byPosX = back.m_byPosX;
				on[0].m_byPosY = back.m_byPosY;
				RecordOf(m, u).m_sUseKnockback++;
				Update(m, on[0]);
				break;
			case Haste:
				m_proxy.GWarBattleSkillHaste_ACK(remote, Rc, ok ? Ok : Failed);
				if (ok)
					u.m_byScoutSkillMoveCnt = HasteMoves;
				break;
			case Recovery:
				if (!ok)
					break;
				foreach (JUnitHPInfo unit in u.m_listUnitInfo)
					unit.m_fHP = 1f;
				m_proxy.GWarBattleSkillSoldierRecovery_NOT(Hosts(m), Rc, new JEventBuff().Put(team).Put(u.m_nUID).Put(u.m_listUnitInfo.ConvertAll(n => n.m_fHP)).m_listBuff);
				Update(m, null);
				break;
			}
			return true;
		}

		/// <summary>Both teams' members on the map with their records.</summary>
		bool StatusBoard(HostID remote)
		{
			Client c = Find(remote);
			List<JGuildWarStatusBoard>[] lists = { new List<JGuildWarStatusBoard>(), new List<JGuildWarStatusBoard>() };
			if (c != null && c.OnMap != null)
				foreach (JGuildWarUser u in Users(c.OnMap))
				{
					JContributeExtend r = RecordOf(c.OnMap, u);
					lists[u.m_byTeam - 1].Add(new JGuildWarStatusBoard { m_byTeam = u.m_byTeam, m_strNick = u.m_strNick, m_byJob = u.m_byJob, m_nConqure = r.m_nConqure, m_sBattleCnt = r.m_sBattleCnt, m_sBattleWinCnt = r.m_sBattleWinCnt });
				}
			m_proxy.GWarStatusBoard_ACK(remote, Rc, new JEventBuff().Put(lists[0]).Put(lists[1]));
			return true;
		}

		/// <summary>The member leaves the map (his place stays; a fight of his is lost); his team's clients drop him.</summary>
		bool BattleLeave(HostID remote)
		{
			m_proxy.GWarBattleLeave_ACK(remote, Rc, Ok);
			LeaveMap(Find(remote));
			return true;
		}

		void LeaveMap(Client c)
		{
			WarMap m = c != null ? c.OnMap : null;
			if (m == null)
				return;
			JGuildWarUser u = UserOf(m, c.Account);
			Fight f = u != null ? FightOf(m, u) : null;
			if (f != null)
				EndFight(m, f, u, new Dictionary<long, float>());
			c.OnMap = null;
			if (u != null)
				m_proxy.GWarBattleLeave_NOT(Hosts(m, u.m_byTeam), Rc, u.m_byTeam, u.m_nUID, u.m_byPosX, u.m_byPosY);
		}

		/// <summary>Ends the magic eyes whose time is up and the maps whose war is over: each client on one gets his guild's result and both teams; the members get their rewards.</summary>
		bool CheckFinish()
		{
			foreach (WarMap m in m_maps.Values)
			{
				foreach (Eye e in m.Eyes.FindAll(e => DateTime.Now >= e.Until))
				{
					m.Eyes.Remove(e);
					foreach (byte side in new[] { Red, Blue })
					{
						List<JGuildWarMapTile> seen = e.Tiles.ConvertAll(n => View(m, side, n));
						foreach (JGuildWarMapTile v in seen)
							m.Sent[side][v.m_byPosX * 256 + v.m_byPosY] = Sig(v);
						m_proxy.GWarBattleSkillMagicEyeFinish_NOT(Hosts(m, side), Rc, new JEventBuff().Put(e.Team).Put(seen).m_listBuff);
					}
				}
				if (m.Finished || GuildWars.Now(m.RedGuild).State != EGWarstate.eFinishWar)
					continue;
				GuildWars.Now(m.BlueGuild);
				m.Finished = true;
				List<JContributeExtend>[] teams = { Contributions(m, Red), Contributions(m, Blue) };
				JEventBuff lists = new JEventBuff().Put(teams[0]).Put(teams[1]);
				foreach (Client o in OnMap(m))
					m_proxy.GWarBattleFinish_NOT(o.Host, Rc, Result(o.Account.GuildUID), lists.m_listBuff);
				foreach (List<JContributeExtend> team in teams)
					foreach (JContributeExtend r in team)
						Reward(r, Result(r.m_nGuildUID));
			}
			return true;
		}

		static byte Result(int guildUID)
		{
			List<JGWarRecord> rec = GuildWars.Of(guildUID).Records;
			return rec.Count > 0 ? rec[0].m_byResult : (byte)EGWarResult.eDraw;
		}

		List<JContributeExtend> Contributions(WarMap m, byte team)
		{
			List<JContributeExtend> list = new List<JContributeExtend>();
			foreach (JGuildWarUser u in m.Info.m_dicTeam[team].m_dicUsers.Values)
				list.Add(RecordOf(m, u));
			return list;
		}

		/// <summary>The GuildWarReward row of the highest ContributionPoint reached, by mail; a lost war gives GuildWarLoseRewardRate of it.</summary>
		static void Reward(JContributeExtend r, byte result)
		{
			Dictionary<string, string> best = null;
			foreach (Dictionary<string, string> row in Sheets.Rows("GuildWarReward"))
				if (row.Int("ContributionPoint") <= r.m_nContribute && (best == null || row.Int("ContributionPoint") > best.Int("ContributionPoint")))
					best = row;
			Account a = Accounts.Get(r.m_nAccountUID);
			if (best == null || a == null)
				return;
			float rate = result == (byte)EGWarResult.eLose ? float.Parse(Sheets.Find("StaticInfo", "Type", "GuildWarLoseRewardRate").Str("Value", "0.5"), CultureInfo.InvariantCulture) : 1f;
			List<JRewardInfo> rewards = new List<JRewardInfo>();
			for (int i = 1; best.Int("RewardType" + i, 0) > 0; i++)
				rewards.Add(new JRewardInfo { m_byRewardType = (byte)best.Int("RewardType" + i), m_sRewardID = (short)best.Int("RewardID" + i), m_nRewardValue = (int)(best.Int("RewardValue" + i) * rate) });
			Posts.Send(a, EPostTitle.GUILD_WAR, r.m_nContribute.ToString(), rewards, string.Empty, "Guild War");
		}
	}
}

// Stand-in for the game's guild war server (network library): the war map of a guild war (join, war units, moves, score, the end).
using System;
using System.Collections.Generic;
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
	/// His map job is his war position + 1 (soldier 1, scout 2, commander 3); his war units to choose
	/// from are his war party (GWarTeamSet_REQ). GWarUnitSelect_REQ takes three of them. A move
	/// (GWarBattleMove_REQ) goes one step across or down to a tile that is not a barrier (negative,
	/// except the own camp) and conquers it for his team; every client on the map gets the user and
	/// the tile (GWarBattleMove_NOT) and the score (GWarBattleScore_NOT: the values of the tiles each
	/// team holds, which count for the war's result with the skirmish stars). When the war's time is
	/// up (checked each second) every client on the map gets GWarBattleFinish_NOT with his guild's
	/// result and both teams' members (tiles conquered). Fights on a tile are not played here.
	/// </summary>
	public partial class GuildWarServer
	{
		const byte Red = 1, Blue = 2;

		class WarMap
		{
			public int RedGuild, BlueGuild;
			public JGuildWarMapInfo Info = new JGuildWarMapInfo();
			public Dictionary<int, int> Conquer = new Dictionary<int, int>();
			public bool Finished;
		}

		readonly Dictionary<int, WarMap> m_maps = new Dictionary<int, WarMap>();
		Timer m_finishTimer;

		void BindMap()
		{
			m_stub.GWarBattleJoin_REQ = (remote, ctx) => Locked(() => BattleJoin(remote));
			m_stub.GWarUnitSelect_REQ = (remote, ctx, buff) => Locked(() => UnitSelect(remote, buff));
			m_stub.GWarBattleMove_REQ = (remote, ctx, x, y) => Locked(() => BattleMove(remote, x, y));
			m_stub.GWarBattleLeave_REQ = (remote, ctx) => Locked(() => BattleLeave(remote));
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
			if (m_maps.TryGetValue(red, out m) && !m.Finished)
				return m;
			m = new WarMap { RedGuild = red, BlueGuild = Math.Max(a.GuildUID, g.Rival) };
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

		/// <summary>The team's camp tile (-9 red, -8 blue); else the first (red) or last (blue) tile.</summary>
		static JGuildWarMapTile Camp(WarMap m, byte team)
		{
			JGuildWarMapTile first = null, last = null;
			foreach (Dictionary<byte, JGuildWarMapTile> col in m.Info.m_dicMap.Values)
				foreach (JGuildWarMapTile t in col.Values)
				{
					if (t.m_sValue == (team == Red ? -9 : -8))
						return t;
					if (first == null)
						first = t;
					last = t;
				}
			return team == Red ? first : last;
		}

		IEnumerable<Client> OnMap(WarMap m)
		{
			foreach (Client o in m_clients.Values)
				if (o.OnMap == m)
					yield return o;
		}

		/// <summary>The map as the team sees it: every tile, and only the own team's users.</summary>
		static JGuildWarMapInfo Seen(WarMap m, byte team)
		{
			JGuildWarMapInfo i = new JGuildWarMapInfo();
			i.m_dicMap = m.Info.m_dicMap;
			i.m_dicTeam[Red] = team == Red ? m.Info.m_dicTeam[Red] : new JGuildWarTeam();
			i.m_dicTeam[Blue] = team == Blue ? m.Info.m_dicTeam[Blue] : new JGuildWarTeam();
			return i;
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
				u = new JGuildWarUser { m_nUID = a.UID, m_sUnitID = a.Data.m_sUnitID, m_byJob = (byte)(a.GWarJob + 1), m_byTeam = team, m_strNick = a.Nick, m_byPosX = camp.m_byPosX, m_byPosY = camp.m_byPosY };
				foreach (long uid in a.GWarTeam)
				{
					JUnitInfo unit;
					if (a.Data.m_dictUnit.TryGetValue(uid, out unit))
						u.m_listAllUnitInfo.Add(new JUnitHPInfo(unit) { m_fHP = 1f });
				}
				m.Info.m_dicTeam[team].m_dicUsers[a.UID] = u;
			}
			c.OnMap = m;
			m_proxy.GWarBattleJoin_ACK(remote, Rc, Ok, new JEventBuff().Put(Seen(m, team)).m_listBuff);
			if (isNew)
				foreach (Client o in OnMap(m))
					if (o != c && TeamOf(m, o.Account) == team)
						m_proxy.GWarBattleJoin_NOT(o.Host, Rc, new JEventBuff().Put(u).m_listBuff);
			return true;
		}

		/// <summary>Three of the member's war units; the user with them.</summary>
		bool UnitSelect(HostID remote, JEventBuff req)
		{
			Client c = Find(remote);
			JGuildWarUser u = c != null && c.OnMap != null ? UserOf(c.OnMap, c.Account) : null;
			List<long> uids = new List<long>();
			req.Get(ref uids);
			List<JUnitHPInfo> chosen = new List<JUnitHPInfo>();
			if (u != null)
				foreach (long uid in uids)
				{
					JUnitHPInfo unit = u.m_listAllUnitInfo.Find(x => x.m_nUnitUID == uid);
					if (unit != null && !chosen.Contains(unit))
						chosen.Add(unit);
				}
			if (u == null || chosen.Count != 3)
			{
				m_proxy.GWarUnitSelect_ACK(remote, Rc, Failed, new JEventBuff());
				return true;
			}
			u.m_listUnitInfo = chosen;
			m_proxy.GWarUnitSelect_ACK(remote, Rc, Ok, new JEventBuff().Put(u));
			return true;
		}

		bool BattleMove(HostID remote, byte x, byte y)
		{
			Client c = Find(remote);
			WarMap m = c != null ? c.OnMap : null;
			JGuildWarUser u = m != null && !m.Finished ? UserOf(m, c.Account) : null;
			if (u == null || u.m_listUnitInfo.Count == 0 || Math.Abs(u.m_byPosX - x) + Math.Abs(u.m_byPosY - y) != 1
				|| !m.Info.m_dicMap.ContainsKey(x) || !m.Info.m_dicMap[x].ContainsKey(y))
				return true;
			JGuildWarMapTile t = m.Info.m_dicMap[x][y];
			if (t.m_sValue < 0 && t.m_sValue != (u.m_byTeam == Red ? -9 : -8))
				return true;
			u.m_byPosX = x;
			u.m_byPosY = y;
			if (t.m_byTeam != u.m_byTeam)
			{
				t.m_byTeam = u.m_byTeam;
				int n;
				m.Conquer.TryGetValue(u.m_nUID, out n);
				m.Conquer[u.m_nUID] = n + 1;
			}
			List<JGuildWarMapTile> tiles = new List<JGuildWarMapTile> { t };
			int[] score = Score(m);
			GuildWars.Of(m.RedGuild).MapScore = score[0];
			GuildWars.Of(m.BlueGuild).MapScore = score[1];
			foreach (Client o in OnMap(m))
			{
				m_proxy.GWarBattleMove_NOT(o.Host, Rc, new JEventBuff().Put(u).Put(tiles).m_listBuff);
				m_proxy.GWarBattleScore_NOT(o.Host, Rc, score[0], score[1]);
			}
			return true;
		}

		/// <summary>The values of the tiles each team holds (red, blue).</summary>
		static int[] Score(WarMap m)
		{
			int[] s = new int[2];
			foreach (Dictionary<byte, JGuildWarMapTile> col in m.Info.m_dicMap.Values)
				foreach (JGuildWarMapTile t in col.Values)
					if (t.m_sValue > 0 && (t.m_byTeam == Red || t.m_byTeam == Blue))
						s[t.m_byTeam - 1] += t.m_sValue;
			return s;
		}

		/// <summary>The member leaves the map (his place stays); his team's clients drop him.</summary>
		bool BattleLeave(HostID remote)
		{
			Client c = Find(remote);
			WarMap m = c != null ? c.OnMap : null;
			m_proxy.GWarBattleLeave_ACK(remote, Rc, Ok);
			if (m == null)
				return true;
			c.OnMap = null;
			JGuildWarUser u = UserOf(m, c.Account);
			if (u != null)
				foreach (Client o in OnMap(m))
					if (TeamOf(m, o.Account) == u.m_byTeam)
						m_proxy.GWarBattleLeave_NOT(o.Host, Rc, u.m_byTeam, u.m_nUID, u.m_byPosX, u.m_byPosY);
			return true;
		}

		/// <summary>Ends the maps whose war is over: each client on one gets his guild's result and both teams.</summary>
		bool CheckFinish()
		{
			foreach (WarMap m in m_maps.Values)
			{
				if (m.Finished || GuildWars.Now(m.RedGuild).State != EGWarstate.eFinishWar)
					continue;
				GuildWars.Now(m.BlueGuild);
				m.Finished = true;
				List<JContributeExtend>[] teams = { Contributions(m, Red), Contributions(m, Blue) };
				JEventBuff lists = new JEventBuff().Put(teams[0]).Put(teams[1]);
				foreach (Client o in OnMap(m))
				{
					List<JGWarRecord> rec = GuildWars.Of(o.Account.GuildUID).Records;
					byte result = rec.Count > 0 ? rec[0].m_byResult : (byte)EGWarResult.eDraw;
					m_proxy.GWarBattleFinish_NOT(o.Host, Rc, result, lists.m_listBuff);
				}
			}
			return true;
		}

		List<JContributeExtend> Contributions(WarMap m, byte team)
		{
			List<JContributeExtend> list = new List<JContributeExtend>();
			foreach (JGuildWarUser u in m.Info.m_dicTeam[team].m_dicUsers.Values)
			{
				int n;
				m.Conquer.TryGetValue(u.m_nUID, out n);
				list.Add(new JContributeExtend { m_nGuildUID = team == Red ? m.RedGuild : m.BlueGuild, m_nAccountUID = u.m_nUID, m_strNick = u.m_strNick, m_sDBIdx = Ports.ServerUID, m_sUnitID = u.m_sUnitID, m_byTeam = team, m_nConqure = n });
			}
			return list;
		}
	}
}

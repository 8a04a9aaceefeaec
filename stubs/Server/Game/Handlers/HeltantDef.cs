// Stand-in for the game server: Heltant defence requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// The Heltant defence map, one for the whole server (the areas of the HeltantDefArea sheet; a
	/// UserArea row starts as the players', the others as the enemy's, each with MaxDefCnt
	/// defenders). Rules, read from the client (PageHeltantDefence, PageHeltantDefDunInfo,
	/// HeltantDefPathFinder):
	/// - A player starts on the ally base with HelDefMaxUserAttackCnt plays; a play spent below the
	///   maximum comes back after HelDefUserRecoveryTime minutes (HeltantDefCooltimeInit buys one
	///   for HelDefCooltimeInitCubic cubic).
	/// - A player moves one step at a time to a neighbouring own area (neighbours as the client
	///   computes them: JNode over the sheet's X/Y).
	/// - Attack: an enemy area (not its grade-1 base) next to the player's area, with defenders
	///   left. A win takes one defender (AttackScore); the last one makes it the players' area:
	///   every player who fought there gets its HeltantDefConquerReward row (reward list), and
	///   it is safe for ProtectTime minutes. A hurt enemy area gets a defender back every
	///   DefRecoveryTime minutes.
	/// - Defence: an own area (not the base) next to an enemy area and out of protection comes
	///   under attack from it (state OCCUPY) for AttackTime minutes; MaxUserDefCnt won defences
	///   there (DefScore each) beat the attack off (protected again); else the area falls back to
	///   the enemy with full defenders and its players go back to the ally base.
	/// Scores (attack + defence) rank the players.
	/// </summary>
	public static class HeltantDef
	{
		public class Area
		{
			public JHeltantDefAreaInfo Info = new JHeltantDefAreaInfo();
			public Dictionary<string, string> Row;
			public DateTime NextRecovery, AttackEnd, ProtectEnd;
			/// <summary>Won fights in the area by account UID since it last changed side.</summary>
			public Dictionary<int, short> Entrants = new Dictionary<int, short>();
		}

		/// <summary>The server's map by area index (built on first use, and again when set to null).</summary>
		public static Dictionary<short, Area> Map;

		/// <summary>HeltantDefList_REQ -> OnHeltantDefList_ACK (JNetClient.WorldRaidHeltantAcks.cs): the areas, the player, the rank, a reward waiting, the play time left today in minutes.</summary>
		[Handler(EEventID.eHeltantDefList_REQ)]
		static JError HeltantDefList(Call c)
		{
			Update(c.Account);
			c.Ack.Put(Areas(c.Account))
				.Put(User(c.Account))
				.Put(RankOf(c.Account))
				.Put(c.Account.HDRewards.Count > 0)
				.Put(Dimension.SecondsToMidnight() / 60);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefMove_REQ (area) -> OnHeltantDefMove_ACK: moved, the area before, the areas, the player. Only to a neighbouring own area.</summary>
		[Handler(EEventID.eHeltantDefMove_REQ)]
		static JError HeltantDefMove(Call c)
		{
			short idx = -1;
			c.Req.Get(ref idx);
			Account a = c.Account;
			Update(a);
			Area to;
			if (!Map.TryGetValue(idx, out to) || !to.Info.m_bUserArea || !Next(a.HDCurArea, idx))
				return JError.eFRET_FAILED;
			short before = a.HDCurArea;
			a.HDCurArea = idx;
			c.Ack.Put((byte)1).Put(before).Put(Areas(a)).Put(User(a));
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefCooltimeInit_REQ -> OnHeltantDefCooltimeInit_ACK (cubic left): one play for HelDefCooltimeInitCubic, below the maximum.</summary>
		[Handler(EEventID.eHeltantDefCooltimeInit_REQ)]
		static JError HeltantDefCooltimeInit(Call c)
		{
			Account a = c.Account;
			Update(a);
			if (a.HDPlays >= MaxPlays()
				|| !Rewards.Pay(a, (byte)EMoneyType.eCubic, 0, Units.Static("HelDefCooltimeInitCubic", 10), null))
				return JError.eFRET_FAILED;
			a.HDPlays++;
			c.Ack.Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefStart_REQ (area) -> OnHeltantDefStart_ACK (area): an attack or a defence the rules allow; takes a play.</summary>
		[Handler(EEventID.eHeltantDefStart_REQ)]
		static JError HeltantDefStart(Call c)
		{
			short idx = -1;
			c.Req.Get(ref idx);
			Account a = c.Account;
			Update(a);
			Area area;
			if (a.HDPlays <= 0 || !Map.TryGetValue(idx, out area) || !CanFight(a, area))
				return JError.eFRET_FAILED;
			if (a.HDPlays >= MaxPlays())
				a.HDRecoveryStart = DateTime.Now;
			a.HDPlays--;
			a.HDFightArea = idx;
			c.Ack.Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefFinish_REQ (win, area) -> OnHeltantDefFinish_ACK (win, area): the started fight's result.</summary>
		[Handler(EEventID.eHeltantDefFinish_REQ)]
		static JError HeltantDefFinish(Call c)
		{
			bool win = false;
			short idx = -1;
			c.Req.Get(ref win).Get(ref idx);
			Account a = c.Account;
			Update(a);
			Area area;
			if (a.HDFightArea != idx || !Map.TryGetValue(idx, out area))
				return JError.eFRET_FAILED;
			a.HDFightArea = -1;

			if (win && CanFight(a, area))
			{
				short won;
				area.Entrants.TryGetValue(a.UID, out won);
				area.Entrants[a.UID] = (short)(won + 1);
				if (!area.Info.m_bUserArea)
				{
					a.HDAttackScore += area.Row.Int("AttackScore");
					if (--area.Info.m_sRemainDefCnt <= 0)
						Conquer(area, a);
					else if (area.Info.m_sRemainDefCnt == area.Info.m_sMaxDefCnt - 1)
						area.NextRecovery = DateTime.Now.AddMinutes(area.Row.Int("DefRecoveryTime"));
				}
				else
				{
					a.HDDefScore += area.Row.Int("DefScore");
					if (--area.Info.m_sUserDefRemainCnt <= 0)
						Repel(area);
				}
			}
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_HeltantDef_play_count, 1);
			c.Ack.Put(win).Put(idx);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefRank_REQ -> OnHeltantDefRank_ACK: every player with a score, best first; the player's own row.</summary>
		[Handler(EEventID.eHeltantDefRank_REQ)]
		static JError HeltantDefRank(Call c)
		{
			List<JHeltantDefRankInfo> list = new List<JHeltantDefRankInfo>();
			JHeltantDefRankInfo mine = new JHeltantDefRankInfo();
			foreach (Account o in Ranked())
			{
				JHeltantDefRankInfo r = new JHeltantDefRankInfo
				{
					m_nRank = list.Count + 1,
					m_strNick = o.Nick,
					m_sLeaderUnitID = o.Data.m_sUnitID,
					m_sAccountLv = (short)Units.AccountLevel(o),
					m_strGuildName = GuildName(o),
					m_nAttackScore = o.HDAttackScore,
					m_nDefScore = o.HDDefScore,
					m_nTotScore = o.HDAttackScore + o.HDDefScore,
				};
				list.Add(r);
				if (o == c.Account)
					mine = r;
			}
			c.Ack.Put(list).Put(mine);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefRewardList_REQ -> OnHeltantDefRewardList_ACK: the conquer rewards waiting (kept a day).</summary>
		[Handler(EEventID.eHeltantDefRewardList_REQ)]
		static JError HeltantDefRewardList(Call c)
		{
			Update(c.Account);
			c.Ack.Put(RewardList(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefRewardReceipt_REQ (reward UID) -> OnHeltantDefRewardReceipt_ACK: the items and the money totals it gave.</summary>
		[Handler(EEventID.eHeltantDefRewardReceipt_REQ)]
		static JError HeltantDefRewardReceipt(Call c)
		{
			long uid = -1;
			c.Req.Get(ref uid);
			Account a = c.Account;
			Update(a);
			Reward r = a.HDRewards.Find(x => x.Info.m_nHelDefRewardUID == uid);
			if (r == null)
				return JError.eFRET_FAILED;
			a.HDRewards.Remove(r);
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			foreach (JRewardInfo i in r.Info.m_listRewardInfo)
				Rewards.Give(a, i.m_byRewardType, i.m_sRewardID, i.m_nRewardValue, drop, money);
			c.Ack.Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>HeltantDefEnterUserList_REQ (area) -> OnHeltantDefEnterUserList_ACK: the players who won fights there, the player's row, their count, the guild with most wins, its wins, all wins.</summary>
		[Handler(EEventID.eHeltantDefEnterUserList_REQ)]
		static JError HeltantDefEnterUserList(Call c)
		{
			short idx = -1;
			c.Req.Get(ref idx);
			Update(c.Account);
			Area area;
			if (!Map.TryGetValue(idx, out area))
				return JError.eFRET_FAILED;
			List<JHeltantDefEnterUserInfo> list = new List<JHeltantDefEnterUserInfo>();
			JHeltantDefEnterUserInfo mine = new JHeltantDefEnterUserInfo { m_strNick = c.Account.Nick };
			Dictionary<string, int> guilds = new Dictionary<string, int>();
			int total = 0;
			foreach (KeyValuePair<int, short> e in area.Entrants)
			{
				Account o = Accounts.Get(e.Key);
				if (o == null)
					continue;
				JHeltantDefEnterUserInfo u = new JHeltantDefEnterUserInfo
				{
					m_strNick = o.Nick,
					m_sLeaderUnitID = o.Data.m_sUnitID,
					m_sAccountLv = (short)Units.AccountLevel(o),
					m_strGuildName = GuildName(o),
					m_sAttackDefCnt = e.Value,
				};
				list.Add(u);
				if (o == c.Account)
					mine = u;
				total += e.Value;
				if (u.m_strGuildName.Length > 0)
				{
					int n;
					guilds.TryGetValue(u.m_strGuildName, out n);
					guilds[u.m_strGuildName] = n + e.Value;
				}
			}
			string top = string.Empty;
			int topCnt = 0;
			foreach (KeyValuePair<string, int> g in guilds)
				if (g.Value > topCnt) { top = g.Key; topCnt = g.Value; }
			c.Ack.Put(list).Put(mine).Put(list.Count).Put(top).Put(topCnt).Put(total);
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ rules

		public class Reward
		{
			public JHeltantDefRewardInfo Info;
			public DateTime End;
		}

		static int MaxPlays() { return Units.Static("HelDefMaxUserAttackCnt", 3); }

		static bool IsBase(Area area) { return area.Row.Int("AreaGrade") == 1; }

		/// <summary>The client's neighbours (JNode.GetSibilings): the areas in the eight cells around an area's X/Y, through any chain of road rows (grade 0).</summary>
		static bool Next(short from, short to)
		{
			return Neighbours(from).Contains(to);
		}

		static List<short> Neighbours(short idx)
		{
			List<short> list = new List<short>();
			Area area;
			if (!Map.TryGetValue(idx, out area))
				return list;
			List<Dictionary<string, string>> rows = Sheets.Rows("HeltantDefArea");
			HashSet<Dictionary<string, string>> seen = new HashSet<Dictionary<string, string>>();
			Queue<Dictionary<string, string>> queue = new Queue<Dictionary<string, string>>();
			queue.Enqueue(area.Row);
			while (queue.Count > 0)
			{
				Dictionary<string, string> cur = queue.Dequeue();
				foreach (Dictionary<string, string> row in rows)
				{
					if (seen.Contains(row) || Math.Abs(row.Int("X") - cur.Int("X")) > 1 || Math.Abs(row.Int("Y") - cur.Int("Y")) > 1
						|| (row.Int("X") == cur.Int("X") && row.Int("Y") == cur.Int("Y")))
						continue;
					seen.Add(row);
					if (row.Int("AreaGrade") <= 0)
						queue.Enqueue(row);
					else if (row != area.Row)
						list.Add((short)row.Int("AreaIdx"));
				}
			}
			return list;
		}

		/// <summary>An enemy area next to the player's with defenders left (not the enemy base), or the own area under attack the player stands on.</summary>
		static bool CanFight(Account a, Area area)
		{
			if (!area.Info.m_bUserArea)
				return !IsBase(area) && area.Info.m_sRemainDefCnt > 0 && Next(a.HDCurArea, area.Info.m_sAreaIdx);
			return area.Info.m_byAreaState == 1 && a.HDCurArea == area.Info.m_sAreaIdx;
		}

		static void Conquer(Area area, Account by)
		{
			JHeltantDefAreaInfo i = area.Info;
			i.m_bUserArea = true;
			i.m_byAreaState = 0;
			i.m_sRemainDefCnt = 0;
			i.m_nRecoveryRemainTime = 0;
			i.m_strGuildName = GuildName(by);
			area.ProtectEnd = DateTime.Now.AddMinutes(area.Row.Int("ProtectTime"));
			Dictionary<string, string> row = Sheets.Find("HeltantDefConquerReward", "AreaIdx", i.m_sAreaIdx.ToString());
			foreach (int uid in area.Entrants.Keys)
			{
				Account o = Accounts.Get(uid);
				if (o == null || row == null)
					continue;
				JHeltantDefRewardInfo r = new JHeltantDefRewardInfo { m_nHelDefRewardUID = Rewards.NewUID(o), m_sAreaIdx = i.m_sAreaIdx };
				r.m_listRewardInfo.Add(new JRewardInfo((byte)row.Int("RewardType"), (short)row.Int("RewardID"), row.Int("RewardValue")));
				o.HDRewards.Add(new Reward { Info = r, End = DateTime.Now.AddDays(1) });
				o.HDRewarded.Add(i.m_sAreaIdx);
			}
			area.Entrants.Clear();
		}

		static void Repel(Area area)
		{
			area.Info.m_byAreaState = 0;
			area.Info.m_sAttackAreaIdx = -1;
			area.Info.m_nAttackRemainTime = 0;
			area.Info.m_sUserDefRemainCnt = 0;
			area.ProtectEnd = DateTime.Now.AddMinutes(area.Row.Int("ProtectTime"));
			area.Entrants.Clear();
		}

		static void Lose(Area area)
		{
			JHeltantDefAreaInfo i = area.Info;
			Repel(area);
			i.m_bUserArea = false;
			i.m_sRemainDefCnt = i.m_sMaxDefCnt;
			i.m_strGuildName = string.Empty;
			foreach (Account o in Accounts.All)
			{
				if (o.HDCurArea == i.m_sAreaIdx)
					o.HDCurArea = AllyBase();
				o.HDRewarded.Remove(i.m_sAreaIdx);
			}
		}

		static short AllyBase()
		{
			foreach (Area area in Map.Values)
				if (area.Row.Bool("UserArea") && IsBase(area))
					return area.Info.m_sAreaIdx;
			return -1;
		}

		/// <summary>Brings the map and the player up to now (the clock runs between requests).</summary>
		static void Update(Account a)
		{
			DateTime now = DateTime.Now;
			if (Map == null)
			{
				Map = new Dictionary<short, Area>();
				foreach (Dictionary<string, string> row in Sheets.Rows("HeltantDefArea"))
				{
					if (row.Int("AreaGrade") <= 0)
						continue;	// a road row
					Area area = new Area { Row = row };
					area.Info.m_sAreaIdx = (short)row.Int("AreaIdx");
					area.Info.m_bUserArea = row.Bool("UserArea");
					area.Info.m_sMaxDefCnt = (short)row.Int("MaxDefCnt");
					area.Info.m_sRemainDefCnt = area.Info.m_bUserArea ? (short)0 : area.Info.m_sMaxDefCnt;
					Map[area.Info.m_sAreaIdx] = area;
				}
			}

			foreach (Area area in Map.Values)
			{
				JHeltantDefAreaInfo i = area.Info;
				if (!i.m_bUserArea)
				{
					int period = area.Row.Int("DefRecoveryTime");
					while (i.m_sRemainDefCnt < i.m_sMaxDefCnt && period > 0 && now >= area.NextRecovery)
					{
						i.m_sRemainDefCnt++;
						area.NextRecovery = area.NextRecovery.AddMinutes(period);
					}
					i.m_nRecoveryRemainTime = i.m_sRemainDefCnt < i.m_sMaxDefCnt ? Seconds(area.NextRecovery - now) : 0;
					continue;
				}
				if (i.m_byAreaState == 1 && now >= area.AttackEnd)
					Lose(area);
				else if (i.m_byAreaState == 0 && !IsBase(area) && now >= area.ProtectEnd)
				{
					foreach (short n in Neighbours(i.m_sAreaIdx))
					{
						Area from;
						if (!Map.TryGetValue(n, out from) || from.Info.m_bUserArea)
							continue;
						i.m_byAreaState = 1;
						i.m_sAttackAreaIdx = n;
						i.m_sUserDefRemainCnt = (short)area.Row.Int("MaxUserDefCnt");
						area.AttackEnd = now.AddMinutes(area.Row.Int("AttackTime"));
						break;
					}
				}
				i.m_nAttackRemainTime = i.m_byAreaState == 1 ? Seconds(area.AttackEnd - now) : 0;
			}

			if (a.HDCurArea == -1 || !Map.ContainsKey(a.HDCurArea))
			{
				a.HDCurArea = AllyBase();
				a.HDPlays = (short)MaxPlays();
			}
			else if (!Map[a.HDCurArea].Info.m_bUserArea)
				a.HDCurArea = AllyBase();	// a map made anew (server restart) where the kept area is the enemies'
			int recovery = Units.Static("HelDefUserRecoveryTime", 10);
			while (a.HDPlays < MaxPlays() && recovery > 0 && now >= a.HDRecoveryStart.AddMinutes(recovery))
			{
				a.HDPlays++;
				a.HDRecoveryStart = a.HDRecoveryStart.AddMinutes(recovery);
			}
			a.HDRewards.RemoveAll(r => now >= r.End);
		}

		static int Seconds(TimeSpan t) { return Math.Max(0, (int)t.TotalSeconds); }

		/// <summary>The areas as this player sees them (m_bReward: its conquer reward came to the player).</summary>
		static List<JHeltantDefAreaInfo> Areas(Account a)
		{
			List<JHeltantDefAreaInfo> list = new List<JHeltantDefAreaInfo>();
			foreach (Area area in Map.Values)
			{
				area.Info.m_bReward = a.HDRewarded.Contains(area.Info.m_sAreaIdx);
				list.Add(area.Info);
			}
			return list;
		}

		static JHeltantDefUserInfo User(Account a)
		{
			JHeltantDefUserInfo u = new JHeltantDefUserInfo();
			u.m_sCurAreaIdx = a.HDCurArea;
			u.m_sPlayRemainCnt = a.HDPlays;
			u.m_nRecoveryRemainTime = a.HDPlays < MaxPlays()
				? Seconds(a.HDRecoveryStart.AddMinutes(Units.Static("HelDefUserRecoveryTime", 10)) - DateTime.Now) : 0;
			return u;
		}

		static List<JHeltantDefRewardInfo> RewardList(Account a)
		{
			List<JHeltantDefRewardInfo> list = new List<JHeltantDefRewardInfo>();
			foreach (Reward r in a.HDRewards)
			{
				r.Info.m_nRemainTime = Seconds(r.End - DateTime.Now);
				list.Add(r.Info);
			}
			return list;
		}

		static List<Account> Ranked()
		{
			List<Account> list = new List<Account>();
			foreach (Account o in Accounts.All)
				if (o.HDAttackScore + o.HDDefScore > 0)
					list.Add(o);
			list.Sort((x, y) => (y.HDAttackScore + y.HDDefScore).CompareTo(x.HDAttackScore + x.HDDefScore));
			return list;
		}

		public static int RankOf(Account a)
		{
			return Ranked().IndexOf(a) + 1;
		}

		static string GuildName(Account a)
		{
			JGuildInfo g = Guild.Of(a);
			return g != null ? g.m_strGuildName : string.Empty;
		}
	}

	public partial class Account
	{
		/// <summary>Heltant defence: the area the player stands on (-1 = not yet on the map), plays left, when the play recharge began, the fight started, scores, rewards waiting, areas whose conquer reward came.</summary>
		public short HDCurArea = -1;
		public short HDPlays;
		public DateTime HDRecoveryStart;
		public short HDFightArea = -1;
		public int HDAttackScore, HDDefScore;
		public List<HeltantDef.Reward> HDRewards = new List<HeltantDef.Reward>();
		public HashSet<short> HDRewarded = new HashSet<short>();
	}
}

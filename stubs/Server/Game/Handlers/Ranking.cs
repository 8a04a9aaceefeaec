// Stand-in for the game server: the rankings of the ranking center, another player's units, and the day turn that posts the daily rank rewards.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The best (shortest) clear time in seconds of each clear-time ranking the account has a clear in.</summary>
		public Dictionary<short, long> ClearTimes = new Dictionary<short, long>();
	}

	/// <summary>
	/// Ranking ids as RankingListElt shows their values: 1 all units' battle score, 2..27 the battle
	/// score of unit id-1, 28..32 boss raid and 33..83 adventure, elite, hell clear times in seconds
	/// (17 chapters each, shortest first), then ERankingType (exp, tower, arena...). A player is in a
	/// ranking once he has a value in it. The stand-in's day lasts DayMinutes (setting DAY_MINUTES,
	/// default a calendar day); at its turn every player who placed gets his daily rank rewards by
	/// letter: ranking 1 (RankingDailyReward), arena (RewardArena), Lenus league (RewardLenus),
	/// Letti (LettiArenaRankReward), Heltant (HeltantDefDailyReward), world raid (WorldRaidRankReward).
	/// </summary>
	public static class Ranking
	{
		const int TOP = 100;
		const short UNIT_SCORE = 2, TIME_FIRST = 28, ADV_TIME = 33, ELITE_TIME = 50, HELL_TIME = 67, TIME_LAST = 83;

		/// <summary>An account's value in a ranking, -1 when he has none.</summary>
		static long Value(Account a, short rankingID)
		{
			if (rankingID == 1)
			{
				long sum = 0;
				foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
					sum += Mine.UnitScore(u);
				return sum;
			}
			if (rankingID >= UNIT_SCORE && rankingID < TIME_FIRST)
			{
				long best = -1;
				foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
					if (u.m_sUnitID == rankingID - 1)
						best = Math.Max(best, Mine.UnitScore(u));
				return best;
			}
			long time;
			if (rankingID >= TIME_FIRST && rankingID <= TIME_LAST)
				return a.ClearTimes.TryGetValue(rankingID, out time) ? time : -1;
			switch ((ERankingType)rankingID)
			{
				case ERankingType.eExp: return a.Data.m_nExp;
				case ERankingType.eTower: return a.TowerToday != null ? a.TowerToday.m_jSeasonoinfo.m_nTotalScore : -1;
				case ERankingType.eArena: return a.ArenaStreak;
				case ERankingType.eHeltantDef: return a.HDAttackScore + a.HDDefScore;
				case ERankingType.eWorldRaid: return a.WorldRaidDamage;
				case ERankingType.eEternityForest: return a.Data.m_nEternityForestPoint;
			}
			return -1;
		}

		/// <summary>The players with a nickname and a value in the ranking, best first (ties keep the older account first).</summary>
		static List<Account> Ranked(short rankingID)
		{
			bool shortest = rankingID >= TIME_FIRST && rankingID <= TIME_LAST;
			List<Account> list = new List<Account>();
			foreach (Account a in Accounts.All)
				if (a.Nick.Length > 0 && Value(a, rankingID) > 0)
					list.Add(a);
			list.Sort((x, y) =>
			{
				int c = Value(x, rankingID).CompareTo(Value(y, rankingID));
				return c != 0 ? (shortest ? c : -c) : x.UID.CompareTo(y.UID);
			});
			return list;
		}

		/// <summary>A won adventure (dunType 1), elite (2) or hell (12) battle: its time is the chapter's clear time if it is the account's best.</summary>
		public static void Cleared(Account a, int dunType, short dunID, float elapsed)
		{
			Dictionary<string, string> row = Sheets.Find("Dungeon", "DunID", dunID.ToString());
			short first = dunType == 1 ? ADV_TIME : dunType == 2 ? ELITE_TIME : dunType == 12 ? HELL_TIME : (short)0;
			if (first != 0 && row != null)
				Best(a, first, row.Int("ChapterID"), 17, elapsed);
		}

		/// <summary>A won boss raid: its time is the raid grade's clear time if it is the account's best.</summary>
		public static void RaidCleared(Account a, int raidGrade, float elapsed)
		{
			Best(a, TIME_FIRST, raidGrade, 5, elapsed);
		}

		/// <summary>Keeps the shorter time (whole seconds) of ranking first + n - 1 (n = 1..count).</summary>
		static void Best(Account a, short first, int n, int count, float elapsed)
		{
			if (n < 1 || n > count || elapsed <= 0f)
				return;
			short id = (short)(first + n - 1);
			long secs = Math.Max(1L, (long)Math.Ceiling(elapsed));
			long old;
			if (!a.ClearTimes.TryGetValue(id, out old) || secs < old)
				a.ClearTimes[id] = secs;
		}

		/// <summary>
		/// RankingList_REQ -> OnRankingList_ACK (JNetClient.WorldRaidHeltantAcks.cs): the top 100 of the ranking by
		/// rank, the caller's rank (0 = unranked) and when the stand-in's day last turned.
		/// </summary>
		[Handler(EEventID.eRankingList_REQ)]
		static JError RankingList(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			List<Account> list = Ranked(id);
			Dictionary<int, JAccountRankingInfo> ranks = new Dictionary<int, JAccountRankingInfo>();
			for (int i = 0; i < list.Count && i < TOP; i++)
				ranks[i + 1] = new JAccountRankingInfo
				{
					m_nAccountUID = list[i].UID,
					m_strNick = list[i].Nick,
					m_nRank = i + 1,
					m_lValue = Value(list[i], id),
					m_sUnitID = list[i].Data.m_sUnitID,
					m_sAccountLevel = (short)Units.AccountLevel(list[i]),
					m_byUnitInfoOpenState = list[i].Data.m_byUnitInfoOpenState,
				};
			c.Ack.Put(ranks).Put(list.IndexOf(c.Account) + 1).Put(DayStart.ToBinary());
			return JError.eFRET_OK;
		}

		/// <summary>
		/// AnotherUnitInfo_REQ (account UID, unit id) -> OnAnotherUnitInfo_ACK (JNetClient.ForestFriendAcks.cs):
		/// the account level, the units (all, or those of the unit id) and the active spirits of
		/// another player, as far as his open state lets the caller see them (guild open: his
		/// guild's members only; closed: nobody).
		/// </summary>
		[Handler(EEventID.eAnotherUnitInfo_REQ)]
		static JError AnotherUnitInfo(Call c)
		{
			int uid = 0;
			short unitID = 0;
			c.Req.Get(ref uid).Get(ref unitID);
			return UnitInfo(c, Accounts.Get(uid), unitID);
		}

		/// <summary>The reply of AnotherUnitInfo_REQ and FriendUnitInfo_REQ.</summary>
		public static JError UnitInfo(Call c, Account other, short unitID)
		{
			if (other == null)
				return JError.eFRET_FAILED;
			EUnitInfoOpenState state = (EUnitInfoOpenState)other.Data.m_byUnitInfoOpenState;
			bool guildMate = other.GuildUID != -1 && other.GuildUID == c.Account.GuildUID;
			if (other != c.Account && (state == EUnitInfoOpenState.eClosed || (state == EUnitInfoOpenState.eGuildOpen && !guildMate)))
				return JError.eFRET_FAILED;
			Dictionary<long, JUnitInfo> units = new Dictionary<long, JUnitInfo>();
			foreach (KeyValuePair<long, JUnitInfo> u in other.Data.m_dictUnit)
				if (unitID == -1 || u.Value.m_sUnitID == unitID)
				{
					// A level for each of the unit's skills and each transcendence (0 = none yet), as the detail lists them all.
					JUnitInfo copy = new JUnitInfo(u.Value) { m_listSkillLv = new List<UtilSys.JByte>(u.Value.m_listSkillLv), m_listTranscendLv = new List<UtilSys.JByte>(u.Value.m_listTranscendLv) };
					Dictionary<string, string> row = Sheets.Find("Unit", "UnitID", u.Value.m_sUnitID.ToString());
					while (row != null && row.Int("Skill" + (copy.m_listSkillLv.Count + 1), -1) > 0)
						copy.m_listSkillLv.Add((byte)0);
					while (copy.m_listTranscendLv.Count < Sheets.Rows("Transcend").Count)
						copy.m_listTranscendLv.Add((byte)0);
					units[u.Key] = copy;
				}
			if (units.Count == 0)
				return JError.eFRET_FAILED;
			c.Ack.Put(Units.AccountLevel(other)).Put(units).Put(other.Data.m_dictSpiritActive ?? new Dictionary<long, JSpiritInfo>());
			return JError.eFRET_OK;
		}

		/// <summary>Minutes of the stand-in's day (DAY_MINUTES; unset = 1440, turning at midnight).</summary>
		public static double DayMinutes = ReadDayMinutes();
		static readonly DateTime s_epoch = new DateTime(2000, 1, 1);
		static long s_day = DayOf(DateTime.Now);

		static double ReadDayMinutes()
		{
			double m;
			string v = Environment.GetEnvironmentVariable("DAY_MINUTES");
			return !string.IsNullOrEmpty(v) && double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m) && m > 0 ? m : 1440;
		}

		static long DayOf(DateTime t)
		{
			return (long)Math.Floor((t - s_epoch).TotalMinutes / DayMinutes);
		}

		/// <summary>The current stand-in day: DayMinutes since 2000 (kept with the accounts, so that a start on a later day turns it).</summary>
		public static long Day { get { return s_day; } set { s_day = value; } }

		/// <summary>When the current stand-in day began.</summary>
		public static DateTime DayStart { get { return s_epoch.AddMinutes(s_day * DayMinutes); } }

		/// <summary>
		/// Turns the day once it is over (force: now, as a test may): every player who placed gets
		/// a letter with his daily rank reward of each ranking, then a new world raid begins. Runs under Accounts.Sync.
		/// </summary>
		public static void TurnDay(bool force = false)
		{
			long day = DayOf(DateTime.Now);
			if (day <= s_day && !force)
				return;
			s_day = Math.Max(s_day, day);
			List<Account> top = Ranked(1);
			foreach (Account a in new List<Account>(Accounts.All))
			{
				if (a.Nick.Length == 0)
					continue;
				Post(a, EPostTitle.eDailyRanking, "RankingDailyReward", top.IndexOf(a) + 1, EMoneyType.eNone);
				if (a.ArenaScore > 0 || a.ArenaRecords.Count > 0)
					Post(a, EPostTitle.eArena, "RewardArena", Arena.Rank(a), EMoneyType.eArenaPoint);
				if (a.LenusRank.m_nScore > 0)
					Post(a, EPostTitle.eLenus, "RewardLenus", Lenus.Rank(a), EMoneyType.eLenusPoint, Sheets.Find("RewardLenus", "LenusID", a.LenusRank.m_byLeague.ToString()));
				if (a.LettiHistory.Count > 0)
					Post(a, EPostTitle.eLetti, "LettiArenaRankReward", LettiArena.Rank(a), EMoneyType.eNone);
				Post(a, EPostTitle.eHeltantDefRank, "HeltantDefDailyReward", HeltantDef.RankOf(a), EMoneyType.eNone);
				Post(a, EPostTitle.eWorldRaidRank, "WorldRaidRankReward", Raid.DamageRank(a), EMoneyType.eNone);
			}
			Raid.NewDay();
		}

		/// <summary>
		/// A reward letter for a rank (0 = unranked: none): the sheet's row of the rank (RankMin..RankMax,
		/// unless given), its DefaultReward as points of pointType and its RewardType/RewardID/RewardValue
		/// (or ValueN) columns, plain and numbered 1..4. The letter's text argument is the rank.
		/// </summary>
		static void Post(Account a, EPostTitle title, string sheet, int rank, EMoneyType pointType, Dictionary<string, string> row = null)
		{
			if (rank <= 0)
				return;
			if (row == null)
				foreach (Dictionary<string, string> r in Sheets.Rows(sheet))
					if (rank >= r.Int("RankMin") && rank <= r.Int("RankMax", int.MaxValue))
					{
						row = r;
						break;
					}
			if (row == null)
				return;
			List<JRewardInfo> rewards = new List<JRewardInfo>();
			if (pointType != EMoneyType.eNone && row.Int("DefaultReward") > 0)
				rewards.Add(new JRewardInfo(pointType, 0, row.Int("DefaultReward")));
			for (int n = 0; n <= 4; n++)
			{
				string s = n == 0 ? string.Empty : n.ToString();
				int type = row.Int("RewardType" + s);
				if (type > 0)
					rewards.Add(new JRewardInfo((byte)type, (short)row.Int("RewardID" + s), row.Int("RewardValue" + s, row.Int("Value" + s))));
			}
			if (rewards.Count > 0)
				Posts.Send(a, title, rank.ToString(), rewards);
		}
	}
}

// Stand-in for the game server: arena (colosseum) requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Arena score, best rank and best score reached (0 = none yet).</summary>
		public int ArenaScore, ArenaTopRank, ArenaTopScore;
		/// <summary>Arena wins in a row (the arena ranking's value, RankingListElt UI0908).</summary>
		public int ArenaStreak;
		/// <summary>Free arena plays left.</summary>
		public short ArenaPlays = Arena.DailyPlays;
		/// <summary>The defence teams 1..3 as ArenaTeamSet_REQ set them.</summary>
		public Dictionary<byte, JArenaTeamInfo> ArenaTeam = new Dictionary<byte, JArenaTeamInfo>();
		/// <summary>The rivals shown (drawn at the first list and at each refresh).</summary>
		public List<JArenaOtherInfo> ArenaRivals;
		/// <summary>Attacks and defences, newest first.</summary>
		public List<JArenaRecordInfo> ArenaRecords = new List<JArenaRecordInfo>();
		/// <summary>When the match of each arena or Lenus record was played, by record UID.</summary>
		public Dictionary<long, DateTime> RecordTimes = new Dictionary<long, DateTime>();
		/// <summary>The attacker of each arena record that is a defence, by record UID (the revenge target).</summary>
		public Dictionary<long, int> ArenaAttackers = new Dictionary<long, int>();
	}

	/// <summary>
	/// Rules: ArenaStart takes one free play; a won match gives WinScore score and WinPoint arena
	/// points, a lost one takes LoseScore (not below 0) and gives LosePoint. The rank is the place
	/// by score among all accounts. Rivals are the accounts with a defence team closest in score,
	/// topped up to three by bots (units 1..3). Each finish is recorded for the attacker and (a real
	/// one) the defender, who may take revenge on a won attack. A play pack costs the VIP refresh price and
	/// gives a day's plays, as often as the VIP step allows (VIP BuyCnt, VIPRefreshPrice).
	/// </summary>
	static class Arena
	{
		/// <summary>Plays of the arena a day and in a bought pack (StaticInfo ArenaPaly, as DictStatic reads it).</summary>
		public static short DailyPlays { get { return (short)Static("ArenaPaly", 5); } }
		public const int WinScore = 20, LoseScore = 10, WinPoint = 10, LosePoint = 2;
		/// <summary>Bots' account UIDs start here (real accounts start at 100001).</summary>
		const int BotUID = 900001;

		/// <summary>The three round logs of each recorded match, by record UID.</summary>
		static readonly Dictionary<long, List<byte>[]> s_replays = new Dictionary<long, List<byte>[]>();

		/// <summary>A StaticInfo value (def when the sheet has no row for it).</summary>
		public static int Static(string type, int def)
		{
			Dictionary<string, string> row = Sheets.Find("StaticInfo", "Type", type);
			return row != null ? row.Int("Value", def) : def;
		}

		public static int Rank(Account a)
		{
			int rank = 1;
			foreach (Account o in Accounts.All)
				if (o != a && (o.ArenaScore > a.ArenaScore || (o.ArenaScore == a.ArenaScore && o.UID < a.UID)))
					rank++;
			return rank;
		}

		static bool HasTeam(Account a)
		{
			foreach (JArenaTeamInfo t in a.ArenaTeam.Values)
				if (!t.isEmpty)
					return true;
			return false;
		}

		static JArenaMyInfo MyInfo(Account a)
		{
			return new JArenaMyInfo { m_nRank = Rank(a), m_nScore = a.ArenaScore, m_dictArenaTeam = a.ArenaTeam };
		}

		/// <summary>What a rival's panel and the battle show of an account: its defence teams' units.</summary>
		public static JArenaOtherInfo Other(Account a)
		{
			JAccountInfo d = a.Data;
			JArenaOtherInfo o = new JArenaOtherInfo();
			o.m_nAccountUID = a.UID;
			o.m_strNick = d.m_strNick;
			o.m_nAccountExp = d.m_nExp;
			o.m_nScore = a.ArenaScore;
			o.m_sUnitID = d.m_sUnitID;
			foreach (KeyValuePair<byte, JArenaTeamInfo> t in a.ArenaTeam)
			{
				List<JUnitInfo> units = new List<JUnitInfo>();
				foreach (long uid in new[] { t.Value.m_nUnitUID1, t.Value.m_nUnitUID2, t.Value.m_nUnitUID3 })
				{
					JUnitInfo u;
					if (uid != -1 && d.m_dictUnit.TryGetValue(uid, out u))
						units.Add(u);
				}
				o.m_dictUnitInfo[t.Key] = units;
			}
			o.m_jGuildSkillInfo = d.m_jGuildSkillInfo;
			o.m_dictAccountSkill = d.m_dictAccountSkill;
			o.m_dictSpiritActive = d.m_dictSpiritActive;
			return o;
		}

		/// <summary>A bot rival: three teams of the heroes 1, 2, 3 at the given score.</summary>
		static JArenaOtherInfo Bot(int n, int score)
		{
			JArenaOtherInfo o = new JArenaOtherInfo();
			o.m_nAccountUID = BotUID + n;
			o.m_strNick = "Bot" + (n + 1);
			o.m_nScore = Math.Max(0, score);
			o.m_sUnitID = (short)(n % 3 + 1);
			o.m_bBot = true;
			for (byte t = 1; t <= 3; t++)
			{
				List<JUnitInfo> units = new List<JUnitInfo>();
				for (short id = 1; id <= 3; id++)
					units.Add(new JUnitInfo { m_nUnitUID = (long)o.m_nAccountUID * 10 + t * 3 + id, m_sUnitID = id, m_listSkillLv = { (byte)1 } });
				o.m_dictUnitInfo[t] = units;
			}
			return o;
		}

		static List<JArenaOtherInfo> DrawRivals(Account a)
		{
			List<Account> others = new List<Account>();
			foreach (Account o in Accounts.All)
				if (o != a && HasTeam(o))
					others.Add(o);
			others.Sort((x, y) => Math.Abs(x.ArenaScore - a.ArenaScore).CompareTo(Math.Abs(y.ArenaScore - a.ArenaScore)));
			List<JArenaOtherInfo> list = new List<JArenaOtherInfo>();
			for (int i = 0; i < others.Count && list.Count < 3; i++)
				list.Add(Other(others[i]));
			for (int n = 0; list.Count < 3; n++)
				list.Add(Bot(n, a.ArenaScore + (n - 1) * 50));
			return list;
		}

		static JArenaOtherInfo FindRival(Account a, int uid)
		{
			if (a.ArenaRivals != null)
				foreach (JArenaOtherInfo o in a.ArenaRivals)
					if (o.m_nAccountUID == uid)
						return o;
			Account other = Accounts.Get(uid);
			return other != null ? Other(other) : null;
		}

		/// <summary>ArenaList_REQ -> OnArenaList_ACK (JNetClient.ArenaGuildAcks.cs): my rank/score/teams, the rivals, plays left, packs bought, arena points.</summary>
		[Handler(EEventID.eArenaList_REQ)]
		static JError ArenaList(Call c)
		{
			Account a = c.Account;
			if (a.ArenaRivals == null)
				a.ArenaRivals = DrawRivals(a);
			c.Ack.Put(MyInfo(a))
				.Put(a.ArenaRivals)
				.Put(a.ArenaPlays)
				.Put(c.Data.m_byBuyArenaPlayCnt)
				.Put(c.Data.m_nArenaPoint);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaTeamSet_REQ (teams by 1..3) -> OnArenaTeamSet_ACK: kept and echoed.</summary>
		[Handler(EEventID.eArenaTeamSet_REQ)]
		static JError ArenaTeamSet(Call c)
		{
			Dictionary<byte, JArenaTeamInfo> teams = new Dictionary<byte, JArenaTeamInfo>();
			c.Req.Get(ref teams);
			c.Account.ArenaTeam = teams;
			c.Ack.Put(teams);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaTeamSwap_REQ (team, team) -> OnArenaTeamSwap_ACK: the two defence teams trade places.</summary>
		[Handler(EEventID.eArenaTeamSwap_REQ)]
		static JError ArenaTeamSwap(Call c)
		{
			byte t1 = 0, t2 = 0;
			c.Req.Get(ref t1).Get(ref t2);
			Dictionary<byte, JArenaTeamInfo> teams = c.Account.ArenaTeam;
			JArenaTeamInfo a, b;
			if (!teams.TryGetValue(t1, out a)) a = new JArenaTeamInfo();
			if (!teams.TryGetValue(t2, out b)) b = new JArenaTeamInfo();
			teams[t1] = b;
			teams[t2] = a;
			c.Ack.Put(teams);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaStart_REQ (rival UID) -> OnArenaStart_ACK (rival UID): takes a play.</summary>
		[Handler(EEventID.eArenaStart_REQ)]
		static JError ArenaStart(Call c)
		{
			int enemy = 0;
			c.Req.Get(ref enemy);
			if (c.Account.ArenaPlays <= 0)
				return JError.eFRET_FAILED;
			if (FindRival(c.Account, enemy) == null)
				return JError.eFRET_FAILED;
			c.Account.ArenaPlays--;
			c.Ack.Put(enemy);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ArenaFinish_REQ (rival UID, win, three round logs) -> OnArenaFinish_ACK: best rank
		/// before/now, top-rank reward (none), multi reward (no), arena points, best score
		/// before/now, score gained.
		/// </summary>
		[Handler(EEventID.eArenaFinish_REQ)]
		static JError ArenaFinish(Call c)
		{
			int enemy = 0;
			bool win = false;
			List<byte> log1 = new List<byte>(), log2 = new List<byte>(), log3 = new List<byte>();
			c.Req.Get(ref enemy).Get(ref win).Get(ref log1).Get(ref log2).Get(ref log3);
			Account a = c.Account;
			JArenaOtherInfo rival = FindRival(a, enemy);

			// Before the first fight the best rank is the place the account holds (as the lobby shows it).
			if (a.ArenaTopRank == 0)
				a.ArenaTopRank = Rank(a);
			int preTopRank = a.ArenaTopRank, preTopScore = a.ArenaTopScore;
			int before = a.ArenaScore;
			a.ArenaScore = win ? before + WinScore : Math.Max(0, before - LoseScore);
			int gain = a.ArenaScore - before;
			a.ArenaStreak = win ? a.ArenaStreak + 1 : 0;
			c.Data.m_nArenaPoint += win ? WinPoint : LosePoint;
			int rank = Rank(a);
			if (rank < a.ArenaTopRank)
				a.ArenaTopRank = rank;
			a.ArenaTopScore = Math.Max(a.ArenaTopScore, a.ArenaScore);

			long uid = Accounts.NewRowUID();
			bool replay = log1.Count > 0;
			if (replay)
				s_replays[uid] = new[] { log1, log2, log3 };
			if (rival != null)
			{
				a.ArenaRecords.Insert(0, new JArenaRecordInfo { m_nUID = uid, m_strNick = rival.m_strNick, m_nAccountExp = rival.m_nAccountExp, m_bWin = win, m_sUnitID = rival.m_sUnitID, m_bIsReplay = replay, m_nGetScore = Math.Abs(gain) });
				a.RecordTimes[uid] = DateTime.Now;
				Account other = Accounts.Get(enemy);
				if (other != null)
				{
					other.ArenaRecords.Insert(0, new JArenaRecordInfo { m_nUID = uid, m_strNick = a.Nick, m_nAccountExp = c.Data.m_nExp, m_bWin = !win, m_sUnitID = c.Data.m_sUnitID, m_bIsReplay = replay, m_bRevenge = win });
					other.RecordTimes[uid] = DateTime.Now;
					other.ArenaAttackers[uid] = a.UID;
				}
			}

			c.Ack.Put(preTopRank)
				.Put(a.ArenaTopRank)
				.Put(0)
				.Put(false)
				.Put(c.Data.m_nArenaPoint)
				.Put(preTopScore)
				.Put(a.ArenaTopScore)
				.Put(gain);
			Progress.Play(c, JClass.EContentType.eArena, JDict.EQuestGoalType.eDaily_arena_paly_count);
			return JError.eFRET_OK;
		}

		/// <summary>Minutes since the match of the account's record (0 when its time is not kept).</summary>
		public static short MinutesSince(Account a, long recordUID)
		{
			DateTime t;
			return (short)(a.RecordTimes.TryGetValue(recordUID, out t) ? Math.Min(short.MaxValue, (DateTime.Now - t).TotalMinutes) : 0);
		}

		/// <summary>ArenaRecord_REQ -> OnArenaRecord_ACK: the records, newest first, with the minutes since each.</summary>
		[Handler(EEventID.eArenaRecord_REQ)]
		static JError ArenaRecord(Call c)
		{
			foreach (JArenaRecordInfo r in c.Account.ArenaRecords)
				r.m_sLastArenaMinute = MinutesSince(c.Account, r.m_nUID);
			c.Ack.Put(c.Account.ArenaRecords);
			return JError.eFRET_OK;
		}

		/// <summary>AlramArenaRead_REQ -> OnAlramArenaRead_ACK: nothing to read back.</summary>
		[Handler(EEventID.eAlramArenaRead_REQ)]
		static JError AlramArenaRead(Call c)
		{
			return JError.eFRET_OK;
		}

		/// <summary>ArenaRefresh_REQ -> OnArenaRefresh_ACK: new rivals.</summary>
		[Handler(EEventID.eArenaRefresh_REQ)]
		static JError ArenaRefresh(Call c)
		{
			c.Account.ArenaRivals = DrawRivals(c.Account);
			c.Ack.Put(c.Account.ArenaRivals);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaPlayBuy_REQ -> OnArenaPlayBuy_ACK: packs bought, plays, pay type (cubic), the cubic left.</summary>
		[Handler(EEventID.eArenaPlayBuy_REQ)]
		static JError ArenaPlayBuy(Call c)
		{
			JAccountInfo d = c.Data;
			int price = Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyArenaPlayCnt, d.m_byBuyArenaPlayCnt);
			if (d.m_byBuyArenaPlayCnt >= Shop.VIPCount(d, JDict.ERefreshBuyType.eBuyArenaPlayCnt) || d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			d.m_byBuyArenaPlayCnt++;
			c.Account.ArenaPlays += DailyPlays;
			c.Ack.Put(d.m_byBuyArenaPlayCnt).Put(c.Account.ArenaPlays).Put((byte)EMoneyType.eCubic).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaRank_REQ -> OnArenaRank_ACK: the first 100 accounts by score.</summary>
		[Handler(EEventID.eArenaRank_REQ)]
		static JError ArenaRank(Call c)
		{
			List<JArenaRankInfo> list = new List<JArenaRankInfo>();
			foreach (Account a in Accounts.All)
			{
				if (a.Nick.Length == 0)
					continue;
				list.Add(new JArenaRankInfo { m_nAccountUID = a.UID, m_nRank = Rank(a), m_strNick = a.Nick, m_sUnitID = a.Data.m_sUnitID, m_nAccountExp = a.Data.m_nExp, m_nScore = a.ArenaScore });
			}
			list.Sort((x, y) => x.m_nRank.CompareTo(y.m_nRank));
			if (list.Count > 100)
				list.RemoveRange(100, list.Count - 100);
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>ArenaReplayGet_REQ (record UID) -> OnArenaReplayGet_ACK: the three round logs.</summary>
		[Handler(EEventID.eArenaReplayGet_REQ)]
		static JError ArenaReplayGet(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			List<byte>[] logs;
			if (!s_replays.TryGetValue(uid, out logs))
				return JError.eFRET_FAILED;
			c.Ack.Put(logs[0]).Put(logs[1]).Put(logs[2]);
			return JError.eFRET_OK;
		}

		static JArenaRecordInfo Revengeable(Account a, long recordUID)
		{
			return a.ArenaRecords.Find(r => r.m_nUID == recordUID && r.m_bRevenge);
		}

		/// <summary>ArenaRevengeInfo_REQ (record UID) -> OnArenaRevengeInfo_ACK: the attacker's UID and its rival info (only an attacker with a defence team is fought, as for the rivals drawn).</summary>
		[Handler(EEventID.eArenaRevengeInfo_REQ)]
		static JError ArenaRevengeInfo(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JArenaRecordInfo r = Revengeable(c.Account, uid);
			int attacker;
			Account other = r != null && c.Account.ArenaAttackers.TryGetValue(uid, out attacker) ? Accounts.Get(attacker) : null;
			if (other == null || !HasTeam(other))
				return JError.eFRET_FAILED;
			c.Ack.Put(other.UID).Put(new List<JArenaOtherInfo> { Other(other) });
			return JError.eFRET_OK;
		}

		/// <summary>ArenaRevengeStart_REQ (record UID) -> OnArenaRevengeStart_ACK (attacker's UID): takes a play; the record's revenge is used up.</summary>
		[Handler(EEventID.eArenaRevengeStart_REQ)]
		static JError ArenaRevengeStart(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JArenaRecordInfo r = Revengeable(c.Account, uid);
			if (r == null || c.Account.ArenaPlays <= 0)
				return JError.eFRET_FAILED;
			r.m_bRevenge = false;
			c.Account.ArenaPlays--;
			c.Ack.Put(c.Account.ArenaAttackers[uid]);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: Lenus PVP requests (the match itself runs on PvpServer).
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The Lenus team (unit UIDs) as LenusTeamSet_REQ set it.</summary>
		public List<long> LenusTeam = new List<long>();
		/// <summary>Rank, score, league and win streak in Lenus (PvpServer updates them at each finish).</summary>
		public JLenusMyRankInfo LenusRank = new JLenusMyRankInfo();
		/// <summary>Lenus plays left (a ranked match takes one).</summary>
		public short LenusPlays = Lenus.DailyPlays;
		/// <summary>Friendly-match record.</summary>
		public int FriendlyWin, FriendlyLose;
		/// <summary>The matches played, newest first (user 1 = this account).</summary>
		public List<JLenusRecordInfo> LenusRecords = new List<JLenusRecordInfo>();
	}

	/// <summary>
	/// The lobby's requests. Rank = place by Lenus score among all accounts; league = the
	/// RewardLenus score league (IsScore rows, ScoreMin..ScoreMax) of the score. A play pack
	/// costs the VIP refresh price and gives a day's plays, as often as the VIP step allows.
	/// </summary>
	static class Lenus
	{
		/// <summary>Plays of Lenus a day (DictStatic's m_sLenusPlay; StaticInfo has no row for it).</summary>
		public const short DailyPlays = 5;
		/// <summary>Records kept per account.</summary>
		const int MaxRecords = 20;

		/// <summary>The replay log of each recorded match, by record UID.</summary>
		static readonly Dictionary<long, List<byte>> s_replays = new Dictionary<long, List<byte>>();

		public static int Rank(Account a)
		{
			int rank = 1;
			foreach (Account o in Accounts.All)
				if (o != a && (o.LenusRank.m_nScore > a.LenusRank.m_nScore || (o.LenusRank.m_nScore == a.LenusRank.m_nScore && o.UID < a.UID)))
					rank++;
			return rank;
		}

		/// <summary>The score league of a score (RewardLenus IsScore rows), 0 if none.</summary>
		public static byte League(int score)
		{
			foreach (Dictionary<string, string> row in Sheets.Rows("RewardLenus"))
				if (row.Int("IsScore") == 1 && score >= row.Int("ScoreMin") && score <= row.Int("ScoreMax", int.MaxValue))
					return (byte)row.Int("LenusID");
			return 0;
		}

		/// <summary>Rank, league and the best of both as the lobby shows them now.</summary>
		public static void Refresh(Account a)
		{
			JLenusMyRankInfo r = a.LenusRank;
			r.m_nRank = Rank(a);
			r.m_byLeague = League(r.m_nScore);
			if (r.m_byLeague > r.m_byTopLeague)
				r.m_byTopLeague = r.m_byLeague;
			// A best rank is kept in a rank league only (12 and up, as DictReward.GetLenusLeague reads
			// ranks): the lobby takes a rank inside the cut line as "league name + rank" (PageLenus).
			if (r.m_byTopLeague < 12)
				r.m_nTopRank = 0;
			else if (r.m_nTopRank == 0 || r.m_nRank < r.m_nTopRank)
				r.m_nTopRank = r.m_nRank;
		}

		static JLenusRecordUser User(Account a, List<JUnitInfo> units)
		{
			JLenusRecordUser u = new JLenusRecordUser();
			u.m_sServerIdx = Ports.ServerUID;
			u.m_nAccountUID = a.UID;
			u.m_strNick = a.Nick;
			u.m_sAccountLv = (short)BattleRewards.Level("AccountLevel", a.Data.m_nExp);
			u.m_sLeaderUnitID = a.Data.m_sUnitID;
			u.m_byLenusLeague = a.LenusRank.m_byLeague;
			u.m_nLenusScore = a.LenusRank.m_nScore;
			foreach (JUnitInfo unit in units)
				u.m_listUnits.Add(Compact(unit));
			return u;
		}

		public static JUnitCompact Compact(JUnitInfo u)
		{
			return new JUnitCompact((short)u.m_sUnitID, (byte)BattleRewards.Level("UnitLevel", (int)u.m_nUnitExp), (byte)u.m_byUnitGrade, (byte)u.m_byUpgStep, (byte)u.m_byAwakenGrade);
		}

		/// <summary>
		/// Records a finished match for both players (PvpServer; other = null for a bot, whose info
		/// stands in as user 2). win is the first player's result.
		/// </summary>
		public static void Record(Account a, List<JUnitInfo> aUnits, Account other, List<JUnitInfo> otherUnits, JPVPUserInfo bot, bool win, bool friendly, List<byte> replay)
		{
			long uid = Accounts.NewRowUID();
			bool hasReplay = replay != null && replay.Count > 0;
			if (hasReplay)
				s_replays[uid] = replay;
			JLenusRecordUser me = User(a, aUnits);
			JLenusRecordUser them;
			if (other != null)
				them = User(other, otherUnits);
			else
			{
				them = new JLenusRecordUser { m_sServerIdx = Ports.ServerUID, m_nAccountUID = bot.m_nAccountUID, m_strNick = bot.m_strNick, m_sAccountLv = bot.m_sAccountLv, m_sLeaderUnitID = bot.m_sLeaderUnitID, m_byLenusLeague = bot.m_byLeague, m_nLenusScore = bot.m_nScore };
				foreach (JUnitInfo unit in bot.m_listUnitList)
					them.m_listUnits.Add(Compact(unit));
			}
			Add(a, new JLenusRecordInfo { m_nUID = uid, m_jUser1 = me, m_jUser2 = them, m_byResult = (byte)(win ? 1 : 2), m_bIsFriend = friendly, m_bIsReplay = hasReplay });
			if (other != null)
				Add(other, new JLenusRecordInfo { m_nUID = uid, m_jUser1 = them, m_jUser2 = me, m_byResult = (byte)(win ? 2 : 1), m_bIsFriend = friendly, m_bIsReplay = hasReplay });
		}

		static void Add(Account a, JLenusRecordInfo r)
		{
			a.LenusRecords.Insert(0, r);
			a.RecordTimes[r.m_nUID] = DateTime.Now;
			if (a.LenusRecords.Count > MaxRecords)
				a.LenusRecords.RemoveAt(MaxRecords);
		}

		/// <summary>
		/// LenusList_REQ -> OnLenusList_ACK (JNetClient.MineShopAcks.cs): the rank, Lenus points, plays left,
		/// packs bought, the saved team, open (-1), the friendly-match record, the hero of the day.
		/// </summary>
		[Handler(EEventID.eLenusList_REQ)]
		static JError LenusList(Call c)
		{
			Refresh(c.Account);
			c.Ack.Put(c.Account.LenusRank)
				.Put(c.Data.m_nLenusPoint)
				.Put(c.Account.LenusPlays)
				.Put(c.Data.m_byBuyLenusPlayCnt)
				.Put(c.Account.LenusTeam)
				.Put(-1)
				.Put(c.Account.FriendlyWin)
				.Put(c.Account.FriendlyLose)
				.Put(TodayHero());
			return JError.eFRET_OK;
		}

		/// <summary>
		/// The hero of the day (its unit has the TodayHeroBuff of Lenus in Lenus battles): the Unit
		/// sheet's units in turn, one a stand-in day (Ranking's day count); -1 with no units.
		/// </summary>
		static short TodayHero()
		{
			List<Dictionary<string, string>> units = Sheets.Rows("Unit");
			if (units.Count == 0)
				return -1;
			long day = (long)Math.Round((Ranking.DayStart - new DateTime(2000, 1, 1)).TotalMinutes / Ranking.DayMinutes);
			return (short)units[(int)(day % units.Count)].Int("UnitID");
		}

		/// <summary>LenusTeamSet_REQ (unit UIDs) -> OnLenusTeamSet_ACK (JNetClient.MineShopAcks.cs): the team is kept and echoed.</summary>
		[Handler(EEventID.eLenusTeamSet_REQ)]
		static JError LenusTeamSet(Call c)
		{
			List<long> team = new List<long>();
			c.Req.Get(ref team);
			c.Account.LenusTeam = team;
			c.Ack.Put(team);
			return JError.eFRET_OK;
		}

		/// <summary>LenusRank_REQ -> OnLenusRank_ACK: the first 100 accounts by Lenus score.</summary>
		[Handler(EEventID.eLenusRank_REQ)]
		static JError LenusRank(Call c)
		{
			List<JLenusRankInfo> list = new List<JLenusRankInfo>();
			foreach (Account a in Accounts.All)
			{
				if (a.Nick.Length == 0)
					continue;
				Refresh(a);
				list.Add(new JLenusRankInfo { m_nRank = a.LenusRank.m_nRank, m_sLeaderUnitID = a.Data.m_sUnitID, m_strNick = a.Nick, m_nScore = a.LenusRank.m_nScore, m_byLeague = a.LenusRank.m_byLeague, m_nExp = a.Data.m_nExp });
			}
			list.Sort((x, y) => x.m_nRank.CompareTo(y.m_nRank));
			if (list.Count > 100)
				list.RemoveRange(100, list.Count - 100);
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>LenusPlayBuy_REQ -> OnLenusPlayBuy_ACK: packs bought, plays left, pay type (cubic), the cubic left.</summary>
		[Handler(EEventID.eLenusPlayBuy_REQ)]
		static JError LenusPlayBuy(Call c)
		{
			JAccountInfo d = c.Data;
			int price = Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyLenusPlayCnt, d.m_byBuyLenusPlayCnt);
			if (d.m_byBuyLenusPlayCnt >= Shop.VIPCount(d, JDict.ERefreshBuyType.eBuyLenusPlayCnt) || d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			d.m_byBuyLenusPlayCnt++;
			c.Account.LenusPlays += DailyPlays;
			c.Ack.Put(d.m_byBuyLenusPlayCnt).Put(c.Account.LenusPlays).Put((byte)EMoneyType.eCubic).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>LenusRecord_REQ -> OnLenusRecord_ACK: the latest matches, with the minutes since each.</summary>
		[Handler(EEventID.eLenusRecord_REQ)]
		static JError LenusRecord(Call c)
		{
			foreach (JLenusRecordInfo r in c.Account.LenusRecords)
				r.m_sLastArenaMinute = Arena.MinutesSince(c.Account, r.m_nUID);
			c.Ack.Put(c.Account.LenusRecords);
			return JError.eFRET_OK;
		}

		/// <summary>Lenus_ThisWeek_Record_REQ -> OnLenus_ThisWeek_Record_ACK: this week's matches (the records kept).</summary>
		[Handler(EEventID.eLenus_ThisWeek_Record_REQ)]
		static JError LenusThisWeekRecord(Call c)
		{
			return LenusRecord(c);
		}

		static JError Replay(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			List<byte> log;
			if (!s_replays.TryGetValue(uid, out log))
				log = new List<byte>();
			c.Ack.Put(log);
			return JError.eFRET_OK;
		}

		/// <summary>LenusReplayGet_REQ (record UID) -> OnLenusReplayGet_ACK: the match's log (empty = none).</summary>
		[Handler(EEventID.eLenusReplayGet_REQ)]
		static JError LenusReplayGet(Call c)
		{
			return Replay(c);
		}

		/// <summary>Lenus_ThisWeek_ReplayGet_REQ (record UID) -> OnLenus_ThisWeek_ReplayGet_ACK: as LenusReplayGet.</summary>
		[Handler(EEventID.eLenus_ThisWeek_ReplayGet_REQ)]
		static JError LenusThisWeekReplayGet(Call c)
		{
			return Replay(c);
		}

		/// <summary>GF365_Lenus_Finish_REQ -> OnGF365_Lenus_Finish_ACK: nothing to report back.</summary>
		[Handler(EEventID.eGF365_Lenus_Finish_REQ)]
		static JError GF365LenusFinish(Call c)
		{
			return JError.eFRET_OK;
		}
	}
}

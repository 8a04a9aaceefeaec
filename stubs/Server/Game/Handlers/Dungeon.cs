// Stand-in for the game server: adventure dungeon requests, normal / elite / hell.
using System;
using System.Collections.Generic;
using System.Globalization;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// Plain rules from the Dungeon sheet: entering costs the dungeon's Gogi; a clear gives its
	/// Gold, the Gogi as account exp (DictDungeon.GetDunAccountExp), UnitExp to each party unit,
	/// the stars, and one pull of its random box; a loss gives nothing (the gogi stays spent).
	/// Elite and hell dungeons have Statics' EliteClearCount / HellClearCount entries a day.
	/// </summary>
	static class Dungeon
	{
		/// <summary>DunAdvStart_REQ (short dunID, int helper account, short helper unit) -> OnDunAdvStart_ACK (JNetClient.LoginDungeonAcks.cs).</summary>
		[Handler(EEventID.eDunAdvStart_REQ)]
		static JError AdvStart(Call c) { return Start(c, 1); }

		[Handler(EEventID.eDunEliteStart_REQ)]
		static JError EliteStart(Call c) { return Start(c, 2); }

		[Handler(EEventID.eDunHellStart_REQ)]
		static JError HellStart(Call c) { return Start(c, 12); }

		/// <summary>DunAdvFinish_REQ (short dunID, bool success, byte stars, List&lt;long&gt; units, float elapsed) -> OnDunAdvFinish_ACK.</summary>
		[Handler(EEventID.eDunAdvFinish_REQ)]
		static JError AdvFinish(Call c) { return Finish(c, 1); }

		[Handler(EEventID.eDunEliteFinish_REQ)]
		static JError EliteFinish(Call c) { return Finish(c, 2); }

		[Handler(EEventID.eDunHellFinish_REQ)]
		static JError HellFinish(Call c) { return Finish(c, 12); }

		/// <summary>
		/// SweepDunAdvFinish_REQ (short dunID, short runs) -> OnSweepDunAdvFinish_ACK
		/// (JNetClient.LoginDungeonAcks.cs): a three-star normal dungeon is run again without a battle, one sweep
		/// ticket (consume item type 1) and the dungeon's Gogi per run; each run gives what a clear
		/// gives (gold, account exp, one pull of the random box; no unit exp) plus SweepCount of
		/// its SweepItem. Reply: the drops of each run, the gold and exp totals, the gogi left, the
		/// level-up, the tickets used, the extra consume rewards, the black market timer, the
		/// coupons, the dungeon.
		/// </summary>
		[Handler(EEventID.eSweepDunAdvFinish_REQ)]
		static JError AdvSweep(Call c) { return Sweep(c, 1); }

		/// <summary>
		/// SweepDunEliteFinish_REQ / SweepDunHellFinish_REQ (short dunID, short runs) ->
		/// OnSweepDunEliteFinish_ACK (JNetClient.ArenaGuildAcks.cs) / OnSweepDunHellFinish_ACK (JNetClient.GuildRaidAcks.cs):
		/// as the normal sweep, and each run also uses one of today's entries of the dungeon (its
		/// three stars are the limited record's). Reply as the normal one up to the tickets used,
		/// then the dungeon's entry record, the extra consume rewards, the black market timer, a
		/// money total (elite: the user donate points, hell: the cubic; both read as totals), the dungeon.
		/// </summary>
		[Handler(EEventID.eSweepDunEliteFinish_REQ)]
		static JError EliteSweep(Call c) { return Sweep(c, 2); }

		[Handler(EEventID.eSweepDunHellFinish_REQ)]
		static JError HellSweep(Call c) { return Sweep(c, 12); }

		static JError Sweep(Call c, int dunType)
		{
			short dunID = 0, runs = 0;
			c.Req.Get(ref dunID).Get(ref runs);
			Dictionary<string, string> row = Row(dunID, dunType);
			JAccountInfo d = c.Data;
			byte star = 0;
			JDunLimitInfo limit = null;
			if (row != null && dunType == 1)
				d.m_dictDunList.TryGetValue(dunID, out star);
			else if (row != null)
			{
				limit = Limit(d, dunID, dunType);
				star = limit.m_byStar;
			}
			short gogi = row != null ? (short)row.Int("Gogi") : (short)0;
			if (row == null || runs <= 0 || star < 3 || d.m_sGogi < gogi * runs || Tickets(d) < runs
				|| (limit != null && limit.m_sRemainClearCount < runs))
				return JError.eFRET_FAILED;

			UseTickets(d, runs);
			if (limit != null)
				limit.m_sRemainClearCount -= runs;
			List<JDropInfo> drops = new List<JDropInfo>();
			List<JConsumeItemInfo> extra = new List<JConsumeItemInfo>();
			bool lvUp = false;
			for (int i = 0; i < runs; i++)
			{
				d.m_sGogi -= gogi;
				d.m_nGold += row.Int("Gold");
				lvUp |= BattleRewards.AddAccountExp(d, row.Int("Gogi"));
				JDropInfo drop = new JDropInfo();
				BattleRewards.OpenRandomBox(c.Account, (short)row.Int("RandomBoxID", -1), drop, null);
				drops.Add(drop);
				int cnt = (int)Math.Floor(double.Parse(row.Str("SweepCount", "0"), System.Globalization.CultureInfo.InvariantCulture));
				if (row.Int("SweepItem", -1) > 0 && cnt > 0)
				{
					JDropInfo more = new JDropInfo();
					Rewards.Give(c.Account, (byte)EMoneyType.eConsumeItem, (short)row.Int("SweepItem"), cnt, more, null);
					extra.AddRange(more.m_listConsumeItemInfo);
				}
			}
			c.Ack.Put(drops).Put(d.m_nGold).Put(d.m_nExp).Put(d.m_sGogi).Put(lvUp).Put(runs);
			if (limit == null)
				c.Ack.Put(extra).Put(d.m_nBlackmarketRemainSec).Put(0);
			else
				c.Ack.Put(limit).Put(extra).Put(d.m_nBlackmarketRemainSec).Put(dunType == 2 ? d.m_nUserDonatePoint : d.m_nCubic);
			c.Ack.Put(dunID);
			Progress.DungeonClear(c, row, star, runs);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_ticket_sweep_count, runs);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// EliteDunInitBuy_REQ / DunHellInitBuy_REQ (short dunID) -> OnEliteDunInitBuy_ACK
		/// (JNetClient.MineShopAcks.cs) / OnDunHellInitBuy_ACK (JNetClient.GuildRaidAcks.cs): a full day's entries of the
		/// dungeon again, for VIPRefreshPrice cubic of the purchases so far (eBuyEliteDunCnt /
		/// eBuyHellDunCnt), at most the VIP step's BuyCnt of them a day. Reply: the entries left, the
		/// purchases, the money type paid, its total.
		/// </summary>
		[Handler(EEventID.eEliteDunInitBuy_REQ)]
		static JError EliteInitBuy(Call c) { return InitBuy(c, 2); }

		[Handler(EEventID.eDunHellInitBuy_REQ)]
		static JError HellInitBuy(Call c) { return InitBuy(c, 12); }

		static JError InitBuy(Call c, int dunType)
		{
			short dunID = 0;
			c.Req.Get(ref dunID);
			if (Row(dunID, dunType) == null)
				return JError.eFRET_FAILED;
			JDict.ERefreshBuyType kind = dunType == 2 ? JDict.ERefreshBuyType.eBuyEliteDunCnt : JDict.ERefreshBuyType.eBuyHellDunCnt;
			JDunLimitInfo limit = Limit(c.Data, dunID, dunType);
			if (limit.m_byInitCount >= Shop.VIPCount(c.Data, kind)
				|| !Rewards.Pay(c.Account, (byte)EMoneyType.eCubic, 0, Shop.RefreshPrice(kind, limit.m_byInitCount), null))
				return JError.eFRET_FAILED;
			limit.m_byInitCount++;
			limit.m_sRemainClearCount = DailyEntries(dunType);
			c.Ack.Put(limit.m_sRemainClearCount).Put(limit.m_byInitCount).Put((byte)EMoneyType.eCubic).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ChapterReward_REQ (JChapterRewardinfo: chapter, dungeon type, reward 1..3) ->
		/// OnChapterReward_ACK (JNetClient.MineShopAcks.cs): the reward of the Chapter sheet's
		/// Nor/Elite/Hell Type/ID/Cnt columns of that index, once a chapter's stars of the type
		/// reach the index's third of all of them (3 stars a dungeon); each is given once.
		/// </summary>
		[Handler(EEventID.eChapterReward_REQ)]
		static JError ChapterReward(Call c)
		{
			JChapterRewardinfo req = new JChapterRewardinfo();
			c.Req.Get(ref req);
			JAccountInfo d = c.Data;
			Dictionary<string, string> row = Sheets.Find("Chapter", "ChapterID", req.m_sChapter.ToString());
			string col = req.m_byDunType == 1 ? "Nor" : req.m_byDunType == 2 ? "Elite" : req.m_byDunType == 12 ? "Hell" : null;
			if (row == null || col == null || req.m_byRewardIndex < 1 || req.m_byRewardIndex > 3
				|| d.m_listChapterReward.Exists(r => r.m_sChapter == req.m_sChapter && r.m_byDunType == req.m_byDunType && r.m_byRewardIndex == req.m_byRewardIndex))
				return JError.eFRET_FAILED;

			int stars = 0, duns = 0;
			foreach (Dictionary<string, string> dun in Sheets.FindAll("Dungeon", "ChapterID", req.m_sChapter.ToString()))
			{
				if (dun.Int("DunType") != req.m_byDunType)
					continue;
				duns++;
				short id = (short)dun.Int("DunID");
				byte star;
				JDunLimitInfo limit;
				if (d.m_dictDunList.TryGetValue(id, out star)) stars += star;
				else if (d.m_dicEliteList.TryGetValue(id, out limit) || d.m_dicHellList.TryGetValue(id, out limit)) stars += limit.m_byStar;
			}
			if (stars < (int)(duns * 3 * (req.m_byRewardIndex / 3.0f)))
				return JError.eFRET_FAILED;

			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			Rewards.Give(c.Account, (byte)row.Int(col + "Type" + req.m_byRewardIndex), (short)row.Int(col + "ID" + req.m_byRewardIndex), row.Int(col + "Cnt" + req.m_byRewardIndex), drop, money);
			d.m_listChapterReward.Add(req);
			c.Ack.Put(req).Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>Sweep tickets held (consume items of type 1).</summary>
		static int Tickets(JAccountInfo d)
		{
			int n = 0;
			foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
				if (Sheets.Find("ConsumeItem", "ConsumeItemID", i.m_sConsumeItemID.ToString()).Int("Type") == 1)
					n += i.m_nConsumeItemCnt;
			return n;
		}

		static void UseTickets(JAccountInfo d, int n)
		{
			foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
			{
				if (n <= 0)
					break;
				if (Sheets.Find("ConsumeItem", "ConsumeItemID", i.m_sConsumeItemID.ToString()).Int("Type") != 1)
					continue;
				int use = Math.Min(n, i.m_nConsumeItemCnt);
				i.m_nConsumeItemCnt -= use;
				n -= use;
			}
		}

		/// <summary>The dungeon's row if it is of the given DunType (JDict.EDunType: 1 normal, 2 elite, 12 hell).</summary>
		static Dictionary<string, string> Row(short dunID, int dunType)
		{
			Dictionary<string, string> row = Sheets.Find("Dungeon", "DunID", dunID.ToString());
			return row != null && row.Int("DunType") == dunType ? row : null;
		}

		/// <summary>Entries a day of an elite (2) or hell (12) dungeon.</summary>
		public static short DailyEntries(int dunType)
		{
			return (short)Units.Static(dunType == 2 ? "EliteClearCount" : "HellClearCount", 0);
		}

		/// <summary>The account's entry record of a limited dungeon (made with a full day's entries).</summary>
		static JDunLimitInfo Limit(JAccountInfo d, short dunID, int dunType)
		{
			Dictionary<short, JDunLimitInfo> dict = dunType == 2 ? d.m_dicEliteList : d.m_dicHellList;
			JDunLimitInfo info;
			if (!dict.TryGetValue(dunID, out info))
			{
				info = new JDunLimitInfo();
				info.m_sDunID = dunID;
				info.m_sRemainClearCount = DailyEntries(dunType);
				dict[dunID] = info;
			}
			return info;
		}

		static JError Start(Call c, int dunType)
		{
			short dunID = 0, helperUnit = 0;
			int helperAccount = 0;
			c.Req.Get(ref dunID).Get(ref helperAccount).Get(ref helperUnit);

			Dictionary<string, string> row = Row(dunID, dunType);
			if (row == null)
				return JError.eFRET_FAILED;
			short gogi = (short)row.Int("Gogi");
			if (c.Data.m_sGogi < gogi)
				return JError.eFRET_FAILED;
			if (dunType != 1 && Limit(c.Data, dunID, dunType).m_sRemainClearCount <= 0)
				return JError.eFRET_FAILED;
			bool refused;
			Helper.Hire(c.Account, helperAccount, helperUnit, out refused);
			if (refused)
				return JError.eFRET_FAILED;

			c.Data.m_sGogi -= gogi;
			// Nothing of the run's drops is held back (full inventory / gold cap).
			c.Ack.Put(0).Put(0).Put(c.Data.m_sGogi);
			return JError.eFRET_OK;
		}

		static JError Finish(Call c, int dunType)
		{
			short dunID = 0;
			bool success = false;
			byte star = 0;
			List<long> units = new List<long>();
			float elapsed = 0f;
			c.Req.Get(ref dunID).Get(ref success).Get(ref star).Get(ref units);
			// The game's finish ends with the elapsed time (after 6 + 8 bytes a unit), the stress-test robot's without it.
			if (c.Req.m_listBuff.Count >= 6 + 8 * units.Count + 4)
				c.Req.Get(ref elapsed);

			Dictionary<string, string> row = Row(dunID, dunType);
			if (row == null)
				return JError.eFRET_FAILED;
			JAccountInfo d = c.Data;

			JDropInfo drop = new JDropInfo();
			Dictionary<long, int> unitExp = new Dictionary<long, int>();
			bool lvUp = false;
			star = Math.Min(star, (byte)3);
			if (success)
			{
				d.m_nGold += row.Int("Gold");
				lvUp = BattleRewards.AddAccountExp(d, row.Int("Gogi"));
				foreach (long uid in units)
				{
					JUnitInfo unit;
					if (!d.m_dictUnit.TryGetValue(uid, out unit))
						continue;
					unit.m_nUnitExp = BattleRewards.CapUnitExp((int)unit.m_nUnitExp + row.Int("UnitExp"));
					unitExp[uid] = (int)unit.m_nUnitExp;
				}
				BattleRewards.OpenRandomBox(c.Account, (short)row.Int("RandomBoxID", -1), drop, null);
				Ranking.Cleared(c.Account, dunType, dunID, elapsed);
			}

			c.Ack.Put(success).Put(drop).Put(d.m_nGold).Put(d.m_nExp).Put(d.m_sGogi).Put(lvUp).Put(unitExp);
			if (dunType == 1)
			{
				if (success)
				{
					byte old;
					if (!d.m_dictDunList.TryGetValue(dunID, out old) || old < star)
						d.m_dictDunList[dunID] = star;
				}
				c.Ack.Put(dunID).Put(star);
			}
			else
			{
				JDunLimitInfo limit = Limit(d, dunID, dunType);
				if (success)
				{
					limit.m_sRemainClearCount--;
					limit.m_byStar = Math.Max(limit.m_byStar, star);
				}
				c.Ack.Put(limit);
			}
			// Black market timer and coupon balance (neither kept by this server); a hell run reads the account's cubic total there.
			c.Ack.Put(d.m_nBlackmarketRemainSec).Put(dunType == 12 ? d.m_nCubic : 0);
			if (success)
				Progress.DungeonClear(c, row, star, 1);
			return JError.eFRET_OK;
		}
	}

	/// <summary>
	/// The rewards a won battle gives, shared by the battle contents' finish handlers: account exp
	/// (AccountLevel sheet), unit exp (UnitLevel sheet) and one pull of a random box (RandomBox
	/// sheet) into the account and the reply's JDropInfo (through Rewards.Give).
	/// </summary>
	public static class BattleRewards
	{
		static readonly Random s_random = new Random();

		/// <summary>The level an exp total gives in a level sheet (TotalExp = the exp that ends the level).</summary>
		public static int Level(string sheet, long exp)
		{
			int lv = 1;
			foreach (Dictionary<string, string> row in Sheets.Rows(sheet))
				if (row.Str("Release", "True") == "True" && exp >= row.Int("TotalExp") && row.Int("Level") + 1 > lv)
					lv = row.Int("Level") + 1;
			int max = 1;
			foreach (Dictionary<string, string> row in Sheets.Rows(sheet))
				if (row.Str("Release", "True") == "True")
					max = Math.Max(max, row.Int("Level"));
			return Math.Min(lv, max);
		}

		/// <summary>Adds account exp; true when the account level rose.</summary>
		public static bool AddAccountExp(JAccountInfo d, int exp)
		{
			int before = Level("AccountLevel", d.m_nExp);
			d.m_nExp += Math.Max(0, exp);
			return Level("AccountLevel", d.m_nExp) > before;
		}

		/// <summary>Unit exp stops one short of the end of the last level.</summary>
		public static int CapUnitExp(int exp)
		{
			int max = 0;
			foreach (Dictionary<string, string> row in Sheets.Rows("UnitLevel"))
				max = Math.Max(max, row.Int("TotalExp"));
			return max > 0 ? Math.Min(exp, max - 1) : exp;
		}

		/// <summary>OpenRandomBox for the account of these data (items into drop; money kept in the account only).</summary>
		public static void OpenRandomBox(JAccountInfo d, short boxID, JDropInfo drop)
		{
			OpenRandomBox(Accounts.Get(d.m_nAccountUID), boxID, drop, null);
		}

		/// <summary>
		/// One pull of random box boxID (-1 = none): a reward chosen by RewardProb_n, count in
		/// MinCnt_n..MaxCnt_n, given through Rewards.Give (items into drop, money into money).
		/// </summary>
		public static void OpenRandomBox(Account a, short boxID, JDropInfo drop, List<JMoneyInfo> money)
		{
			Dictionary<string, string> row = boxID < 0 ? null : Sheets.Find("RandomBox", "RandomBoxID", boxID.ToString());
			if (row == null)
				return;
			double roll = s_random.NextDouble(), sum = 0;
			for (int n = 1; row.Str("RewardType_" + n).Length > 0; n++)
			{
				double prob;
				double.TryParse(row.Str("RewardProb_" + n, "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out prob);
				sum += prob;
				// The last reward takes what the probabilities leave.
				if (roll >= sum && row.Str("RewardType_" + (n + 1)).Length > 0)
					continue;
				int cnt = s_random.Next(row.Int("MinCnt_" + n, 1), row.Int("MaxCnt_" + n, 1) + 1);
				Rewards.Give(a, (byte)row.Int("RewardType_" + n), (short)row.Int("RewardID_" + n), cnt, drop, money);
				return;
			}
		}
	}
}

// Stand-in for the game server: boss raid and world raid requests (the boss raid party itself runs on BossServer).
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Boss raid plays left (BossServer takes one at each raid start) and the team set.</summary>
		public short RaidPlays = Raid.DailyPlays;
		public JArenaTeamInfo RaidTeam = new JArenaTeamInfo();
		/// <summary>World raid: plays left, plays bought, plays made, damage dealt and points donated.</summary>
		public short WorldRaidPlays = Raid.WorldRaidDailyPlays, WorldRaidBuys, WorldRaidPlayed;
		public long WorldRaidDamage, WorldRaidDonate;
	}

	/// <summary>
	/// Boss raid: the raids of the day are every Raid row (the party forms on BossServer). World
	/// raid: one raid shared by all accounts, a new one each stand-in day (Ranking, DAY_MINUTES;
	/// it starts again at the day turn, after its rank letters), whose phase turns with the day:
	/// donating (state 1) for its first DonateHours of 24, then open (state 2) to its end.
	/// Donations add points (gold and cubic by StaticInfo's units and points, materials by
	/// GroupBox WorldRaidDonatePoint) to the shared buff, up to WorldRaidBuff MaxDonate; an attack
	/// takes a play and adds its damage.
	/// Ranks are places by damage (world raid) and by points donated.
	/// </summary>
	public static class Raid
	{
		/// <summary>Plays a day (DictStatic's m_sRaidPlay and m_sWorldRaidPlayCnt; StaticInfo has no rows for them).</summary>
		public const short DailyPlays = 3;
		public const short WorldRaidDailyPlays = 2;
		/// <summary>World raid plays that can be bought (m_sWorldRaidEnterMaxBuy).</summary>
		public const short WorldRaidMaxBuys = 1;
		/// <summary>Hours of 24 of the stand-in's day spent donating before the world raid opens.</summary>
		public const int DonateHours = 8;
		/// <summary>The clock of the world raid's phases (tests may set it).</summary>
		public static Func<DateTime> Now = () => DateTime.Now;

		/// <summary>Points donated to the world raid buff (up to WorldRaidBuff MaxDonate) by everyone: the sum of the accounts' own, so kept with them.</summary>
		public static long TotalDonate
		{
			get
			{
				long sum = 0;
				foreach (Account a in Accounts.All)
					sum += a.WorldRaidDonate;
				List<Dictionary<string, string>> buff = Sheets.Rows("WorldRaidBuff");
				return Math.Min(sum, buff.Count > 0 ? buff[0].Int("MaxDonate", int.MaxValue) : int.MaxValue);
			}
		}

		/// <summary>Damage dealt to the world raid's boss by everyone: the sum of the accounts' own.</summary>
		public static long TotalDamage
		{
			get
			{
				long sum = 0;
				foreach (Account a in Accounts.All)
					sum += a.WorldRaidDamage;
				return sum;
			}
		}

		/// <summary>The phase at Now() and its seconds left, by the minutes since the stand-in's day began (days start every Ranking.DayMinutes).</summary>
		public static byte WorldRaidState(out int remainSec)
		{
			double day = Ranking.DayMinutes, open = day * DonateHours / 24;
			double into = ((Now() - Ranking.DayStart).TotalMinutes % day + day) % day;
			remainSec = (int)Math.Ceiling(((into < open ? open : day) - into) * 60);
			return (byte)(into < open ? JDict.EWorldRaidState.eDonate : JDict.EWorldRaidState.eOpen);
		}

		/// <summary>A new world raid at the stand-in's day turn (Ranking.TurnDay, after the rank letters): no damage, donations, buff or plays made yet.</summary>
		public static void NewDay()
		{
			foreach (Account a in Accounts.All)
				a.WorldRaidDamage = a.WorldRaidDonate = a.WorldRaidPlayed = 0;
		}

		public static int DamageRank(Account a)
		{
			if (a.WorldRaidDamage <= 0)
				return 0;
			int rank = 1;
			foreach (Account o in Accounts.All)
				if (o != a && (o.WorldRaidDamage > a.WorldRaidDamage || (o.WorldRaidDamage == a.WorldRaidDamage && o.UID < a.UID)))
					rank++;
			return rank;
		}

		static JWorldRaidInfo WorldInfo(Account a)
		{
			JWorldRaidInfo w = new JWorldRaidInfo();
			w.m_sPlayCnt = a.WorldRaidPlays;
			w.m_sBuyCnt = a.WorldRaidBuys;
			w.m_byState = WorldRaidState(out w.m_nRemainSec);
			w.m_nBuffID = 1;
			w.m_nRank = DamageRank(a);
			w.m_nDonate = a.WorldRaidDonate;
			return w;
		}

		/// <summary>The best donor, the best donating guild (its members' donations) and the totals.</summary>
		static JWorldRaidExtraInfo Extra()
		{
			JWorldRaidExtraInfo e = new JWorldRaidExtraInfo();
			Account best = null;
			foreach (Account o in Accounts.All)
				if (o.WorldRaidDonate > 0 && (best == null || o.WorldRaidDonate > best.WorldRaidDonate))
					best = o;
			if (best != null)
			{
				e.m_strNick = best.Nick;
				e.m_nExp = best.Data.m_nExp;
				e.m_sLeaderUnitID = best.Data.m_sUnitID;
				e.m_nDonate = best.WorldRaidDonate;
			}
			foreach (JGuildInfo g in Guild.Guilds.Values)
			{
				long donate = 0;
				foreach (Account o in Accounts.All)
					if (o.GuildUID == g.m_nGuildUID)
						donate += o.WorldRaidDonate;
				if (donate > e.m_nGuildDonate)
				{
					e.m_strGuildName = g.m_strGuildName;
					e.m_nGuildDonate = donate;
					e.m_byGuildLv = g.m_byGuildLv;
				}
			}
			e.m_nTotDamage = TotalDamage;
			e.m_nTotDonate = TotalDonate;
			return e;
		}

		/// <summary>
		/// BossList_REQ -> OnBossList_ACK (JNetClient.ChargeBossAcks.cs): the boss raid team, the raids of the
		/// day, plays left, plays bought, open (-1), the field buff draw, the world raid and its
		/// totals.
		/// </summary>
		[Handler(EEventID.eBossList_REQ)]
		static JError BossList(Call c)
		{
			List<short> raids = new List<short>();
			foreach (Dictionary<string, string> row in Sheets.Rows("Raid"))
				raids.Add((short)row.Int("RaidID"));
			c.Ack.Put(c.Account.RaidTeam)
				.Put(raids)
				.Put(c.Account.RaidPlays)
				.Put(c.Data.m_byBuyRaidPlayCnt)
				.Put(-1)
				.Put(Now().DayOfYear)
				.Put(WorldInfo(c.Account))
				.Put(Extra());
			return JError.eFRET_OK;
		}

		/// <summary>BossTeamSet_REQ (team) -> OnBossTeamSet_ACK: kept and echoed.</summary>
		[Handler(EEventID.eBossTeamSet_REQ)]
		static JError BossTeamSet(Call c)
		{
			JArenaTeamInfo team = new JArenaTeamInfo();
			c.Req.Get(ref team);
			c.Account.RaidTeam = team;
			c.Ack.Put(team);
			return JError.eFRET_OK;
		}

		/// <summary>BossPlayBuy_REQ -> OnBossPlayBuy_ACK: packs bought, plays left, pay type (cubic), the cubic left.</summary>
		[Handler(EEventID.eBossPlayBuy_REQ)]
		static JError BossPlayBuy(Call c)
		{
			JAccountInfo d = c.Data;
			int price = Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyRaidPlayCnt, d.m_byBuyRaidPlayCnt);
			if (d.m_byBuyRaidPlayCnt >= Shop.VIPCount(d, JDict.ERefreshBuyType.eBuyRaidPlayCnt) || d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			d.m_byBuyRaidPlayCnt++;
			c.Account.RaidPlays += DailyPlays;
			c.Ack.Put(d.m_byBuyRaidPlayCnt).Put(c.Account.RaidPlays).Put((byte)EMoneyType.eCubic).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>Donation points of one material (DictMgrCommon.GetWorldraidDonate's rule).</summary>
		static long DonatePoints(JRewardInfo m)
		{
			long points = 0;
			foreach (Dictionary<string, string> row in Sheets.Rows("GroupBox"))
				if (row.Bool("WorldRaidMaterial") && row.Int("RewardType") == m.m_byRewardType && row.Int("RewardID_1") == m.m_sRewardID)
					points += (long)row.Int("WorldRaidDonatePoint") * m.m_nRewardValue;
			if (m.m_byRewardType == (byte)EMoneyType.eGold)
				points += m.m_nRewardValue / Arena.Static("WorldRaidDonateUnit_Gold", 10000) * Arena.Static("WorldRaidDonatePoint_Gold", 10000);
			else if (m.m_byRewardType == (byte)EMoneyType.eCubic)
				points += m.m_nRewardValue / Arena.Static("WorldRaidDonateUnit_Cubic", 10) * Arena.Static("WorldRaidDonatePoint_Cubic", 20000);
			return points;
		}

		/// <summary>
		/// WorldRaidDonate_REQ (materials) -> OnWorldRaidDonate_ACK: the world raid's UID, the total
		/// donated, what changed (gold/cubic totals, consume items taken as negative counts, which the
		/// client adds to its stacks), the totals, my rank entry.
		/// Only while donating; the materials are taken from the account.
		/// </summary>
		[Handler(EEventID.eWorldRaidDonate_REQ)]
		static JError WorldRaidDonate(Call c)
		{
			List<JRewardInfo> materials = new List<JRewardInfo>();
			c.Req.Get(ref materials);
			int remain;
			if (WorldRaidState(out remain) != (byte)JDict.EWorldRaidState.eDonate)
				return JError.eFRET_FAILED;
			JAccountInfo d = c.Data;
			List<JResultInfo> changed = new List<JResultInfo>();
			long points = 0;
			foreach (JRewardInfo m in materials)
				if (m.m_nRewardValue > 0 && Rewards.Amount(c.Account, m.m_byRewardType, m.m_sRewardID) < m.m_nRewardValue)
					return JError.eFRET_FAILED;
			foreach (JRewardInfo m in materials)
			{
				if (m.m_nRewardValue <= 0)
					continue;
				if (m.m_byRewardType == (byte)EMoneyType.eGold)
				{
					if (d.m_nGold < m.m_nRewardValue)
						return JError.eFRET_FAILED;
					d.m_nGold -= m.m_nRewardValue;
					changed.Add(new JResultInfo { m_byRewardType = (byte)ERewardType.eMoney, m_nCurCount = d.m_nGold });
				}
				else if (m.m_byRewardType == (byte)EMoneyType.eCubic)
				{
					if (d.m_nCubic < m.m_nRewardValue)
						return JError.eFRET_FAILED;
					d.m_nCubic -= m.m_nRewardValue;
					changed.Add(new JResultInfo { m_byRewardType = (byte)ERewardType.eToken, m_nCurCount = d.m_nCubic });
				}
				else
				{
					JConsumeItemInfo item = null;
					foreach (JConsumeItemInfo ci in d.m_dictComsumeItem.Values)
						if (ci.m_sConsumeItemID == m.m_sRewardID)
							item = ci;
					if (item == null || item.m_nConsumeItemCnt < m.m_nRewardValue)
						return JError.eFRET_FAILED;
					item.m_nConsumeItemCnt -= m.m_nRewardValue;
					changed.Add(new JResultInfo { m_byRewardType = (byte)JConst.RewardType.eCONSUME_ITEM, m_nUID = item.m_nConsumeItemUID, m_sID = item.m_sConsumeItemID, m_nCurCount = -m.m_nRewardValue });
				}
				points += DonatePoints(m);
			}
			c.Account.WorldRaidDonate += points;

			JWorldRaidRankInfo me = RankEntry(c.Account);
			c.Ack.Put((long)Now().DayOfYear).Put(TotalDonate).Put(changed).Put(Extra()).Put(me);
			return JError.eFRET_OK;
		}

		/// <summary>WorldRaidStart_REQ -> OnWorldRaidStart_ACK (nothing to read): takes a play; only while the raid is open.</summary>
		[Handler(EEventID.eWorldRaidStart_REQ)]
		static JError WorldRaidStart(Call c)
		{
			int remain;
			if (WorldRaidState(out remain) != (byte)JDict.EWorldRaidState.eOpen || c.Account.WorldRaidPlays <= 0)
				return JError.eFRET_FAILED;
			c.Account.WorldRaidPlays--;
			c.Account.WorldRaidPlayed++;
			return JError.eFRET_OK;
		}

		/// <summary>WorldRaidFinish_REQ (damage) -> OnWorldRaidFinish_ACK: my damage in total.</summary>
		[Handler(EEventID.eWorldRaidFinish_REQ)]
		static JError WorldRaidFinish(Call c)
		{
			long damage = 0;
			c.Req.Get(ref damage);
			damage = Math.Max(0, damage);
			c.Account.WorldRaidDamage += damage;
			c.Ack.Put(c.Account.WorldRaidDamage);
			return JError.eFRET_OK;
		}

		static JWorldRaidRankInfo RankEntry(Account a)
		{
			return new JWorldRaidRankInfo { m_nAccountUID = a.UID, m_strNick = a.Nick, m_nAccountExp = a.Data.m_nExp, m_sLeaderUnitID = a.Data.m_sUnitID, m_sTotPlayCnt = a.WorldRaidPlayed, m_nRank = DamageRank(a), m_nDamage = a.WorldRaidDamage, m_nRankScore = a.WorldRaidDamage, m_nDonate = a.WorldRaidDonate };
		}

		/// <summary>WorldRaidRank_REQ (current or last) -> OnWorldRaidRank_ACK: everyone who dealt damage by rank, then my entry (one world raid is kept).</summary>
		[Handler(EEventID.eWorldRaidRank_REQ)]
		static JError WorldRaidRank(Call c)
		{
			bool cur = false;
			c.Req.Get(ref cur);
			List<JWorldRaidRankInfo> list = new List<JWorldRaidRankInfo>();
			foreach (Account a in Accounts.All)
				if (a.WorldRaidDamage > 0)
					list.Add(RankEntry(a));
			list.Sort((x, y) => x.m_nRank.CompareTo(y.m_nRank));
			c.Ack.Put(list).Put(RankEntry(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>WorldRaidDonateRank_REQ -> OnWorldRaidDonateRank_ACK: the donors, most first, and the totals.</summary>
		[Handler(EEventID.eWorldRaidDonateRank_REQ)]
		static JError WorldRaidDonateRank(Call c)
		{
			List<JWorldRaidDonateRankInfo> list = new List<JWorldRaidDonateRankInfo>();
			foreach (Account a in Accounts.All)
				if (a.WorldRaidDonate > 0)
					list.Add(new JWorldRaidDonateRankInfo { m_nAccountUID = a.UID, m_strNick = a.Nick, m_nAccountExp = a.Data.m_nExp, m_sLeaderUnitID = a.Data.m_sUnitID, m_nDonate = a.WorldRaidDonate });
			list.Sort((x, y) => y.m_nDonate.CompareTo(x.m_nDonate));
			c.Ack.Put(list).Put(Extra());
			return JError.eFRET_OK;
		}

		/// <summary>WorldRaidBuyPlayCnt_REQ -> OnWorldRaidBuyPlayCnt_ACK: pay type (cubic), plays recovered (1), the cubic left.</summary>
		[Handler(EEventID.eWorldRaidBuyPlayCnt_REQ)]
		static JError WorldRaidBuyPlayCnt(Call c)
		{
			Account a = c.Account;
			JAccountInfo d = c.Data;
			int price = Shop.RefreshPrice(JDict.ERefreshBuyType.eBuyWorldRaidPlayCnt, a.WorldRaidBuys);
			if (a.WorldRaidBuys >= WorldRaidMaxBuys || d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			a.WorldRaidBuys++;
			a.WorldRaidPlays++;
			c.Ack.Put((byte)EMoneyType.eCubic).Put(1).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}
	}
}

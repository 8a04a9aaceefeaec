// Stand-in for the game server: dimension (random box / summoning) requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Dimension
	{
		/// <summary>
		/// PremDimPullList_REQ -> OnPremDimPullList_ACK (JNetClient.ChargeBossAcks.cs): today's premium unit (the
		/// DimensionPremium row of the weekday: UnitID1) and the units whose pieces come with it (the
		/// other UnitIDs), no event, the premium pulls so far; the list is good until the day turns
		/// (PageDimension asks again when it runs out). PageDimension.Start reads the premium unit's
		/// row unguarded, so a unit is always named (DimPremPullUnitID without a row).
		/// </summary>
		[Handler(EEventID.ePremDimPullList_REQ)]
		static JError PremDimPullList(Call c)
		{
			Dictionary<string, string> row = Sheets.Find("DimensionPremium", "DayOfWee", ((int)DateTime.Now.DayOfWeek).ToString());
			short unit = (short)Units.Static("DimPremPullUnitID", 1);
			List<short> pieces = new List<short>();
			if (row != null)
			{
				unit = (short)row.Int("UnitID1", unit);
				for (int n = 2; row.Int("UnitID" + n, -1) > 0; n++)
					pieces.Add((short)row.Int("UnitID" + n));
			}
			c.Ack.Put(unit).Put(pieces).Put(false).Put(SecondsToMidnight()).Put(c.Account.PremiumPulls);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// DimensionPull_REQ (pull type = Dimension Index) -> OnDimensionPull_ACK (JNetClient.MineShopAcks.cs,
		/// JNetRobot.cs): a single gold pull is free while the free gold timer is out and StaticInfo
		/// DailyFreeGoldCnt pulls are left today (then FreeGoldCooltime minutes), a single cubic pull
		/// while the free cubic timer is out (then FreeCashCooltime minutes) (PageDimension.Purchase
		/// takes a free pull before a ticket); else a gacha ticket of the pull (consume item of its
		/// EConsumeItemType) is used when the account has one; else the row's Cost of its MoneyType is paid. Its RandomBoxID1 is opened Count1 times. Reply:
		/// the money's new total, what came out, the free pulls and timers, the used ticket's stack
		/// (JResultInfo, written over the client's), the premium pulls so far.
		/// </summary>
		[Handler(EEventID.eDimensionPull_REQ)]
		static JError DimensionPull(Call c)
		{
			byte type = 0;
			c.Req.Get(ref type);
			Dictionary<string, string> row = Sheets.Find("Dimension", "Index", type.ToString());
			if (row == null)
				return JError.eFRET_FAILED;
			Account a = c.Account;
			JAccountInfo d = c.Data;
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			short ticket = Ticket(d, type);
			DateTime now = DateTime.Now;
			JResultInfo used = new JResultInfo();
			if (type == 1 && now >= a.FreeGoldAt && d.m_byDailyFreeGoldPullCnt < Units.Static("DailyFreeGoldCnt", 0))
			{
				d.m_byDailyFreeGoldPullCnt++;
				a.FreeGoldAt = now.AddMinutes(Units.Static("FreeGoldCooltime", 0));
			}
			else if (type == 3 && now >= a.FreeCubicAt)
				a.FreeCubicAt = now.AddMinutes(Units.Static("FreeCashCooltime", 0));
			else if (ticket > 0)
			{
				Rewards.Pay(a, (byte)EMoneyType.eConsumeItem, ticket, 1, null);
				used = Units.Stack(a, JConst.RewardType.eCONSUME_ITEM, ticket);
			}
			else if (!Rewards.Pay(a, (byte)row.Int("MoneyType"), 0, row.Int("Cost"), money))
				return JError.eFRET_FAILED;
			if (type == 6 || type == 7)
				a.PremiumPulls++;
			FreeTimers(a);

			JDropInfo drop = new JDropInfo();
			for (int i = 0; i < row.Int("Count1"); i++)
				Items.OpenBox(a, (short)row.Int("RandomBoxID1"), drop);
			JMoneyInfo total = money.Count > 0 ? money[0] : new JMoneyInfo { m_byRewardType = (byte)row.Int("MoneyType"), m_nRewardValue = Rewards.Amount(a, (byte)row.Int("MoneyType"), 0) };
			c.Ack.Put(type).Put(total).Put(drop).Put(d.m_byDailyFreeGoldPullCnt)
				.Put(d.m_nFreeGoldRemainSec).Put(d.m_nFreeCubicRemainSec).Put(used).Put(d.m_bFreePremiumCubic)
				.Put(d.m_nFreePremiumCubicRemainSec).Put(a.PremiumPulls);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_random_buy_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>The consume item id of a gacha ticket of the pull that the account holds (0 = none).</summary>
		static short Ticket(JAccountInfo d, byte type)
		{
			JDict.EConsumeItemType kind;
			switch (type)
			{
				case 1: kind = JDict.EConsumeItemType.eGoldGacha; break;
				case 2: kind = JDict.EConsumeItemType.eGoldGacha10; break;
				case 3: kind = JDict.EConsumeItemType.eCubicGacha; break;
				case 4: kind = JDict.EConsumeItemType.eCubicGacha10; break;
				case 6: kind = JDict.EConsumeItemType.ePremiumCubicGacha; break;
				case 7: kind = JDict.EConsumeItemType.ePremiumCubicGacha10; break;
				default: return 0;
			}
			foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
				if (i.m_nConsumeItemCnt > 0 && Sheets.Find("ConsumeItem", "ConsumeItemID", i.m_sConsumeItemID.ToString()).Int("Type") == (int)kind)
					return i.m_sConsumeItemID;
			return 0;
		}

		/// <summary>The seconds until the free gold / cubic pulls are free again, as the account sends them (at login and after a pull).</summary>
		public static void FreeTimers(Account a)
		{
			a.Data.m_nFreeGoldRemainSec = Math.Max(0, (int)(a.FreeGoldAt - DateTime.Now).TotalSeconds);
			a.Data.m_nFreeCubicRemainSec = Math.Max(0, (int)(a.FreeCubicAt - DateTime.Now).TotalSeconds);
		}

		/// <summary>Seconds until the stand-in's day turns (Ranking.DayStart + DayMinutes; midnight by default).</summary>
		public static int SecondsToMidnight()
		{
			return (int)(Ranking.DayStart.AddMinutes(Ranking.DayMinutes) - DateTime.Now).TotalSeconds + 1;
		}
	}

	public partial class Account
	{
		/// <summary>When the free gold / cubic dimension pulls are free again (Dimension handlers).</summary>
		public DateTime FreeGoldAt, FreeCubicAt;
		/// <summary>Premium dimension pulls made (PageDimension's premium pull marks).</summary>
		public byte PremiumPulls;
	}
}

// Stand-in for the game server: selling, composing, decomposing and crafting items, opening random boxes and using consume items.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;
using UtilSys;

namespace Server
{
	static class Items
	{
		static readonly Random s_random = new Random();

		static Dictionary<string, string> ConsumeRow(short id)
		{
			return Sheets.Find("ConsumeItem", "ConsumeItemID", id.ToString());
		}

		/// <summary>The sell price of one (DictMgrCommon.GetSellPrice): Item SellPrice / PiecePrice, ConsumeItem SellPrice, StaticInfo UnitPieceSellPrice / SpiritStoneSellPrice (5000 when absent).</summary>
		static int SellPrice(byte type, short id)
		{
			Dictionary<string, string> row;
			switch ((EMoneyType)type)
			{
				case EMoneyType.eItem: row = Sheets.Find("Item", "ItemID", id.ToString()); return row != null ? row.Int("SellPrice") : 0;
				case EMoneyType.eItemPiece: row = Sheets.Find("Item", "ItemID", id.ToString()); return row != null ? row.Int("PiecePrice") : 0;
				case EMoneyType.eConsumeItem: row = ConsumeRow(id); return row != null ? row.Int("SellPrice") : 0;
				case EMoneyType.eUnitPiece: return Units.Static("UnitPieceSellPrice", 5000);
				case EMoneyType.eSpiritStone: return Units.Static("SpiritStoneSellPrice", 5000);
			}
			return 0;
		}

		/// <summary>ItemSell_REQ (id, type = EMoneyType, count) -> OnItemSell_ACK: the stack's new count and the new gold total.</summary>
		[Handler(EEventID.eItemSell_REQ)]
		static JError ItemSell(Call c)
		{
			short id = 0; byte type = 0; int cnt = 0;
			c.Req.Get(ref id).Get(ref type).Get(ref cnt);
			int price = SellPrice(type, id);
			if (cnt <= 0 || price <= 0 || !Rewards.Pay(c.Account, type, id, cnt, null))
				return JError.eFRET_FAILED;
			c.Data.m_nGold += price * cnt;
			c.Ack.Put(Units.Stack(c.Account, (JConst.RewardType)type, id)).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>RandomBoxUse_REQ (consume item id, count) -> OnRandomBoxUse_ACK: a random box item (ConsumeItem Value = RandomBox id) opened count times; what came out and the box stack.</summary>
		[Handler(EEventID.eRandomBoxUse_REQ)]
		static JError RandomBoxUse(Call c)
		{
			short id = 0; int cnt = 0;
			c.Req.Get(ref id).Get(ref cnt);
			Dictionary<string, string> row = ConsumeRow(id);
			if (row == null || row.Int("Type") != (int)EConsumeItemType.eRandomBox || cnt <= 0
				|| !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, id, cnt, null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			for (int i = 0; i < cnt; i++)
				OpenBox(c.Account, (short)row.Int("Value"), drop);
			c.Ack.Put(drop).Put(Units.Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, id));
			return JError.eFRET_OK;
		}

		/// <summary>One pull of a RandomBox row: a reward by RewardProb_n, count MinCnt_n..MaxCnt_n (type = EMoneyType; 1 = a unit).</summary>
		public static void OpenBox(Account a, short boxID, JDropInfo drop)
		{
			Dictionary<string, string> row = Sheets.Find("RandomBox", "RandomBoxID", boxID.ToString());
			if (row == null)
				return;
			double roll = s_random.NextDouble(), sum = 0;
			int last = 0;
			for (int n = 1; row.Str("RewardType_" + n).Length > 0; n++)
				last = n;
			for (int n = 1; n <= last; n++)
			{
				sum += double.Parse(row.Str("RewardProb_" + n, "0"), System.Globalization.CultureInfo.InvariantCulture);
				if (roll >= sum && n < last)
					continue;
				int count = s_random.Next(row.Int("MinCnt_" + n, 1), row.Int("MaxCnt_" + n, 1) + 1);
				Rewards.Give(a, (byte)row.Int("RewardType_" + n), (short)row.Int("RewardID_" + n), count, drop, null);
				return;
			}
		}

		/// <summary>ItemCompose_REQ (item id) -> OnItemCompose_ACK: CompReqPieceCnt pieces and CompReqGold make one item (CompPiece rows); the gold, no other material, the piece stack and the item stack.</summary>
		[Handler(EEventID.eItemCompose_REQ)]
		static JError ItemCompose(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> row = Sheets.Find("Item", "ItemID", id.ToString());
			if (row == null || !row.Bool("CompPiece") || c.Data.m_nGold < row.Int("CompReqGold")
				|| !Rewards.Pay(c.Account, (byte)EMoneyType.eItemPiece, id, row.Int("CompReqPieceCnt"), null))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= row.Int("CompReqGold");
			JDropInfo drop = new JDropInfo();
			Rewards.Give(c.Account, (byte)EMoneyType.eItem, id, 1, drop, null);
			JResultInfo piece = Units.Stack(c.Account, JConst.RewardType.eITEM_PIECE, id);
			c.Ack.Put(c.Data.m_nGold).Put(new List<JItemInfo>())
				.Put(new JItemPieceInfo { m_nItemPieceUID = piece.m_nUID, m_sItemPieceID = id, m_nItemPieceCnt = piece.m_nCurCount })
				.Put(drop.m_listItemInfo[0]);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Decompose_REQ (JRewardInfo: type, id, count) -> OnDecompose_ACK: each one decomposed
		/// opens the random box of its Decompose row (same type, ItemID or -1 for any, the item's
		/// Grade); the stack left before what came out (the client sets it, then adds that), what
		/// came out, no rare drop.
		/// </summary>
		[Handler(EEventID.eDecompose_REQ)]
		static JError Decompose(Call c)
		{
			JRewardInfo what = new JRewardInfo();
			c.Req.Get(ref what);
			short id = what.m_sRewardID;
			int grade = 0;
			Dictionary<string, string> item = (EMoneyType)what.m_byRewardType == EMoneyType.eConsumeItem ? ConsumeRow(id)
				: (EMoneyType)what.m_byRewardType == EMoneyType.eItem || (EMoneyType)what.m_byRewardType == EMoneyType.eItemPiece ? Sheets.Find("Item", "ItemID", id.ToString()) : null;
			if (item != null)
				grade = item.Int("Grade");
			Dictionary<string, string> rule = null;
			foreach (Dictionary<string, string> r in Sheets.FindAll("Decompose", "Type", what.m_byRewardType.ToString()))
				if ((r.Int("ItemID") == id || r.Int("ItemID") == -1) && (r.Int("Grade", -1) == grade || r.Int("Grade", -1) == -1))
				{
					rule = r;
					break;
				}
			if (rule == null || what.m_nRewardValue <= 0 || !Rewards.Pay(c.Account, what.m_byRewardType, id, what.m_nRewardValue, null))
				return JError.eFRET_FAILED;
			JResultInfo left = Units.Stack(c.Account, (JConst.RewardType)what.m_byRewardType, id);
			JDropInfo drop = new JDropInfo();
			for (int i = 0; i < what.m_nRewardValue; i++)
				OpenBox(c.Account, (short)rule.Int("RandomBoxID"), drop);
			c.Ack.Put(left).Put(drop).Put(new JDropInfo());
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Making_REQ (recipe, assist item, assist count, times) -> OnMaking_ACK: the Making row's
		/// DemandType/ID/Cnt n (times over) make ResultCnt of the result each time, with chance
		/// Prob (the data holds no assist item); the materials' new totals, what was made, the
		/// times and how many succeeded (PageAnimMakingItem.SetInfo shows successes and failures).
		/// </summary>
		[Handler(EEventID.eMaking_REQ)]
		static JError Making(Call c)
		{
			short uid = 0, assistID = 0; int assistCnt = 0, times = 0;
			c.Req.Get(ref uid).Get(ref assistID).Get(ref assistCnt).Get(ref times);
			Dictionary<string, string> row = Sheets.Find("Making", "MakingUID", uid.ToString());
			if (row == null || times <= 0)
				return JError.eFRET_FAILED;
			short done;
			c.Data.m_dictMakingTimesLimitInfo.TryGetValue(uid, out done);
			if (row.Int("TimesLimitType") != 0 && done + times > row.Int("TimesLimit"))
				return JError.eFRET_FAILED;
			for (int n = 1; row.Str("DemandType" + n).Length > 0; n++)
				if (Rewards.Amount(c.Account, (byte)row.Int("DemandType" + n), (short)row.Int("DemandID" + n)) < row.Int("DemandCnt" + n) * times)
					return JError.eFRET_FAILED;
			List<JResultInfo> mats = new List<JResultInfo>();
			for (int n = 1; row.Str("DemandType" + n).Length > 0; n++)
			{
				byte type = (byte)row.Int("DemandType" + n);
				short id = (short)row.Int("DemandID" + n);
				Rewards.Pay(c.Account, type, id, row.Int("DemandCnt" + n) * times, null);
				JResultInfo m = Rewards.IsMoney(type) ? new JResultInfo { m_byRewardType = type, m_sID = id, m_nCurCount = Rewards.Amount(c.Account, type, id) }
					: Units.Stack(c.Account, (JConst.RewardType)type, id);
				mats.Add(m);
			}
			double prob = double.Parse(row.Str("Prob", "1"), System.Globalization.CultureInfo.InvariantCulture);
			JDropInfo drop = new JDropInfo();
			int made = 0;
			for (int i = 0; i < times; i++)
				if (s_random.NextDouble() < prob)
				{
					Rewards.Give(c.Account, (byte)row.Int("ResultType"), (short)row.Int("ResultID"), row.Int("ResultCnt", 1), drop, null);
					made++;
				}
			if (row.Int("TimesLimitType") != 0)
				c.Data.m_dictMakingTimesLimitInfo[uid] = (short)(done + times);
			c.Ack.Put(uid).Put(mats).Put(drop).Put(times).Put(made);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ConsumeItemAccountLvUp_REQ (item id) -> OnConsumeItemAccountLvUp_ACK: an account level-up
		/// book (Value = the level it brings) sets the account's exp to the start of that level
		/// when the account is below it; the bonus gogi of each level gained (AccountLevel
		/// BonusGogi) is added.
		/// </summary>
		[Handler(EEventID.eConsumeItemAccountLvUp_REQ)]
		static JError ConsumeItemAccountLvUp(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> row = ConsumeRow(id);
			if (row == null || row.Int("Type") != (int)EConsumeItemType.eAccountLvUp)
				return JError.eFRET_FAILED;
			int before = Units.AccountLevel(c.Account);
			int target = row.Int("Value");
			if (before >= target || !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, id, 1, null))
				return JError.eFRET_FAILED;
			c.Data.m_nExp = Math.Max(c.Data.m_nExp, Units.TotalExp("AccountLevel", target - 1));
			for (int lv = before; lv < Units.AccountLevel(c.Account); lv++)
			{
				Dictionary<string, string> lvRow = Sheets.Find("AccountLevel", "Level", lv.ToString());
				if (lvRow != null)
					c.Data.m_sGogi += (short)lvRow.Int("BonusGogi");
			}
			JAccountExpGogiInfo info = new JAccountExpGogiInfo();
			info.m_nAccountExp = c.Data.m_nExp;
			info.m_sGogi = c.Data.m_sGogi;
			c.Ack.Put(true).Put(info).Put(c.Data.m_nUserDonatePoint).Put(Units.Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, id));
			return JError.eFRET_OK;
		}

		/// <summary>ConsumeItemAbilityUp_REQ (unit UID, book id) -> OnConsumeItemAbilityUp_ACK: a STR/DEX/WIS book adds its Value to that stat of the unit (BaseStatType 1/2/3); the unit's book stats and the stack.</summary>
		[Handler(EEventID.eConsumeItemAbilityUp_REQ)]
		static JError ConsumeItemAbilityUp(Call c)
		{
			long uid = 0; short id = 0;
			c.Req.Get(ref uid).Get(ref id);
			JUnitInfo u = Units.Unit(c, uid);
			Dictionary<string, string> row = ConsumeRow(id);
			if (u == null || row == null)
				return JError.eFRET_FAILED;
			byte stat;
			switch ((EConsumeItemType)row.Int("Type"))
			{
				case EConsumeItemType.eSTRBook: stat = 1; break;
				case EConsumeItemType.eDEXBook: stat = 2; break;
				case EConsumeItemType.eWISBook: stat = 3; break;
				default: return JError.eFRET_FAILED;
			}
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, id, 1, null))
				return JError.eFRET_FAILED;
			JShort have;
			short cur = u.m_dictAbilityBook.TryGetValue(stat, out have) ? (short)have : (short)0;
			u.m_dictAbilityBook[stat] = (short)(cur + row.Int("Value"));
			c.Ack.Put(uid).Put(u.m_dictAbilityBook).Put(Units.Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, id));
			return JError.eFRET_OK;
		}

		/// <summary>ConsumeItemEquipPromotionUp_REQ (unit UID, equip id, item id) -> OnConsumeItemEquipPromotionUp_ACK: an equipment promotion item raises the piece one step (EquipEvo) without materials.</summary>
		[Handler(EEventID.eConsumeItemEquipPromotionUp_REQ)]
		static JError ConsumeItemEquipPromotionUp(Call c)
		{
			long uid = 0; short equipID = 0, id = 0;
			c.Req.Get(ref uid).Get(ref equipID).Get(ref id);
			JUnitInfo u = Units.Unit(c, uid);
			Dictionary<string, string> row = ConsumeRow(id);
			Dictionary<string, string> equip = Sheets.Find("Equip", "EquipID", equipID.ToString());
			JEquipmentInfo e;
			if (u == null || row == null || row.Int("Type") != (int)EConsumeItemType.eEquipPromotion || equip == null
				|| !u.m_dictEquipment.TryGetValue((byte)equip.Int("EquipIndex"), out e)
				|| Sheets.Find("EquipEvo", "EvoStep", ((byte)e.m_byUpgStep + 1).ToString()) == null
				|| !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, id, 1, null))
				return JError.eFRET_FAILED;
			e.m_byUpgStep = (byte)((byte)e.m_byUpgStep + 1);
			c.Ack.Put(uid).Put((short)(byte)e.m_byIdx).Put(e).Put(Units.Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, id));
			return JError.eFRET_OK;
		}
	}
}

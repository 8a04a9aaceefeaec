// Stand-in for the game server: a new account's units and items, unit level (exp potions), grade, promotion, skills and equipment upgrades (units and training job).
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;
using UtilSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>When the next skill point comes back (one per SkillPointCooltime minutes while below MaxSkillPoint).</summary>
		public DateTime SkillPointAt;
		/// <summary>Each unit's last training result (base stat 1..3 -> value), kept until it is saved.</summary>
		public Dictionary<long, Dictionary<JByte, JShort>> TrainingResult = new Dictionary<long, Dictionary<JByte, JShort>>();
	}

	static class Units
	{
		static Units()
		{
			Rewards.NewUnit = NewUnit;
		}

		/// <summary>
		/// What a new account holds (Accounts.Create): the three default units (StaticInfo
		/// DefaultUnitID_1..3), full skill points, and a few of the items the unit and inventory
		/// pages use: exp potions, a promotion material and its pieces, training stones and
		/// tickets, a random box and an account level-up book.
		/// </summary>
		public static void GiveStart(Account a)
		{
			JAccountInfo d = a.Data;
			for (int i = 1; i <= 3; i++)
			{
				short id = (short)Static("DefaultUnitID_" + i, -1);
				JUnitInfo u = id > 0 ? NewUnit(a, id) : null;
				if (u != null)
					d.m_dictUnit[u.m_nUnitUID] = u;
			}
			foreach (JUnitInfo u in d.m_dictUnit.Values)
			{
				d.m_sUnitID = u.m_sUnitID;
				break;
			}
			d.m_nSkillPoint = Static("MaxSkillPoint", 10);

			JDropInfo drop = new JDropInfo();
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 2, 20, drop, null);		// exp potion
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 3, 10, drop, null);		// training stone
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 4, 5, drop, null);		// training ticket
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 26, 2, drop, null);		// random box
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 27, 1, drop, null);		// account level-up book
			Rewards.Give(a, (byte)EMoneyType.eItem, 1, 3, drop, null);				// promotion material
			Rewards.Give(a, (byte)EMoneyType.eItemPiece, 1, 10, drop, null);
		}

		/// <summary>A unit of id as it is first got: its table's create grade, first promotion step, level 1, every skill at level 1, the equipment of the unit at level 1 step 1.</summary>
		public static JUnitInfo NewUnit(Account a, short id)
		{
			Dictionary<string, string> row = Sheets.Find("Unit", "UnitID", id.ToString());
			if (row == null)
				return null;
			JUnitInfo u = new JUnitInfo();
			u.m_nUnitUID = Rewards.NewUID(a);
			u.m_sUnitID = id;
			u.m_nUnitExp = 0;
			u.m_byUnitGrade = (byte)row.Int("CreateGrade", 1);
			u.m_byUpgStep = (byte)1;
			u.m_byAwakenGrade = (byte)0;
			// Training starts at its first step with the three base stats (STR, DEX, WIS) at 0.
			u.m_byTrainingStep = 1;
			for (byte stat = 1; stat <= 3; stat++)
				u.m_dictTrainingStatVal[stat] = (short)0;
			for (int n = 1; row.Int("Skill" + n, -1) > 0; n++)
				u.m_listSkillLv.Add((byte)1);
			foreach (Dictionary<string, string> eq in Sheets.FindAll("Equip", "UnitID", id.ToString()))
			{
				JEquipmentInfo e = new JEquipmentInfo();
				e.m_byIdx = (byte)eq.Int("EquipIndex");
				e.m_byLv = (byte)1;
				e.m_byUpgStep = (byte)1;
				u.m_dictEquipment[(byte)e.m_byIdx] = e;
			}
			return u;
		}

		// ------------------------------------------------------------------ helpers

		public static int Static(string type, int def)
		{
			Dictionary<string, string> row = Sheets.Find("StaticInfo", "Type", type);
			return row != null ? row.Int("Value", def) : def;
		}

		public static int UnitLevel(int exp) { return BattleRewards.Level("UnitLevel", exp); }
		public static int AccountLevel(Account a) { return BattleRewards.Level("AccountLevel", a.Data.m_nExp); }

		/// <summary>The exp that ends level lv in a level sheet (0 below level 1; the last row's past the end).</summary>
		public static int TotalExp(string sheet, int lv)
		{
			int last = 0;
			foreach (Dictionary<string, string> row in Sheets.Rows(sheet))
			{
				if (row.Str("Release", "True") != "True")
					continue;
				if (row.Int("Level") == lv)
					return row.Int("TotalExp");
				last = row.Int("TotalExp");
			}
			return lv < 1 ? 0 : last;
		}

		public static JUnitInfo Unit(Call c, long uid)
		{
			JUnitInfo u;
			return c.Data.m_dictUnit.TryGetValue(uid, out u) ? u : null;
		}

		/// <summary>The new count of the stack of an item id (JResultInfo, for InsertItem(.., true)); type = JConst.RewardType.</summary>
		public static JResultInfo Stack(Account a, JConst.RewardType type, short id)
		{
			JAccountInfo d = a.Data;
			JResultInfo r = new JResultInfo();
			r.m_byRewardType = (byte)type;
			r.m_sID = id;
			switch (type)
			{
				case JConst.RewardType.eCONSUME_ITEM:
					foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values) if (i.m_sConsumeItemID == id) { r.m_nUID = i.m_nConsumeItemUID; r.m_nCurCount = i.m_nConsumeItemCnt; }
					break;
				case JConst.RewardType.eITEM:
					foreach (JItemInfo i in d.m_dictItem.Values) if (i.m_sItemID == id) { r.m_nUID = i.m_nItemUID; r.m_nCurCount = i.m_nItemCnt; }
					break;
				case JConst.RewardType.eITEM_PIECE:
					foreach (JItemPieceInfo i in d.m_dictItemPiece.Values) if (i.m_sItemPieceID == id) { r.m_nUID = i.m_nItemPieceUID; r.m_nCurCount = i.m_nItemPieceCnt; }
					break;
				case JConst.RewardType.eUNIT_PIECE:
					foreach (JUnitPieceInfo i in d.m_dictUnitPiece.Values) if (i.m_sUnitPieceID == id) { r.m_nUID = i.m_nUnitPieceUID; r.m_nCurCount = i.m_nUnitPieceCnt; }
					break;
				case JConst.RewardType.eSPIRIT_STONE:
					foreach (JSpiritStoneInfo i in d.m_dictSpiritStone.Values) if (i.m_sSpiritStoneID == id) { r.m_nUID = i.m_nSpiritStoneUID; r.m_nCurCount = i.m_nSpiritStoneCnt; }
					break;
			}
			return r;
		}

		/// <summary>The unit piece stack of a unit id (a new empty one when the account has none).</summary>
		static JUnitPieceInfo PieceStack(Account a, short unitID)
		{
			foreach (JUnitPieceInfo p in a.Data.m_dictUnitPiece.Values)
				if (p.m_sUnitPieceID == unitID)
					return new JUnitPieceInfo(p);
			return new JUnitPieceInfo { m_nUnitPieceUID = -1, m_sUnitPieceID = unitID, m_nUnitPieceCnt = 0 };
		}

		static bool PayGold(Call c, int gold)
		{
			if (c.Data.m_nGold < gold)
				return false;
			c.Data.m_nGold -= gold;
			return true;
		}

		/// <summary>Skill points come back one per SkillPointCooltime minutes up to MaxSkillPoint; the seconds to the next one (0 when full).</summary>
		static int RefillSkillPoints(Account a)
		{
			JAccountInfo d = a.Data;
			int max = Static("MaxSkillPoint", 10);
			TimeSpan step = TimeSpan.FromMinutes(Static("SkillPointCooltime", 5));
			DateTime now = DateTime.Now;
			while (d.m_nSkillPoint < max && a.SkillPointAt != default(DateTime) && now >= a.SkillPointAt)
			{
				d.m_nSkillPoint++;
				a.SkillPointAt += step;
			}
			if (d.m_nSkillPoint >= max)
			{
				a.SkillPointAt = default(DateTime);
				return 0;
			}
			if (a.SkillPointAt == default(DateTime))
				a.SkillPointAt = now + step;
			return Math.Max(0, (int)(a.SkillPointAt - now).TotalSeconds);
		}

		// ------------------------------------------------------------------ unit level, grade, promotion

		/// <summary>
		/// UnitExpPotion_REQ (unit UID, potion id, count) -> OnUnitExpPotion_ACK: the potions' exp
		/// (ConsumeItem Value each) goes to the unit, which stops one short of the end of the
		/// account's level (as UnitListElt caps it); the unit's new exp and the potion stack.
		/// </summary>
		[Handler(EEventID.eUnitExpPotion_REQ)]
		static JError UnitExpPotion(Call c)
		{
			long uid = 0; short itemID = 0; int cnt = 0;
			c.Req.Get(ref uid).Get(ref itemID).Get(ref cnt);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> item = Sheets.Find("ConsumeItem", "ConsumeItemID", itemID.ToString());
			if (u == null || item == null || item.Int("Type") != (int)EConsumeItemType.eExp || cnt <= 0)
				return JError.eFRET_FAILED;
			int cap = TotalExp("UnitLevel", AccountLevel(c.Account)) - 1;
			if ((int)u.m_nUnitExp >= cap)
				return JError.eFRET_FAILED;
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, itemID, cnt, null))
				return JError.eFRET_FAILED;
			u.m_nUnitExp = Math.Min(cap, (int)u.m_nUnitExp + item.Int("Value") * cnt);

			c.Ack.Put(new Dictionary<long, int> { { uid, (int)u.m_nUnitExp } })
				.Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, itemID));
			return JError.eFRET_OK;
		}

		/// <summary>UnitGrowth_REQ -> OnUnitGrowth_ACK: the grade goes up for the UnitGrade row of the current grade (its pieces of the unit and gold).</summary>
		[Handler(EEventID.eUnitGrowth_REQ)]
		static JError UnitGrowth(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (u == null)
				return JError.eFRET_FAILED;
			byte grade = (byte)u.m_byUnitGrade;
			Dictionary<string, string> row = Sheets.Find("UnitGrade", "Grade", grade.ToString());
			if (row == null || Sheets.Find("UnitGrade", "Grade", (grade + 1).ToString()) == null)
				return JError.eFRET_FAILED;
			short unitID = (short)u.m_sUnitID;
			if (Rewards.Amount(c.Account, (byte)EMoneyType.eUnitPiece, unitID) < row.Int("ReqPieceCnt") || c.Data.m_nGold < row.Int("ReqGold"))
				return JError.eFRET_FAILED;
			Rewards.Pay(c.Account, (byte)EMoneyType.eUnitPiece, unitID, row.Int("ReqPieceCnt"), null);
			PayGold(c, row.Int("ReqGold"));
			u.m_byUnitGrade = (byte)(grade + 1);

			c.Ack.Put(c.Data.m_nGold).Put(uid).Put((byte)u.m_byUnitGrade).Put(PieceStack(c.Account, unitID));
			return JError.eFRET_OK;
		}

		/// <summary>UnitPromotion_REQ -> OneUnitPromotion_ACK: the next UnitPromotion step, when the unit has its DemandLv, for its DemandGold.</summary>
		[Handler(EEventID.eUnitPromotion_REQ)]
		static JError UnitPromotion(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (u == null)
				return JError.eFRET_FAILED;
			Dictionary<string, string> next = Sheets.Find("UnitPromotion", "UpgStep", ((byte)u.m_byUpgStep + 1).ToString());
			if (next == null || UnitLevel(u.m_nUnitExp) < next.Int("DemandLv") || !PayGold(c, next.Int("DemandGold")))
				return JError.eFRET_FAILED;
			u.m_byUpgStep = (byte)next.Int("UpgStep");
			// The skills the new step opens start at level 1.
			Dictionary<string, string> unit = Sheets.Find("Unit", "UnitID", ((short)u.m_sUnitID).ToString());
			for (int n = u.m_listSkillLv.Count + 1; unit != null && n <= next.Int("SkillCnt") && unit.Int("Skill" + n, -1) > 0; n++)
				u.m_listSkillLv.Add((byte)1);

			c.Ack.Put(uid).Put((byte)u.m_byUpgStep).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>UnitCreate_REQ (unit id) -> OnUnitCreate_ACK: a unit not owned yet, made of its pieces (UnitGrade row of grade CreateGrade - 1's total, at least one row's).</summary>
		[Handler(EEventID.eUnitCreate_REQ)]
		static JError UnitCreate(Call c)
		{
			short unitID = 0;
			c.Req.Get(ref unitID);
			foreach (JUnitInfo have in c.Data.m_dictUnit.Values)
				if (have.m_sUnitID == unitID)
					return JError.eFRET_FAILED;
			Dictionary<string, string> unit = Sheets.Find("Unit", "UnitID", unitID.ToString());
			if (unit == null)
				return JError.eFRET_FAILED;
			// PageUnitList asks for GetUnitPieceCount_Max(CreateGrade - 1) pieces (at least 1).
			Dictionary<string, string> grade = Sheets.Find("UnitGrade", "Grade", (unit.Int("CreateGrade", 1) - 1).ToString());
			int need = Math.Max(1, grade != null ? grade.Int("TotReqPieceCnt") : 0);
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eUnitPiece, unitID, need, null))
				return JError.eFRET_FAILED;
			JUnitInfo u = NewUnit(c.Account, unitID);
			c.Data.m_dictUnit[u.m_nUnitUID] = u;

			c.Ack.Put(u).Put(PieceStack(c.Account, unitID));
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ skills

		/// <summary>
		/// Skill_LevelUp_REQ (unit UID, skill id) -> OneSkill_LevelUp_ACK: one skill point and the
		/// UnitSkillLevel gold of the next level (column Index = the skill's place) raise a skill
		/// the unit's promotion step has opened, up to the unit's level.
		/// </summary>
		[Handler(EEventID.eSkill_LevelUp_REQ)]
		static JError SkillLevelUp(Call c)
		{
			long uid = 0; short skillID = 0;
			c.Req.Get(ref uid).Get(ref skillID);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> unit = u != null ? Sheets.Find("Unit", "UnitID", ((short)u.m_sUnitID).ToString()) : null;
			if (unit == null)
				return JError.eFRET_FAILED;
			int idx = -1;
			for (int n = 1; unit.Int("Skill" + n, -1) > 0; n++)
				if (unit.Int("Skill" + n) == skillID)
					idx = n - 1;
			Dictionary<string, string> step = Sheets.Find("UnitPromotion", "UpgStep", ((byte)u.m_byUpgStep).ToString());
			if (idx < 0 || idx >= u.m_listSkillLv.Count || step == null || idx >= step.Int("SkillCnt"))
				return JError.eFRET_FAILED;
			int lv = (byte)u.m_listSkillLv[idx];
			Dictionary<string, string> cost = Sheets.Find("UnitSkillLevel", "Level", (lv + 1).ToString());
			RefillSkillPoints(c.Account);
			if (cost == null || lv >= UnitLevel(u.m_nUnitExp) || c.Data.m_nSkillPoint <= 0 || !PayGold(c, cost.Int("Index" + (idx + 1))))
				return JError.eFRET_FAILED;
			u.m_listSkillLv[idx] = (byte)(lv + 1);
			c.Data.m_nSkillPoint--;
			int remain = RefillSkillPoints(c.Account);

			c.Ack.Put(uid).Put((short)u.m_sUnitID).Put((byte)idx).Put(c.Data.m_nSkillPoint).Put(c.Data.m_nGold).Put(remain);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_skill_level_up_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>SkillPointBuy_REQ -> OnSkillPointBuy_ACK: MaxSkillPoint points for the VIP refresh price in cubic, as many times a day as the VIP step allows.</summary>
		[Handler(EEventID.eSkillPointBuy_REQ)]
		static JError SkillPointBuy(Call c)
		{
			JAccountInfo d = c.Data;
			byte count = d.m_byBuySkillPointCnt;
			if (count >= Shop.VIPCount(d, ERefreshBuyType.eBuySkillPointCnt))
				return JError.eFRET_FAILED;
			int price = Shop.RefreshPrice(ERefreshBuyType.eBuySkillPointCnt, count);
			if (d.m_nCubic < price)
				return JError.eFRET_FAILED;
			d.m_nCubic -= price;
			d.m_byBuySkillPointCnt = (byte)(count + 1);
			RefillSkillPoints(c.Account);
			d.m_nSkillPoint += Static("MaxSkillPoint", 10);
			RefillSkillPoints(c.Account);

			c.Ack.Put(d.m_byBuySkillPointCnt).Put(d.m_nSkillPoint).Put((byte)EMoneyType.eCubic).Put(d.m_nCubic);
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ equipment

		/// <summary>Raises one piece of equipment up to level target (never past the unit's level) while the gold lasts (EquipLevel ReqGold of each new level); true if it rose.</summary>
		static bool EquipLevelUp(Call c, JUnitInfo u, JEquipmentInfo e, int target)
		{
			target = Math.Min(target, UnitLevel(u.m_nUnitExp));
			bool up = false;
			while ((byte)e.m_byLv < target)
			{
				Dictionary<string, string> row = Sheets.Find("EquipLevel", "Lv", ((byte)e.m_byLv + 1).ToString());
				if (row == null || !PayGold(c, row.Int("ReqGold")))
					break;
				e.m_byLv = (byte)((byte)e.m_byLv + 1);
				up = true;
			}
			return up;
		}

		static JEquipmentInfo Equip(JUnitInfo u, byte idx)
		{
			JEquipmentInfo e;
			return u != null && u.m_dictEquipment.TryGetValue(idx, out e) ? e : null;
		}

		/// <summary>EquipItemLvUp_REQ (unit UID, slot) -> OnEquipItemLvUp_ACK: one level.</summary>
		[Handler(EEventID.eEquipItemLvUp_REQ)]
		static JError EquipItemLvUp(Call c)
		{
			long uid = 0; byte idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			JUnitInfo u = Unit(c, uid);
			JEquipmentInfo e = Equip(u, idx);
			if (e == null || !EquipLevelUp(c, u, e, (byte)e.m_byLv + 1))
				return JError.eFRET_FAILED;
			c.Ack.Put(uid).Put(c.Data.m_nGold).Put(e);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_equip_updgrade_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>EquipItemLvUpMax_REQ (unit UID, slot) -> OnEquipItemLvUpMax_ACK: up to the unit's level, as far as the gold goes.</summary>
		[Handler(EEventID.eEquipItemLvUpMax_REQ)]
		static JError EquipItemLvUpMax(Call c)
		{
			long uid = 0; byte idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			JUnitInfo u = Unit(c, uid);
			JEquipmentInfo e = Equip(u, idx);
			if (e == null || !EquipLevelUp(c, u, e, int.MaxValue))
				return JError.eFRET_FAILED;
			c.Ack.Put(uid).Put(c.Data.m_nGold).Put(e);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_equip_updgrade_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>EquipItemLvUpMaxFull_REQ (unit UID) -> OnEquipItemLvUpMaxFull_ACK: every piece up to the unit's level, slot by slot; the pieces that rose.</summary>
		[Handler(EEventID.eEquipItemLvUpMaxFull_REQ)]
		static JError EquipItemLvUpMaxFull(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (u == null)
				return JError.eFRET_FAILED;
			Dictionary<byte, JEquipmentInfo> ups = new Dictionary<byte, JEquipmentInfo>();
			List<byte> slots = new List<byte>(u.m_dictEquipment.Keys);
			slots.Sort();
			foreach (byte idx in slots)
				if (EquipLevelUp(c, u, u.m_dictEquipment[idx], int.MaxValue))
					ups[idx] = u.m_dictEquipment[idx];
			if (ups.Count == 0)
				return JError.eFRET_FAILED;
			c.Ack.Put(uid).Put(c.Data.m_nGold).Put(ups);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_equip_updgrade_count, 1);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// EquipPromotion_REQ (unit UID, equip id) -> OneEquipPromotion_ACK: the next step of a piece
		/// not above the unit's own step, for the CompExpression of the Equip row's EvoID(step)
		/// (its items and gold); the used items' stacks go back.
		/// </summary>
		[Handler(EEventID.eEquipPromotion_REQ)]
		static JError EquipPromotion(Call c)
		{
			long uid = 0; short equipID = 0;
			c.Req.Get(ref uid).Get(ref equipID);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> row = Sheets.Find("Equip", "EquipID", equipID.ToString());
			if (u == null || row == null || row.Int("UnitID") != (short)u.m_sUnitID)
				return JError.eFRET_FAILED;
			JEquipmentInfo e = Equip(u, (byte)row.Int("EquipIndex"));
			if (e == null || (byte)e.m_byUpgStep > (byte)u.m_byUpgStep)
				return JError.eFRET_FAILED;
			int next = (byte)e.m_byUpgStep + 1;
			Dictionary<string, string> comp = Sheets.Find("CompExpression", "ExpressionID", row.Int("EvoID" + next, -1).ToString());
			if (comp == null || Sheets.Find("EquipEvo", "EvoStep", next.ToString()) == null || c.Data.m_nGold < comp.Int("Gold"))
				return JError.eFRET_FAILED;
			for (int n = 1; comp.Int("ItemID" + n, -1) > 0; n++)
				if (Rewards.Amount(c.Account, (byte)EMoneyType.eItem, (short)comp.Int("ItemID" + n)) < comp.Int("ItemCount" + n))
					return JError.eFRET_FAILED;
			List<JItemInfo> used = new List<JItemInfo>();
			for (int n = 1; comp.Int("ItemID" + n, -1) > 0; n++)
			{
				short itemID = (short)comp.Int("ItemID" + n);
				Rewards.Pay(c.Account, (byte)EMoneyType.eItem, itemID, comp.Int("ItemCount" + n), null);
				JResultInfo s = Stack(c.Account, JConst.RewardType.eITEM, itemID);
				used.Add(new JItemInfo { m_nItemUID = s.m_nUID, m_sItemID = itemID, m_nItemCnt = s.m_nCurCount });
			}
			PayGold(c, comp.Int("Gold"));
			e.m_byUpgStep = (byte)next;

			c.Ack.Put(uid).Put(equipID).Put(e).Put(c.Data.m_nGold).Put(used);
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ training

		/// <summary>
		/// Training_REQ (unit UID, type) -> OnTraining_ACK: one training of a type the unit's step
		/// allows (Training MaxTrainingType, ReqUnitLv), paid with a held free training item
		/// (consume type 20), else the TrainingType Gold / Cash / ItemCount (training stones,
		/// consume type 4) times the step's PriceRate, rounded up. Each base stat gets a new
		/// value: the current one plus a random change from -RandMaxAdd * RandMinRate to
		/// +RandMaxAdd, within 0..MaxStatVal; it waits for TraingingSave_REQ.
		/// </summary>
		[Handler(EEventID.eTraining_REQ)]
		static JError Training(Call c)
		{
			long uid = 0; byte type = 0;
			c.Req.Get(ref uid).Get(ref type);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> step = u != null ? Sheets.Find("Training", "Step", u.m_byTrainingStep.ToString()) : null;
			Dictionary<string, string> kind = Sheets.Find("TrainingType", "Type", type.ToString());
			if (step == null || kind == null || type > step.Int("MaxTrainingType") || UnitLevel(u.m_nUnitExp) < step.Int("ReqUnitLv"))
				return JError.eFRET_FAILED;

			JMoneyInfo money = new JMoneyInfo();
			JResultInfo used = new JResultInfo();
			short free = ConsumeOfType(c.Account, 20), stone = ConsumeOfType(c.Account, 4);
			if (free > 0)
			{
				Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, free, 1, null);
				used = Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, free);
			}
			else
			{
				float rate = float.Parse(step.Str("PriceRate", "1"), System.Globalization.CultureInfo.InvariantCulture);
				int gold = (int)Math.Ceiling((decimal)(kind.Int("Gold") * rate));
				int cubic = (int)Math.Ceiling((decimal)(kind.Int("Cash") * rate));
				int stones = (int)Math.Ceiling((decimal)(kind.Int("ItemCount") * rate));
				if (c.Data.m_nGold < gold || c.Data.m_nCubic < cubic || (stones > 0 && Rewards.Amount(c.Account, (byte)EMoneyType.eConsumeItem, stone) < stones))
					return JError.eFRET_FAILED;
				c.Data.m_nGold -= gold;
				c.Data.m_nCubic -= cubic;
				if (stones > 0)
				{
					Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, stone, stones, null);
					used = Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, stone);
				}
				money.m_byRewardType = (byte)(cubic > 0 ? EMoneyType.eCubic : EMoneyType.eGold);
				money.m_nRewardValue = cubic > 0 ? c.Data.m_nCubic : c.Data.m_nGold;
				money.m_nGetValue = cubic > 0 ? -cubic : -gold;
			}

			float minRate = float.Parse(kind.Str("RandMinRate", "0"), System.Globalization.CultureInfo.InvariantCulture);
			int add = kind.Int("RandMaxAdd");
			Dictionary<JByte, JShort> result = new Dictionary<JByte, JShort>();
			foreach (KeyValuePair<JByte, JShort> stat in u.m_dictTrainingStatVal)
			{
				int change = s_random.Next(-(int)Math.Floor(add * minRate), add + 1);
				result[stat.Key] = (short)Math.Max(0, Math.Min(step.Int("MaxStatVal"), (short)stat.Value + change));
			}
			c.Account.TrainingResult[uid] = result;
			c.Data.m_bFreeTraning = false;

			c.Ack.Put(uid).Put(result).Put(money).Put(used);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_training_count, 1);
			return JError.eFRET_OK;
		}

		static readonly Random s_random = new Random();

		/// <summary>The id of a held consume item of a ConsumeItem Type (-1 if none).</summary>
		static short ConsumeOfType(Account a, int type)
		{
			foreach (JConsumeItemInfo i in a.Data.m_dictComsumeItem.Values)
			{
				Dictionary<string, string> row = Sheets.Find("ConsumeItem", "ConsumeItemID", i.m_sConsumeItemID.ToString());
				if (i.m_nConsumeItemCnt > 0 && row != null && row.Int("Type") == type)
					return i.m_sConsumeItemID;
			}
			return -1;
		}

		/// <summary>TraingingSave_REQ (unit UID) -> OnTraingingSave_ACK: the last training result becomes the unit's stats.</summary>
		[Handler(EEventID.eTraingingSave_REQ)]
		static JError TrainingSave(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			Dictionary<JByte, JShort> result;
			if (u == null || !c.Account.TrainingResult.TryGetValue(uid, out result))
				return JError.eFRET_FAILED;
			c.Account.TrainingResult.Remove(uid);
			foreach (KeyValuePair<JByte, JShort> stat in result)
				u.m_dictTrainingStatVal[stat.Key] = stat.Value;
			c.Ack.Put(uid).Put(u.m_dictTrainingStatVal);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// TrainingStepUp_REQ (unit UID) -> OnTrainingStepUp_ACK: when a base stat has reached the
		/// step's MaxStatVal and the unit has the next step's ReqUnitLv, the next step's ReqCount
		/// training stones (consume type 4) raise the unit's training step; the stones' stack.
		/// </summary>
		[Handler(EEventID.eTrainingStepUp_REQ)]
		static JError TrainingStepUp(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> step = u != null ? Sheets.Find("Training", "Step", u.m_byTrainingStep.ToString()) : null;
			Dictionary<string, string> next = u != null ? Sheets.Find("Training", "Step", (u.m_byTrainingStep + 1).ToString()) : null;
			if (step == null || next == null || UnitLevel(u.m_nUnitExp) < next.Int("ReqUnitLv"))
				return JError.eFRET_FAILED;
			bool reached = false;
			foreach (JShort v in u.m_dictTrainingStatVal.Values)
				reached |= (short)v >= step.Int("MaxStatVal");
			short stone = ConsumeOfType(c.Account, 4);
			if (!reached || (next.Int("ReqCount") > 0 && !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, stone, next.Int("ReqCount"), null)))
				return JError.eFRET_FAILED;
			u.m_byTrainingStep++;
			c.Ack.Put(uid).Put(u.m_byTrainingStep).Put(next.Int("ReqCount") > 0 ? Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, stone) : new JResultInfo());
			return JError.eFRET_OK;
		}
	}
}

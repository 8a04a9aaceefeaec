// Stand-in for the game server: a new account's units and items, unit level (exp potions), grade, promotion, skills and equipment upgrades.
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
		/// <summary>The limited costume sales the player has looked at (AlramCostumeRead_REQ); the sell list sends them back.</summary>
		public List<short> CostumeRead = new List<short>();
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
		/// tickets, a random box, an account level-up book, smelting and enchanting stones,
		/// joker pieces, a unit choice, awaken stones and spirit stones.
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
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 4, 15, drop, null);		// training ticket
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 26, 2, drop, null);		// random box
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 27, 1, drop, null);		// account level-up book
			Rewards.Give(a, (byte)EMoneyType.eItem, 1, 3, drop, null);				// promotion material
			Rewards.Give(a, (byte)EMoneyType.eItemPiece, 1, 10, drop, null);
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 6, 10, drop, null);		// red magic stone (enchant)
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 7, 20, drop, null);		// smelting step stone
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 8, 5, drop, null);		// smelting grade stone
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 10, 20, drop, null);		// joker unit piece
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 23, 1, drop, null);		// choice of a unit's pieces
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 24, 2, drop, null);		// awaken stone
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 25, 10, drop, null);		// exp potion used from the bag
			Rewards.Give(a, (byte)EMoneyType.eSpiritStone, 1, 20, drop, null);
			Rewards.Give(a, (byte)EMoneyType.eSpiritStone, 2, 30, drop, null);
			Rewards.Give(a, (byte)EMoneyType.eSpiritStone, 3, 10, drop, null);
		}

		/// <summary>A unit of id as it is first got: its table's create grade, first promotion step, level 1, every skill at level 1, each Transcend effect at 0, the equipment of the unit at level 1 step 1 (smelting grade 1, the first EquipSmelt row).</summary>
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
			foreach (Dictionary<string, string> t in Sheets.Rows("Transcend"))
				u.m_listTranscendLv.Add((byte)0);
			foreach (Dictionary<string, string> eq in Sheets.FindAll("Equip", "UnitID", id.ToString()))
			{
				JEquipmentInfo e = new JEquipmentInfo();
				e.m_byIdx = (byte)eq.Int("EquipIndex");
				e.m_byLv = (byte)1;
				e.m_byUpgStep = (byte)1;
				e.m_bySmeltingGrade = (byte)1;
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
		/// (ConsumeItem Value each, an eExp or ePotion item) goes to the unit, which stops one short
		/// of the end of the account's level (as UnitListElt caps it); the unit's new exp and the
		/// potion stack.
		/// </summary>
		[Handler(EEventID.eUnitExpPotion_REQ)]
		static JError UnitExpPotion(Call c)
		{
			long uid = 0; short itemID = 0; int cnt = 0;
			c.Req.Get(ref uid).Get(ref itemID).Get(ref cnt);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> item = Sheets.Find("ConsumeItem", "ConsumeItemID", itemID.ToString());
			if (u == null || item == null || (item.Int("Type") != (int)EConsumeItemType.eExp && item.Int("Type") != (int)EConsumeItemType.ePotion) || cnt <= 0)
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

		/// <summary>UnitGrowth_REQ -> OnUnitGrowth_ACK: the grade goes up for the UnitGrade row of the next grade (its pieces of the unit and gold, as Info.Checker_UnitGrowth asks them).</summary>
		[Handler(EEventID.eUnitGrowth_REQ)]
		static JError UnitGrowth(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (u == null)
				return JError.eFRET_FAILED;
			byte grade = (byte)u.m_byUnitGrade;
			Dictionary<string, string> row = Sheets.Find("UnitGrade", "Grade", (grade + 1).ToString());
			if (row == null)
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

		/// <summary>UnitCreate_REQ (unit id) -> OnUnitCreate_ACK: a unit not owned yet, made of its pieces (the ReqPieceCnt of UnitGrade row CreateGrade, at least one).</summary>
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
			// PageUnitList asks for GetUnitPieceCount_Max(CreateGrade - 1) pieces (at least 1), which reads the next grade's row.
			Dictionary<string, string> grade = Sheets.Find("UnitGrade", "Grade", unit.Int("CreateGrade", 1).ToString());
			int need = Math.Max(1, grade != null ? grade.Int("ReqPieceCnt") : 0);
			if (!Rewards.Pay(c.Account, (byte)EMoneyType.eUnitPiece, unitID, need, null))
				return JError.eFRET_FAILED;
			JUnitInfo u = NewUnit(c.Account, unitID);
			c.Data.m_dictUnit[u.m_nUnitUID] = u;

			c.Ack.Put(u).Put(PieceStack(c.Account, unitID));
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ pieces: transcendence, awakening, joker pieces

		/// <summary>A unit at the last UnitGrade (no row for the next grade).</summary>
		static bool MaxGrade(JUnitInfo u)
		{
			return u != null && Sheets.Find("UnitGrade", "Grade", ((byte)u.m_byUnitGrade + 1).ToString()) == null;
		}

		/// <summary>
		/// Transcend_REQ (unit UID, effect index) -> OnTranscend_ACK: a unit at its last grade, not
		/// being awakened, raises a Transcend effect below TranscendMaxLevel for its own pieces:
		/// (level / TranscendPriceIncLevel + 1) * TranscendPrice (as AlarmIcon counts them); the
		/// new level and the pieces' stack.
		/// </summary>
		[Handler(EEventID.eTranscend_REQ)]
		static JError Transcend(Call c)
		{
			long uid = 0; byte idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			JUnitInfo u = Unit(c, uid);
			if (!MaxGrade(u) || idx >= u.m_listTranscendLv.Count || (short)c.Data.m_sAwakenTryUnitID == (short)u.m_sUnitID)
				return JError.eFRET_FAILED;
			int lv = (byte)u.m_listTranscendLv[idx];
			int need = (lv / Static("TranscendPriceIncLevel", 5) + 1) * Static("TranscendPrice", 5);
			if (lv >= Static("TranscendMaxLevel", 50) || !Rewards.Pay(c.Account, (byte)EMoneyType.eUnitPiece, (short)u.m_sUnitID, need, null))
				return JError.eFRET_FAILED;
			u.m_listTranscendLv[idx] = (byte)(lv + 1);
			c.Ack.Put(uid).Put(idx).Put((byte)(lv + 1)).Put(PieceStack(c.Account, (short)u.m_sUnitID));
			return JError.eFRET_OK;
		}

		/// <summary>Unit_Awaken_Start_REQ (unit UID) -> OnUnit_Awaken_Start_ACK: a unit at its last grade with a next UnitAwaken grade becomes the one being awakened, when no other is.</summary>
		[Handler(EEventID.eUnit_Awaken_Start_REQ)]
		static JError UnitAwakenStart(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (!MaxGrade(u) || (short)c.Data.m_sAwakenTryUnitID != -1 || Sheets.Find("UnitAwaken", "Grade", ((byte)u.m_byAwakenGrade + 1).ToString()) == null)
				return JError.eFRET_FAILED;
			c.Data.m_sAwakenTryUnitID = u.m_sUnitID;
			c.Ack.Put(uid).Put((byte)u.m_byAwakenGrade);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Unit_Awaken_Complete_REQ (unit UID) -> OnUnit_Awaken_Complete_ACK: the unit being
		/// awakened takes its next UnitAwaken grade for that row's ReqPieceCnt pieces, ReqStoneCnt
		/// awaken stones (eAwakeStone) and ReqGold; the grade, the gold, and the pieces and stones
		/// taken.
		/// </summary>
		[Handler(EEventID.eUnit_Awaken_Complete_REQ)]
		static JError UnitAwakenComplete(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> next = u != null ? Sheets.Find("UnitAwaken", "Grade", ((byte)u.m_byAwakenGrade + 1).ToString()) : null;
			short unitID = u != null ? (short)u.m_sUnitID : (short)-1;
			short stone = ConsumeIdOfType(EConsumeItemType.eAwakeStone);
			if (next == null || (short)c.Data.m_sAwakenTryUnitID != unitID || c.Data.m_nGold < next.Int("ReqGold")
				|| Rewards.Amount(c.Account, (byte)EMoneyType.eUnitPiece, unitID) < next.Int("ReqPieceCnt")
				|| !PayItemAndGold(c, stone, next.Int("ReqStoneCnt"), next.Int("ReqGold")))
				return JError.eFRET_FAILED;
			Rewards.Pay(c.Account, (byte)EMoneyType.eUnitPiece, unitID, next.Int("ReqPieceCnt"), null);
			u.m_byAwakenGrade = (byte)next.Int("Grade");
			c.Data.m_sAwakenTryUnitID = -1;
			// The client adds these to its stacks: the pieces and stones taken, as negative counts.
			JUnitPieceInfo pieces = PieceStack(c.Account, unitID);
			pieces.m_nUnitPieceCnt = -next.Int("ReqPieceCnt");
			JResultInfo stones = Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, stone);
			stones.m_nCurCount = -next.Int("ReqStoneCnt");
			c.Ack.Put(uid).Put((byte)u.m_byAwakenGrade).Put(c.Data.m_nGold).Put(pieces).Put(stones);
			return JError.eFRET_OK;
		}

		/// <summary>Unit_Awaken_Giveup_REQ (unit UID) -> OnUnit_Awaken_Giveup_ACK: the unit being awakened no longer is.</summary>
		[Handler(EEventID.eUnit_Awaken_Giveup_REQ)]
		static JError UnitAwakenGiveup(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JUnitInfo u = Unit(c, uid);
			if (u == null || (short)c.Data.m_sAwakenTryUnitID != (short)u.m_sUnitID)
				return JError.eFRET_FAILED;
			c.Data.m_sAwakenTryUnitID = -1;
			c.Ack.Put(uid);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// UnitJokerConversion_REQ / UnitLowerJokerConversion_REQ (unit UID, count) ->
		/// OnUnitJokerConversion_ACK: count joker pieces (eUnitJokerPiece, for no epic hero, as
		/// PageAllMyUnit lists them; or eUnitLowerJokerPiece) become count pieces of the unit; the
		/// jokers' stack and the pieces added.
		/// </summary>
		[Handler(EEventID.eUnitJokerConversion_REQ)]
		static JError UnitJokerConversion(Call c) { return JokerConversion(c, EConsumeItemType.eUnitJokerPiece); }

		[Handler(EEventID.eUnitLowerJokerConversion_REQ)]
		static JError UnitLowerJokerConversion(Call c) { return JokerConversion(c, EConsumeItemType.eUnitLowerJokerPiece); }

		static JError JokerConversion(Call c, EConsumeItemType type)
		{
			long uid = 0; int count = 0;
			c.Req.Get(ref uid).Get(ref count);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> unit = u != null ? Sheets.Find("Unit", "UnitID", ((short)u.m_sUnitID).ToString()) : null;
			short joker = ConsumeOfType(c.Account, (int)type);
			if (unit == null || count <= 0 || (type == EConsumeItemType.eUnitJokerPiece && unit.Str("EpicHero") == "True")
				|| joker < 0 || !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, joker, count, null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			Rewards.Give(c.Account, (byte)EMoneyType.eUnitPiece, (short)u.m_sUnitID, count, drop, null);
			c.Ack.Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, joker)).Put(drop.m_listUnitPieceInfo[0]);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// ChoiceReward_REQ (consume item id, the reward chosen) -> OnChoiceReward_ACK: a held choice
		/// item (eChoiceReward) gives, of its RandomBox (the item's Value), the reward of the chosen
		/// type and id at its MaxCnt; the drop and the item's stack.
		/// </summary>
		[Handler(EEventID.eChoiceReward_REQ)]
		static JError ChoiceReward(Call c)
		{
			short itemID = 0;
			JResultRandomBoxInfo pick = new JResultRandomBoxInfo();
			c.Req.Get(ref itemID).Get(ref pick);
			Dictionary<string, string> item = Sheets.Find("ConsumeItem", "ConsumeItemID", itemID.ToString());
			Dictionary<string, string> box = item != null && item.Int("Type") == (int)EConsumeItemType.eChoiceReward ? Sheets.Find("RandomBox", "RandomBoxID", item.Str("Value")) : null;
			int count = 0;
			for (int n = 1; box != null && box.Int("RewardType_" + n, -1) > 0; n++)
				if (box.Int("RewardType_" + n) == pick.m_byRewardType && box.Int("RewardID_" + n) == pick.m_sRewardID)
					count = box.Int("MaxCnt_" + n);
			// The box's reward types are ERandomBoxRewardType: unit piece 2 .. spirit stone 6 match EMoneyType.
			if (count <= 0 || pick.m_byRewardType < (byte)ERandomBoxRewardType.eUnitPiece || !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, itemID, 1, null))
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			Rewards.Give(c.Account, pick.m_byRewardType, pick.m_sRewardID, count, drop, null);
			c.Ack.Put(drop).Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, itemID));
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

		/// <summary>The first consume item of a ConsumeItem Type in the table (the one the client's upgrade pages count; -1 if none).</summary>
		static short ConsumeIdOfType(EConsumeItemType type)
		{
			Dictionary<string, string> row = Sheets.Find("ConsumeItem", "Type", ((int)type).ToString());
			return row != null ? (short)row.Int("ConsumeItemID") : (short)-1;
		}

		static float StaticF(string type, float def)
		{
			Dictionary<string, string> row = Sheets.Find("StaticInfo", "Type", type);
			return row != null ? float.Parse(row.Str("Value"), System.Globalization.CultureInfo.InvariantCulture) : def;
		}

		/// <summary>Takes count consume items of an id and the gold when the account has both.</summary>
		static bool PayItemAndGold(Call c, short itemID, int count, int gold)
		{
			if (itemID < 0 || Rewards.Amount(c.Account, (byte)EMoneyType.eConsumeItem, itemID) < count || c.Data.m_nGold < gold)
				return false;
			Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, itemID, count, null);
			return PayGold(c, gold);
		}

		/// <summary>
		/// SmeltingStepUp_REQ (unit UID, slot, steps) -> OnSmeltingStepUp_ACK: from the account level
		/// ReqLevel_Tower, the piece's smelting step rises by steps up to its grade's EquipSmelt Step,
		/// for StepReqMat smelting-step stones (the first consume item of type eSmeltingStep) and
		/// StepReqGold gold per step; the stones' stack and the gold.
		/// </summary>
		[Handler(EEventID.eSmeltingStepUp_REQ)]
		static JError SmeltingStepUp(Call c)
		{
			long uid = 0; byte idx = 0, cnt = 0;
			c.Req.Get(ref uid).Get(ref idx).Get(ref cnt);
			JEquipmentInfo e = Equip(Unit(c, uid), idx);
			Dictionary<string, string> grade = e != null ? Sheets.Find("EquipSmelt", "Grade", ((byte)e.m_bySmeltingGrade).ToString()) : null;
			short mat = ConsumeIdOfType(EConsumeItemType.eSmeltingStep);
			if (grade == null || cnt == 0 || AccountLevel(c.Account) < Static("ReqLevel_Tower", 45) || (byte)e.m_bySmeltingStep + cnt > grade.Int("Step")
				|| !PayItemAndGold(c, mat, grade.Int("StepReqMat") * cnt, grade.Int("StepReqGold") * cnt))
				return JError.eFRET_FAILED;
			e.m_bySmeltingStep = (byte)((byte)e.m_bySmeltingStep + cnt);
			c.Ack.Put(uid).Put(idx).Put(e).Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, mat)).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// SmeltingGradeUp_REQ (unit UID, slot) -> OnSmeltingGradeUp_ACK: a piece whose step has
		/// reached its grade's Step goes to the next EquipSmelt grade (step 0) for that grade's
		/// GradeReqMat smelting-grade stones (type eSmeltingGrade) and GradeReqGold gold.
		/// </summary>
		[Handler(EEventID.eSmeltingGradeUp_REQ)]
		static JError SmeltingGradeUp(Call c)
		{
			long uid = 0; byte idx = 0;
			c.Req.Get(ref uid).Get(ref idx);
			JEquipmentInfo e = Equip(Unit(c, uid), idx);
			Dictionary<string, string> grade = e != null ? Sheets.Find("EquipSmelt", "Grade", ((byte)e.m_bySmeltingGrade).ToString()) : null;
			Dictionary<string, string> next = e != null ? Sheets.Find("EquipSmelt", "Grade", ((byte)e.m_bySmeltingGrade + 1).ToString()) : null;
			short mat = ConsumeIdOfType(EConsumeItemType.eSmeltingGrade);
			if (grade == null || next == null || AccountLevel(c.Account) < Static("ReqLevel_Tower", 45) || (byte)e.m_bySmeltingStep < grade.Int("Step")
				|| !PayItemAndGold(c, mat, next.Int("GradeReqMat"), next.Int("GradeReqGold")))
				return JError.eFRET_FAILED;
			e.m_bySmeltingGrade = (byte)((byte)e.m_bySmeltingGrade + 1);
			e.m_bySmeltingStep = (byte)0;
			c.Ack.Put(uid).Put(idx).Put(e).Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, mat)).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// EquipEnchantLevelUp_REQ (unit UID, slot, levels) -> OnEquipEnchantLevelUp_ACK: from the
		/// account level ReqLevel_WorldRaid, the piece's enchant level rises by levels up to
		/// EnchantMaxLevel; each new level n costs DictStatic's GetEnchantReqGold(n) gold
		/// (n^EnchantGoldExp * EnchantGoldRatio, in whole thousands) and GetEnchantReqMat(n) red
		/// magic stones (n^EnchantMaterialExp * EnchantMaterialRatio, at least 1); the piece, the
		/// stones taken and the gold.
		/// </summary>
		[Handler(EEventID.eEquipEnchantLevelUp_REQ)]
		static JError EquipEnchantLevelUp(Call c)
		{
			long uid = 0; byte idx = 0, cnt = 0;
			c.Req.Get(ref uid).Get(ref idx).Get(ref cnt);
			JEquipmentInfo e = Equip(Unit(c, uid), idx);
			if (e == null || cnt == 0 || AccountLevel(c.Account) < Static("ReqLevel_WorldRaid", 55) || (short)e.m_sEnchantLevel + cnt > Static("EnchantMaxLevel", 120))
				return JError.eFRET_FAILED;
			int gold = 0, stones = 0;
			for (int lv = (short)e.m_sEnchantLevel + 1; lv <= (short)e.m_sEnchantLevel + cnt; lv++)
			{
				gold += (int)((int)(Math.Pow(lv, StaticF("EnchantGoldExp", 0.5f)) * StaticF("EnchantGoldRatio", 100f)) / 1000.0f) * 1000;
				stones += Math.Max(1, (int)(Math.Pow(lv, StaticF("EnchantMaterialExp", 0.5f)) * StaticF("EnchantMaterialRatio", 1f)));
			}
			short mat = ConsumeIdOfType(EConsumeItemType.eRedMagicStone);
			if (!PayItemAndGold(c, mat, stones, gold))
				return JError.eFRET_FAILED;
			e.m_sEnchantLevel = (short)((short)e.m_sEnchantLevel + cnt);
			// The client adds this to its stack: the stones taken, as a negative count.
			JResultInfo taken = Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, mat);
			taken.m_nCurCount = -stones;
			c.Ack.Put(uid).Put(idx).Put(e).Put(taken).Put(c.Data.m_nGold);
			return JError.eFRET_OK;
		}

		// ------------------------------------------------------------------ costumes

		/// <summary>CostumeChange_REQ (unit UID, costume id or -1) -> OnCostumeChange_ACK: the unit puts on a costume of its own that the account owns, or takes its costume off (-1).</summary>
		[Handler(EEventID.eCostumeChange_REQ)]
		static JError CostumeChange(Call c)
		{
			long uid = 0; short id = 0;
			c.Req.Get(ref uid).Get(ref id);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> row = Sheets.Find("Costume", "CostumeID", id.ToString());
			if (u == null || (id != -1 && (row == null || row.Int("UnitID") != (short)u.m_sUnitID || !c.Data.m_listCostume.Contains(id))))
				return JError.eFRET_FAILED;
			u.m_sCostumeID = id;
			c.Ack.Put(uid).Put(id);
			return JError.eFRET_OK;
		}

		/// <summary>AlramCostumeRead_REQ (costume id) -> OnAlramCostumeRead_ACK: the limited sale counts as looked at (the sell list sends it as read).</summary>
		[Handler(EEventID.eAlramCostumeRead_REQ)]
		static JError AlramCostumeRead(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			if (Sheets.Find("Costume", "CostumeID", id.ToString()) == null)
				return JError.eFRET_FAILED;
			if (!c.Account.CostumeRead.Contains(id))
				c.Account.CostumeRead.Add(id);
			c.Ack.Put(id);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// CostumeUpgrade_REQ (costume id) -> OnCostumeUpgrade_ACK: an owned costume becomes its
		/// UpgCostumeID for the difference of their SellPrice (in the upgrade's MoneyType); it
		/// replaces the old one in the account's and the unit's costumes (and is worn if the old one
		/// was); the costumes owned, the money's new total and the new costume.
		/// </summary>
		[Handler(EEventID.eCostumeUpgrade_REQ)]
		static JError CostumeUpgrade(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> cur = Sheets.Find("Costume", "CostumeID", id.ToString());
			Dictionary<string, string> upg = cur != null ? Sheets.Find("Costume", "CostumeID", cur.Str("UpgCostumeID", "-1")) : null;
			if (upg == null || !c.Data.m_listCostume.Contains(id))
				return JError.eFRET_FAILED;
			short next = (short)upg.Int("CostumeID");
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			if (c.Data.m_listCostume.Contains(next) || !Rewards.Pay(c.Account, (byte)upg.Int("MoneyType"), -1, upg.Int("SellPrice") - cur.Int("SellPrice"), money))
				return JError.eFRET_FAILED;
			c.Data.m_listCostume[c.Data.m_listCostume.IndexOf(id)] = next;
			foreach (JUnitInfo u in c.Data.m_dictUnit.Values)
			{
				if (!u.m_listCostumeID.Contains(id))
					continue;
				u.m_listCostumeID[u.m_listCostumeID.IndexOf(id)] = next;
				if ((short)u.m_sCostumeID == id)
					u.m_sCostumeID = next;
			}
			c.Ack.Put(c.Data.m_listCostume).Put(money.Count > 0 ? money[0] : new JMoneyInfo()).Put(next);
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
			Dictionary<string, string> step;
			Dictionary<string, string> kind = TrainingKind(u, type, out step);
			if (kind == null)
				return JError.eFRET_FAILED;

			JMoneyInfo money = new JMoneyInfo();
			JResultInfo used = new JResultInfo();
			short free = ConsumeOfType(c.Account, (int)EConsumeItemType.eFreeTraining), stone = ConsumeOfType(c.Account, 4);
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

			Dictionary<JByte, JShort> result = TrainResult(u.m_dictTrainingStatVal, step, kind);
			c.Account.TrainingResult[uid] = result;
			c.Data.m_bFreeTraning = false;

			c.Ack.Put(uid).Put(result).Put(money).Put(used);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_training_count, 1);
			return JError.eFRET_OK;
		}

		static readonly Random s_random = new Random();

		/// <summary>One training of a kind from the stats from: each base stat plus a random change from -RandMaxAdd * RandMinRate to +RandMaxAdd, within 0..MaxStatVal of the step.</summary>
		static Dictionary<JByte, JShort> TrainResult(Dictionary<JByte, JShort> from, Dictionary<string, string> step, Dictionary<string, string> kind)
		{
			float minRate = float.Parse(kind.Str("RandMinRate", "0"), System.Globalization.CultureInfo.InvariantCulture);
			int add = kind.Int("RandMaxAdd");
			Dictionary<JByte, JShort> result = new Dictionary<JByte, JShort>();
			foreach (KeyValuePair<JByte, JShort> stat in from)
			{
				int change = s_random.Next(-(int)Math.Floor(add * minRate), add + 1);
				result[stat.Key] = (short)Math.Max(0, Math.Min(step.Int("MaxStatVal"), (short)stat.Value + change));
			}
			return result;
		}

		/// <summary>
		/// The runs of an auto training (PageAutoTraining): count trainings of a kind, each from the
		/// stats the last saved run left; a run is saved when every chosen option holds (option 0:
		/// the sum of the stats rises, option n: base stat n rises). Each run's result holds its
		/// changes; the unit keeps the last saved stats (its pending single training is dropped).
		/// </summary>
		static Dictionary<int, JTrainingResult> AutoTrain(Call c, JUnitInfo u, Dictionary<string, string> step, Dictionary<string, string> kind, int count, Dictionary<byte, bool> options)
		{
			Dictionary<int, JTrainingResult> runs = new Dictionary<int, JTrainingResult>();
			for (int n = 0; n < count; n++)
			{
				Dictionary<JByte, JShort> result = TrainResult(u.m_dictTrainingStatVal, step, kind);
				JTrainingResult run = new JTrainingResult();
				int sum = 0;
				bool save = true;
				foreach (KeyValuePair<JByte, JShort> stat in result)
				{
					int change = (short)stat.Value - (short)u.m_dictTrainingStatVal[stat.Key];
					run.m_dictStatVal[(byte)stat.Key] = (short)change;
					sum += change;
					bool on;
					if (options.TryGetValue((byte)stat.Key, out on) && on && change <= 0)
						save = false;
				}
				bool total;
				if (options.TryGetValue(0, out total) && total && sum <= 0)
					save = false;
				run.m_bIsSave = save;
				if (save)
					foreach (KeyValuePair<JByte, JShort> stat in result)
						u.m_dictTrainingStatVal[stat.Key] = stat.Value;
				runs[n] = run;
			}
			c.Account.TrainingResult.Remove(u.m_nUnitUID);
			return runs;
		}

		/// <summary>The step and kind rows of a training of type the unit may do (null when it may not).</summary>
		static Dictionary<string, string> TrainingKind(JUnitInfo u, byte type, out Dictionary<string, string> step)
		{
			step = u != null ? Sheets.Find("Training", "Step", u.m_byTrainingStep.ToString()) : null;
			Dictionary<string, string> kind = Sheets.Find("TrainingType", "Type", type.ToString());
			if (step == null || kind == null || type > step.Int("MaxTrainingType") || UnitLevel(u.m_nUnitExp) < step.Int("ReqUnitLv"))
				return null;
			return kind;
		}

		/// <summary>
		/// TraingingAuto_REQ (unit UID, type, count, options) -> OnTraingingAuto_ACK: count
		/// trainings (AutoTrain) paid at once: count times the TrainingType Gold / Cash / ItemCount
		/// (training stones, consume type 4) at the step's PriceRate, rounded up per run; the runs,
		/// the unit's stats, the gold or cubic and the stones' stack.
		/// </summary>
		[Handler(EEventID.eTraingingAuto_REQ)]
		static JError TrainingAuto(Call c)
		{
			long uid = 0; byte type = 0; int count = 0;
			Dictionary<byte, bool> options = new Dictionary<byte, bool>();
			c.Req.Get(ref uid).Get(ref type).Get(ref count).Get(ref options);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> step;
			Dictionary<string, string> kind = TrainingKind(u, type, out step);
			if (kind == null || count <= 0 || !options.ContainsValue(true))
				return JError.eFRET_FAILED;
			float rate = float.Parse(step.Str("PriceRate", "1"), System.Globalization.CultureInfo.InvariantCulture);
			int gold = count * (int)Math.Ceiling((decimal)(kind.Int("Gold") * rate));
			int cubic = count * (int)Math.Ceiling((decimal)(kind.Int("Cash") * rate));
			int stones = count * (int)Math.Ceiling((decimal)(kind.Int("ItemCount") * rate));
			short stone = ConsumeOfType(c.Account, 4);
			if (c.Data.m_nGold < gold || c.Data.m_nCubic < cubic || (stones > 0 && Rewards.Amount(c.Account, (byte)EMoneyType.eConsumeItem, stone) < stones))
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= gold;
			c.Data.m_nCubic -= cubic;
			Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, stone, stones, null);
			JMoneyInfo money = new JMoneyInfo();
			money.m_byRewardType = (byte)(cubic > 0 ? EMoneyType.eCubic : EMoneyType.eGold);
			money.m_nRewardValue = cubic > 0 ? c.Data.m_nCubic : c.Data.m_nGold;
			money.m_nGetValue = cubic > 0 ? -cubic : -gold;

			Dictionary<int, JTrainingResult> runs = AutoTrain(c, u, step, kind, count, options);
			c.Ack.Put(uid).Put(runs).Put(u.m_dictTrainingStatVal).Put(money).Put(stones > 0 ? Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, stone) : new JResultInfo());
			return JError.eFRET_OK;
		}

		/// <summary>TrainingFreeTicket_REQ (unit UID, type, count, options) -> OnTrainingFreeTicket_ACK: an auto training (AutoTrain) paid with count free training items (eFreeTraining) instead of money.</summary>
		[Handler(EEventID.eTrainingFreeTicket_REQ)]
		static JError TrainingFreeTicket(Call c)
		{
			long uid = 0; byte type = 0; int count = 0;
			Dictionary<byte, bool> options = new Dictionary<byte, bool>();
			c.Req.Get(ref uid).Get(ref type).Get(ref count).Get(ref options);
			JUnitInfo u = Unit(c, uid);
			Dictionary<string, string> step;
			Dictionary<string, string> kind = TrainingKind(u, type, out step);
			short ticket = ConsumeOfType(c.Account, (int)EConsumeItemType.eFreeTraining);
			if (kind == null || count <= 0 || !options.ContainsValue(true) || ticket < 0 || !Rewards.Pay(c.Account, (byte)EMoneyType.eConsumeItem, ticket, count, null))
				return JError.eFRET_FAILED;
			Dictionary<int, JTrainingResult> runs = AutoTrain(c, u, step, kind, count, options);
			c.Ack.Put(uid).Put(runs).Put(u.m_dictTrainingStatVal).Put(Stack(c.Account, JConst.RewardType.eCONSUME_ITEM, ticket));
			return JError.eFRET_OK;
		}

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

using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;
using Server;
using Xunit;

// Job "units and training": the top bar's Units -> PopupUnitList -> a unit's row -> PopupUnitInfo
// (the row of a unit not owned: its pieces summon it, UnitCreate_REQ);
// Level up -> PopupUnitLevelUp -> a potion's Use (UnitExpPotion_REQ); the skill tab's level up
// (Skill_LevelUp_REQ); an equipment slot -> PopupItemUpgrade -> "To max" (EquipItemLvUpMax_REQ);
// Training -> PopupTraining -> a training (Training_REQ) -> Save (TraingingSave_REQ); Info ->
// PopupUnitDescription; Promotion -> UnitEvolutionEffect -> PopupUnitEvolution; smelting and
// enchanting (PopupItemUpgrade, PopupEquipCustomUpg); Costume -> PopupShopCostume; Pieces ->
// PopupUnitPieceInfo (transcendence, awakening); Auto -> PopupAutoTraining -> PopupTrainingResult;
// the training step up -> PopupTrainingCenterLvUpResult; the bag's joker piece (PopupAllMyUnit ->
// PopupJokerUnitPiece), unit choice (PopupSelectRewardUnit) and exp potion (PopupExpUnitList);
// the top bar's Spirits -> PopupSpiritList -> PopupSpiritInfo, PopupSetPartySpirit.
[CleanLog]
public class UnitsTests
{
	const string Use = "PopupUnitLevelUp/Board/ItemList/UnitLevelUpElt0/BtnUse";

	/// <summary>Gives the first unit of the list this exp (and its first skill and equipment level 1) on the server and in the client, then opens its unit page.</summary>
	static JUnitInfo OpenFirstUnit(Func<int> expOf)
	{
		Popups.Open("TopBar/Menu/Units", () => PageUnitList.obj != null && GameSession.Buttons().Contains("PopupUnitList/Board/Scroll/Content/Elt000"));
		GameSession.Click("PopupUnitList/Board/Scroll/Content/Elt000");
		Assert.True(GameSession.RunUntil(() => PageUnitInfo.obj != null, 5f));
		JUnitInfo unit = Info.GetUnitInfo(Info.curSelViewUnitUID);
		int exp = expOf();
		lock (Accounts.Sync)
			foreach (JUnitInfo u in new[] { unit, Popups.ServerAccount.Data.m_dictUnit[unit.m_nUnitUID] })
			{
				u.m_nUnitExp = exp;
				u.m_listSkillLv[0] = (byte)1;
				u.m_dictEquipment[0].m_byLv = (byte)1;
			}
		PageUnitInfo.obj.RefreshUnitInfo();
		return unit;
	}

	static int OnServer(Func<JAccountInfo, int> get)
	{
		lock (Accounts.Sync)
			return get(Popups.ServerAccount.Data);
	}

	[Fact]
	public void ExpPotionRaisesTheUnitButNotPastTheEndOfTheAccountLevel()
	{
		// Exp that ends the account's level, less one, is the most a unit may have.
		int cap = 0;
		JUnitInfo unit = OpenFirstUnit(() => (cap = Info.Unit.GetUnitMaxExp(Info.accountLv) - 1) - 150);
		try
		{
			int potions = Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 2);
			Assert.True(potions >= 2);
			GameSession.Click("PopupUnitInfo/Board/BtnLevelUp");
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(Use), 5f), GameSession.Screen());

			GameSession.Click(Use);
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 2) == potions - 1, 10f));
			Assert.Equal(cap - 50, (int)unit.m_nUnitExp);
			Assert.Contains("PopupUnitLevelUp/Board/ItemList/UnitLevelUpElt0/Slot/Amount = \"" + (potions - 1) + "\"", GameSession.Screen());

			// The second potion's 100 exp stops at the cap; the unit is then at its maximum.
			GameSession.Click(Use);
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 2) == potions - 2, 10f));
			Assert.Equal(cap, (int)unit.m_nUnitExp);
			Assert.Equal(cap, OnServer(d => d.m_dictUnit[unit.m_nUnitUID].m_nUnitExp));
			Assert.Contains("PopupUnitLevelUp/Board/Unit/UnitListElt/GaugeGroup/Max", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void SkillGoesUpForGoldAndASkillPointUpToTheUnitLevel()
	{
		// Level 2: the first skill may go from 1 to 2, for UnitSkillLevel's level 2 gold (200).
		JUnitInfo unit = OpenFirstUnit(() => Info.Unit.GetUnitMaxExp(1));
		try
		{
			int gold = Info.jAccountInfo.m_nGold, points = Info.jAccountInfo.m_nSkillPoint;
			Assert.True(points > 0);
			GameSession.Click("PopupUnitInfo/Board/Tabs/Tab2");
			Assert.Contains("PopupUnitInfo/Board/Panel2/SkillElt_0/Gold = \"200\"", GameSession.Screen());
			GameSession.Click("PopupUnitInfo/Board/Panel2/SkillElt_0/BtnLvUp");
			Assert.True(GameSession.RunUntil(() => (byte)unit.m_listSkillLv[0] == 2, 10f), GameSession.Screen());
			Assert.Equal(gold - 200, Info.jAccountInfo.m_nGold);
			Assert.Equal(points - 1, Info.jAccountInfo.m_nSkillPoint);
			Assert.Equal(gold - 200, OnServer(d => d.m_nGold));
			Assert.Contains("PopupUnitInfo/Board/Panel2/SkillElt_0/Name = \"Lv.2 SKILL_NAME_1\"", GameSession.Screen());
			// At the unit's level the button is off.
			Assert.Contains("button PopupUnitInfo/Board/Panel2/SkillElt_0/BtnLvUp (not interactable)", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void EquipmentGoesUpToTheUnitLevelForTheGoldOfEachLevel()
	{
		// Unit level 2: the first piece may go from 1 to 2 (EquipLevel 2: 200 gold).
		JUnitInfo unit = OpenFirstUnit(() => Info.Unit.GetUnitMaxExp(1));
		try
		{
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PopupUnitInfo/Board/Panel0/EquipSlot_0");
			Assert.True(GameSession.RunUntil(() => PageItemUpgrade.obj != null, 5f));
			Assert.Contains("PopupItemUpgrade/Board/Select/Level = \"Lv.1\"", GameSession.Screen());
			GameSession.Click("PopupItemUpgrade/Board/Panel0/BtnLvUpMax");
			Assert.True(GameSession.RunUntil(() => (byte)unit.m_dictEquipment[0].m_byLv == 2, 10f), GameSession.Screen());
			Assert.Equal(gold - 200, Info.jAccountInfo.m_nGold);
			Assert.Equal(2, OnServer(d => (byte)d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment[0].m_byLv));
			Assert.Contains("PopupItemUpgrade/Board/Select/Level = \"Lv.2\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}
	[Fact]
	public void TrainingChangesTheBaseStatsForGoldAndAStoneAndSaveKeepsThem()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			Both(d => { d.m_nGold = 10000; SetCount(d, 4, 5); SetCount(d, 20, 0); d.m_bFreeTraning = false;
				JUnitInfo u = d.m_dictUnit[unit.m_nUnitUID]; u.m_byTrainingStep = 1; for (byte b = 1; b <= 3; b++) u.m_dictTrainingStatVal[b] = (short)0; });
			GameSession.Click("PopupUnitInfo/Board/BtnTraining");
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains("PopupTraining/Board/TrainingCenter/BtnStart1"), 5f), GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold, stones = Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 4);
			// Training 1 of step 1: TrainingType Gold 1000 and ItemCount 1 (PriceRate 1).
			GameSession.Click("PopupTraining/Board/TrainingCenter/BtnStart1");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 4) == stones - 1, 10f), GameSession.Screen());
			Assert.Equal(gold - 1000, Info.jAccountInfo.m_nGold);
			System.Collections.Generic.Dictionary<UtilSys.JByte, UtilSys.JShort> result;
			lock (Accounts.Sync)
				result = Popups.ServerAccount.TrainingResult[unit.m_nUnitUID];
			Assert.All(result.Values, v => Assert.InRange((short)v, 0, 10));
			GameSession.Wait(1.5f);
			Assert.Contains("PopupTraining/Board/ChangeInfo/Info/DEX/AfterVal = \"" + (short)result[(byte)2] + "\"", GameSession.Screen());

			// Save asks first, and keeps the result only when a stat goes up (else it says so).
			bool up = System.Linq.Enumerable.Any(result, kv => (short)kv.Value > (short)unit.m_dictTrainingStatVal[kv.Key]);
			GameSession.Click("PopupTraining/Board/ChangeInfo/BtnSave");
			if (!up)
			{
				Assert.Null(PageMsgBox.obj);
				return;
			}
			GameSession.Click("MsgBox/Board/BtnYes");
			// All three: a stat that went up shows the reply has come (the others may have stayed).
			Assert.True(GameSession.RunUntil(() => System.Linq.Enumerable.All(result, kv => (short)unit.m_dictTrainingStatVal[kv.Key] == (short)kv.Value), 10f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal((short)result[(byte)3], (short)Popups.ServerAccount.Data.m_dictUnit[unit.m_nUnitUID].m_dictTrainingStatVal[(byte)3]);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// ------------------------------------------------------------------ shared helpers of the jobs below

	/// <summary>Sets a value on the session's account in the client and on the server alike.</summary>
	static void Both(Action<JAccountInfo> set)
	{
		lock (Accounts.Sync)
		{
			set(Info.jAccountInfo);
			set(Popups.ServerAccount.Data);
		}
	}

	static void SetCount(JAccountInfo d, short consumeID, int count)
	{
		foreach (JConsumeItemInfo i in d.m_dictComsumeItem.Values)
			if (i.m_sConsumeItemID == consumeID)
				i.m_nConsumeItemCnt = count;
	}

	static void SetPieces(JAccountInfo d, short unitID, int count)
	{
		foreach (JUnitPieceInfo i in d.m_dictUnitPiece.Values)
			if (i.m_sUnitPieceID == unitID)
				i.m_nUnitPieceCnt = count;
	}

	static int Have(EMoneyType type, short id) { return Info.jAccountInfo.GetAmount(type, id); }

	/// <summary>Opens the unit page of the owned unit of an id (its row in the barracks).</summary>
	static JUnitInfo OpenUnit(short unitID)
	{
		const string Rows = "PopupUnitList/Board/Scroll/Content/Elt";
		Popups.Open("TopBar/Menu/Units", () => PageUnitList.obj != null && GameSession.Buttons().Contains(Rows + "000"));
		string screen = GameSession.Screen();
		for (int i = 0; GameSession.Buttons().Contains(Rows + i.ToString("000")); i++)
			if (screen.Contains(Rows + i.ToString("000") + "/Name = \"" + Info.Unit.GetUnit(unitID).m_strName + "<"))
			{
				GameSession.Click(Rows + i.ToString("000"));
				Expect(() => PageUnitInfo.obj != null, "PopupUnitInfo");
				return Info.GetUnitInfo(Info.curSelViewUnitUID);
			}
		throw new Exception("No unit " + unitID + " in the barracks:\n" + screen);
	}

	static void Expect(Func<bool> cond, string what, float seconds = 10f)
	{
		Assert.True(GameSession.RunUntil(cond, seconds), what + " did not happen. Last screen:\n" + GameSession.Screen());
	}

	const string Cells = "PopupInven/Right/ItemList/ScrollGroup/ScrollRect/Elt";

	/// <summary>Opens the bag, taps the cell of a consume item and its Use.</summary>
	static void UseFromBag(short consumeID)
	{
		Popups.Open("TopBar/Menu/Bag", () => PageInven.obj != null && GameSession.Buttons().Contains(Cells + 0));
		for (int i = 0; GameSession.Buttons().Contains(Cells + i); i++)
		{
			GameSession.Click(Cells + i);
			if (GameSession.Screen().Contains("PopupInven/Left/SelectedItem/Info/Name = \"CONSUME_NAME_" + consumeID + "\""))
			{
				GameSession.Click("PopupInven/Left/SelectedItem/BtnUse");
				return;
			}
		}
		throw new Exception("No consume item " + consumeID + " in the bag:\n" + GameSession.Screen());
	}

	// ------------------------------------------------------------------ unit page

	[Fact]
	public void InfoShowsTheUnitAndTheAbilityTabItsOwnAndAddedAbilities()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			// Enchant +2 of the first piece adds its EnchantEffValue (MaxHP 5) per level.
			Both(d => { foreach (JEquipmentInfo e in d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment.Values) e.m_sEnchantLevel = (short)0;
				d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment[0].m_sEnchantLevel = (short)2; });
			PageUnitInfo.obj.RefreshUnitInfo();
			GameSession.Click("PopupUnitInfo/Board/Tabs/Tab1");
			// Mode 2 (the unit's own) then what equipment, transcendence and training add (mode 3), as PageAnotherUnitInfo shows them.
			UtilSys.JFloat[] noBuff = new UtilSys.JFloat[62];
			for (int i = 0; i < noBuff.Length; i++)
				noBuff[i] = 0f;
			int added = Info.Dict.GetUnitAbility(unit, JDict.AbilityType.MaxHP, 3, noBuff);
			Assert.True(added >= 10);
			Assert.Contains(Info.GetAbilityName((short)JDict.AbilityType.MaxHP) + " " + Info.Dict.GetUnitAbility(unit, JDict.AbilityType.MaxHP, 2, noBuff) + " (+" + added + ")", GameSession.Screen());
			GameSession.Click("PopupUnitInfo/Board/BtnDescription");
			Expect(() => PageUnitDescription.obj != null, "PopupUnitDescription");
			Assert.Contains("PopupUnitDescription/Board/Name = \"" + Info.Unit.GetUnit((short)unit.m_sUnitID).m_strName + "\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
			Both(d => d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment[0].m_sEnchantLevel = (short)0);
		}
	}

	[Fact]
	public void PromotionShowsTheUnitBeforeAndAfterItsNewStep()
	{
		// UnitPromotion step 2: level 5 and 1000 gold; its BaseStatRatio 1.1 raises the stats.
		JUnitInfo unit = OpenFirstUnit(() => Info.Unit.GetUnitMaxExp(4));
		try
		{
			Both(d => { d.m_nGold = 5000; d.m_dictUnit[unit.m_nUnitUID].m_byUpgStep = 1; });
			GameSession.Click("PopupUnitInfo/Board/BtnPromotion");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => PageUnitEvolution.obj != null, "PopupUnitEvolution", 15f);
			Assert.Equal(2, OnServer(d => (byte)d.m_dictUnit[unit.m_nUnitUID].m_byUpgStep));
			Assert.Equal(4000, OnServer(d => d.m_nGold));
			string screen = GameSession.Screen();
			Assert.Contains("PopupUnitEvolution/Board/Stat/Str/Changed = \"+", screen);
			Assert.Contains("PopupUnitInfo/Board/Grade = \"" + Info.GetGradeColor(Info.Unit.GetUnitPromotion(2), string.Empty, true) + "\"", screen);
		}
		finally
		{
			Popups.CloseAll();
			Both(d => { d.m_dictUnit[unit.m_nUnitUID].m_byUpgStep = 1; d.m_dictUnit[unit.m_nUnitUID].m_nUnitExp = 0; });
		}
	}

	[Fact]
	public void GrowthTakesThePiecesAndGoldOfTheNextGradesRow()
	{
		// Grade 1 to 2 asks UnitGrade row 2 (Info.Checker_UnitGrowth): 20 pieces and 2000 gold; 19 are refused.
		JUnitInfo unit = OpenFirstUnit(() => 0);
		short id = (short)unit.m_sUnitID;
		try
		{
			Both(d => { d.m_nGold = 5000; d.m_dictUnit[unit.m_nUnitUID].m_byUnitGrade = 1; });
			HoldPieces(id, 19);
			GameSession.Click("PopupUnitInfo/Board/BtnGrowth");
			Expect(() => GameSession.Screen().Contains("/Frame/Text = \"" + STR.Get("UI0140") + "\""), "the refusal");
			Assert.Null(PageMsgBox.obj);

			HoldPieces(id, 21);
			GameSession.Click("PopupUnitInfo/Board/BtnGrowth");
			Assert.Contains("MsgBox/Board/Inner/Text = \"" + STR.Get("UI0022") + " 2000\"", GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => (byte)unit.m_byUnitGrade == 2, "the growth");
			Assert.Equal(1, Have(EMoneyType.eUnitPiece, id));
			Assert.Equal(3000, Info.jAccountInfo.m_nGold);
			lock (Accounts.Sync)
			{
				Assert.Equal(1, Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eUnitPiece, id));
				Assert.Equal(3000, Popups.ServerAccount.Data.m_nGold);
			}
		}
		finally
		{
			Popups.CloseAll();
			Both(d => d.m_dictUnit[unit.m_nUnitUID].m_byUnitGrade = 1);
		}
	}

	[Fact]
	public void UnitIsSummonedForThePiecesItsRowAsks()
	{
		// Unit 5, not owned (a chapter reward may have given it): its row after the owned ones asks
		// GetUnitPieceCount_Max(CreateGrade 1 - 1), UnitGrade row 1's 10 pieces. With 9 the row
		// shows 9/10 and opens its description; with 12 it summons (UnitCreate_REQ), taking 10.
		const short id = 5;
		GameSession.EnsureAtGate();
		JUnitInfo had = Info.GetUnitInfoByID(id), hadOnServer = null;
		if (had != null)
			lock (Accounts.Sync)
			{
				hadOnServer = Popups.ServerAccount.Data.m_dictUnit[had.m_nUnitUID];
				Both(d => d.m_dictUnit.Remove(had.m_nUnitUID));
			}
		string row = "PopupUnitList/Board/Scroll/Content/Elt" + Info.jAccountInfo.m_dictUnit.Count.ToString("000");
		try
		{
			HoldPieces(id, 9);
			Popups.Open("TopBar/Menu/Units", () => PageUnitList.obj != null && GameSession.Buttons().Contains(row));
			Assert.Contains(row + "/Info = \"9/10\"", GameSession.Screen());
			GameSession.Click(row);
			Expect(() => PageUnitInfo.obj != null && Info.curSelOnlyViewUnitID == id, "the description of unit 5");
			Popups.CloseAll();

			HoldPieces(id, 12);
			Popups.Open("TopBar/Menu/Units", () => PageUnitList.obj != null && GameSession.Buttons().Contains(row));
			Assert.Contains(row + "/Info = \"" + STR.Get("UI0048") + "\"", GameSession.Screen());
			GameSession.Click(row);
			Expect(() => Info.GetUnitInfoByID(id) != null && PageUnitInfo.obj != null, "the summoned unit");
			Assert.Equal(2, Have(EMoneyType.eUnitPiece, id));
			lock (Accounts.Sync)
				Assert.Equal(2, Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eUnitPiece, id));
		}
		finally
		{
			Popups.CloseAll();
			JUnitInfo made = Info.GetUnitInfoByID(id);
			if (made != null)
				Both(d => d.m_dictUnit.Remove(made.m_nUnitUID));
			if (had != null)
				lock (Accounts.Sync)
				{
					Info.jAccountInfo.m_dictUnit[had.m_nUnitUID] = had;
					Popups.ServerAccount.Data.m_dictUnit[had.m_nUnitUID] = hadOnServer;
				}
		}
	}

	/// <summary>The account holds count pieces of the unit, on the server and in the client.</summary>
	static void HoldPieces(short unitID, int count)
	{
		JDropInfo drop = new JDropInfo();
		lock (Accounts.Sync)
			Rewards.Give(Popups.ServerAccount, (byte)EMoneyType.eUnitPiece, unitID, 1, drop, null);
		Info.jAccountInfo.InsertItem(drop);
		Both(d => SetPieces(d, unitID, count));
	}

	[Fact]
	public void SmeltingRaisesTheStepThenTheGradeOfTheSelectedPiece()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			Both(d => { d.m_nGold = 5000; SetCount(d, 7, 5); SetCount(d, 8, 5);
				JEquipmentInfo e = d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment[1]; e.m_bySmeltingGrade = 1; e.m_bySmeltingStep = 9; });
			GameSession.Click("PopupUnitInfo/Board/Panel0/EquipSlot_1");
			Expect(() => PageItemUpgrade.obj != null, "PopupItemUpgrade");
			GameSession.Click("PopupItemUpgrade/Board/Tabs/Tab2");
			// Grade 1 (Step 10): one step for a step stone and 100 gold, then the grade for 2 grade stones and 500 gold.
			GameSession.Click("PopupItemUpgrade/Board/Panel2/BtnStep");
			Expect(() => Have(EMoneyType.eConsumeItem, 7) == 4, "the smelting step");
			Assert.Equal(4900, Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupItemUpgrade/Board/Panel2/BtnGrade");
			Expect(() => Have(EMoneyType.eConsumeItem, 8) == 3, "the smelting grade");
			Assert.Equal(4400, OnServer(d => d.m_nGold));
			Assert.Contains("PopupItemUpgrade/Board/Select/Smelt = \"2-0\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
			// Later battles of the session see the unit as it was.
			Both(d => { JEquipmentInfo e = d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment[1]; e.m_bySmeltingGrade = 1; e.m_bySmeltingStep = 0; });
		}
	}

	[Fact]
	public void EnchantAllRaisesEveryPieceToTheLevelThePlanShows()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			// Level 1 costs one red magic stone (and no gold) a piece: the plan's first step takes all
			// nine pieces to +1 for 9 of the 10 stones (the 10th would take one piece to +2).
			Both(d => { SetCount(d, 6, 10); foreach (JEquipmentInfo e in d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment.Values) e.m_sEnchantLevel = 0; });
			GameSession.Click("PopupUnitInfo/Board/Panel0/BtnEnchantAll");
			Expect(() => PageEquipCustomUpg.obj != null, "PopupEquipCustomUpg");
			Expect(() => GameSession.Screen().Contains("PopupEquipCustomUpg/Board/PriceInfo/CostInfo/TextMat_1 = \"9 "), "the plan's 9 stones");
			GameSession.Click("PopupEquipCustomUpg/Board/BtnStart");
			Expect(() => Have(EMoneyType.eConsumeItem, 6) == 1, "the enchanting", 20f);
			Expect(() => OnServer(d => { int n = 0; foreach (JEquipmentInfo e in d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment.Values) n += (short)e.m_sEnchantLevel; return n; }) == 9, "nine pieces at +1");
		}
		finally
		{
			Popups.CloseAll();
			Both(d => { foreach (JEquipmentInfo e in d.m_dictUnit[unit.m_nUnitUID].m_dictEquipment.Values) e.m_sEnchantLevel = (short)0; });
		}
	}

	[Fact]
	public void CostumeIsBoughtWornAndUpgraded()
	{
		JUnitInfo unit = OpenUnit(1);
		string row = "PopupShopCostume/Board/List/ScrollGroup/ScrollRect/Elt01/";
		try
		{
			Both(d => d.m_nGold = 999);
			GameSession.Click("PopupUnitInfo/Board/BtnCostume");
			Expect(() => GameSession.Buttons().Contains(row + "ButtonBuy"), "costume 2 on sale");
			// Short of its 1000 gold, the client refuses with its own message and opens no confirm.
			GameSession.Click(row + "ButtonBuy");
			Assert.Contains("SystemMessage/Frame/Text = \"" + STR.Get("eFRET_MONEY_NOT_ENOUGH") + "\"", GameSession.Screen());
			Assert.DoesNotContain("MsgBox/Board/BtnYes", GameSession.Buttons());
			Both(d => d.m_nGold = 5000);
			GameSession.Click(row + "ButtonBuy");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => GameSession.Buttons().Contains(row + "ButtonEquip"), "costume 2 owned");
			GameSession.Click(row + "ButtonEquip");
			Expect(() => (short)unit.m_sCostumeID == 2, "costume 2 worn");
			// Costume 2 upgrades to 3 for the difference of their prices (3000 - 1000 gold); the unit wears 3.
			GameSession.Click(row + "ButtonUpgrade");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => (short)unit.m_sCostumeID == 3, "costume 3 worn");
			Assert.Equal(2000, OnServer(d => d.m_nGold));
			lock (Accounts.Sync)
			{
				Assert.Contains((short)3, Popups.ServerAccount.Data.m_listCostume);
				Assert.DoesNotContain((short)2, Popups.ServerAccount.Data.m_listCostume);
			}
		}
		finally
		{
			Popups.CloseAll();
			Both(d => d.m_dictUnit[unit.m_nUnitUID].m_sCostumeID = (short)-1);
		}
	}

	[Fact]
	public void PiecesTranscendAndAwakenAUnitAtItsLastGrade()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		short id = (short)unit.m_sUnitID;
		const string Right = "PopupUnitPieceInfo/Board/RightPanel/";
		try
		{
			Both(d => { d.m_nGold = 5000; d.m_sAwakenTryUnitID = -1; SetCount(d, 24, 2);
				JUnitInfo u = d.m_dictUnit[unit.m_nUnitUID]; u.m_byUnitGrade = 2; u.m_byAwakenGrade = 0; u.m_listTranscendLv[0] = 0; });
			JDropInfo drop = new JDropInfo();
			lock (Accounts.Sync)
				Rewards.Give(Popups.ServerAccount, (byte)EMoneyType.eUnitPiece, id, 30, drop, null);
			Info.jAccountInfo.InsertItem(drop.m_listUnitPieceInfo[0]);
			int pieces = Have(EMoneyType.eUnitPiece, id);
			GameSession.Click("PopupUnitInfo/Board/BtnPieceInfo");
			Expect(() => PageUnitPieceInfo.obj != null, "PopupUnitPieceInfo");
			// Transcend level 0 -> 1 for TranscendPrice (5) pieces.
			GameSession.Click("PopupUnitPieceInfo/Board/LeftPanel/EffectElt0/BtnLvUp");
			Expect(() => (byte)unit.m_listTranscendLv[0] == 1, "the transcendence");
			Assert.Equal(pieces - 5, Have(EMoneyType.eUnitPiece, id));
			GameSession.Click(Right + "ShadowAwakenPart/BtnStart");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => GameSession.Buttons().Contains(Right + "AwakenUnitPart/BtnAwaken"), "the awakening start");
			// Give up (confirm_awake_cancel) and start again.
			GameSession.Click(Right + "AwakenUnitPart/BtnCancel");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => Info.jAccountInfo.m_sAwakenTryUnitID == -1 && GameSession.Buttons().Contains(Right + "ShadowAwakenPart/BtnStart"), "the awakening given up");
			GameSession.Click(Right + "ShadowAwakenPart/BtnStart");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => GameSession.Buttons().Contains(Right + "AwakenUnitPart/BtnAwaken"), "the awakening started again");
			// UnitAwaken grade 1: 10 pieces, 1 awaken stone, 1000 gold.
			GameSession.Click(Right + "AwakenUnitPart/BtnAwaken");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => PageUnitEvolution.obj != null, "PopupUnitEvolution", 15f);
			// No new skill (180) and the awakening's bonus row (82): the board loses both.
			Assert.Equal(620f - 180f - 82f, ((UnityEngine.RectTransform)PageUnitEvolution.obj.transform.Find("Board")).rect.height);
			Assert.Equal(1, (byte)unit.m_byAwakenGrade);
			Assert.Equal(pieces - 15, Have(EMoneyType.eUnitPiece, id));
			Assert.Equal(pieces - 15, OnServer(d => Rewards.Amount(Popups.ServerAccount, (byte)EMoneyType.eUnitPiece, id)));
			Assert.Equal(1, Have(EMoneyType.eConsumeItem, 24));
			Assert.Equal(4000, OnServer(d => d.m_nGold));
		}
		finally
		{
			Popups.CloseAll();
			Both(d => { JUnitInfo u = d.m_dictUnit[unit.m_nUnitUID]; u.m_byUnitGrade = 1; u.m_byAwakenGrade = 0; u.m_listTranscendLv[0] = 0; d.m_sAwakenTryUnitID = -1; });
		}
	}

	// ------------------------------------------------------------------ training

	[Fact]
	public void AutoTrainingRunsTheCountAndTheUnitKeepsTheLastSavedRun()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			Both(d => { d.m_nGold = 10000; SetCount(d, 4, 10); SetCount(d, 20, 0); d.m_bFreeTraning = false;
				JUnitInfo u = d.m_dictUnit[unit.m_nUnitUID]; u.m_byTrainingStep = 1; for (byte b = 1; b <= 3; b++) u.m_dictTrainingStatVal[b] = (short)0; });
			GameSession.Click("PopupUnitInfo/Board/BtnTraining");
			Expect(() => GameSession.Buttons().Contains("PopupTraining/Board/TrainingCenter/BtnAuto"), "PopupTraining");
			GameSession.Click("PopupTraining/Board/TrainingCenter/BtnAuto");
			Expect(() => PageAutoTraining.obj != null, "PopupAutoTraining");
			// Option 1: keep a run when the sum of the stats rises; 10 runs of type 1 (1000 gold and a stone each).
			GameSession.Click("PopupAutoTraining/Board/OptionType/chkOption1");
			GameSession.Click("PopupAutoTraining/Board/BtnStart");
			Expect(() => PageTrainingResult.obj != null, "PopupTrainingResult");
			Expect(() => GameSession.Screen().Contains("PopupTrainingResult/Board/FinalResult/Stat"), "the final result", 15f);
			Assert.Contains("PopupTrainingResult/Board/List/ScrollGroup/ScrollRect/Elt009/Idx = \"10\"", GameSession.Screen());
			Assert.Equal(0, Info.jAccountInfo.m_nGold);
			Assert.Equal(0, Have(EMoneyType.eConsumeItem, 4));
			for (byte b = 1; b <= 3; b++)
				Assert.Equal((short)unit.m_dictTrainingStatVal[b], OnServer(d => (short)d.m_dictUnit[unit.m_nUnitUID].m_dictTrainingStatVal[b]));
		}
		finally
		{
			Popups.CloseAll();
			Both(d => { d.m_nGold = 10000; for (byte b = 1; b <= 3; b++) d.m_dictUnit[unit.m_nUnitUID].m_dictTrainingStatVal[b] = (short)0; });
		}
	}

	[Fact]
	public void TrainingStepUpShowsTheStepBeforeAndAfter()
	{
		JUnitInfo unit = OpenFirstUnit(() => 0);
		try
		{
			// A base stat at step 1's MaxStatVal (10); step 2 asks ReqCount 1 stone.
			Both(d => { SetCount(d, 4, 3); JUnitInfo u = d.m_dictUnit[unit.m_nUnitUID]; u.m_byTrainingStep = 1; u.m_dictTrainingStatVal[(byte)1] = (short)10; });
			GameSession.Click("PopupUnitInfo/Board/BtnTraining");
			Expect(() => GameSession.Buttons().Contains("PopupTraining/Board/TrainingCenter/Info/BtnLevelup"), "PopupTraining");
			GameSession.Click("PopupTraining/Board/TrainingCenter/Info/BtnLevelup");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => PageTrainingCenterLvUpResult.obj != null, "PopupTrainingCenterLvUpResult");
			Assert.Contains("PopupTrainingCenterLvUpResult/Board/After/Level = \"" + STR.Get("UI0135", "2") + "\"", GameSession.Screen());
			Assert.Equal(2, OnServer(d => d.m_dictUnit[unit.m_nUnitUID].m_byTrainingStep));
			Assert.Equal(2, Have(EMoneyType.eConsumeItem, 4));
		}
		finally
		{
			Popups.CloseAll();
			Both(d => { d.m_dictUnit[unit.m_nUnitUID].m_byTrainingStep = 1; d.m_dictUnit[unit.m_nUnitUID].m_dictTrainingStatVal[(byte)1] = (short)0; });
		}
	}

	// ------------------------------------------------------------------ the bag's unit items

	[Fact]
	public void JokerPiecesBecomePiecesOfTheUnitChosen()
	{
		GameSession.EnsureAtGate();
		try
		{
			Both(d => SetCount(d, 10, 4));
			UseFromBag(10);
			Expect(() => PageAllMyUnit.obj != null, "PopupAllMyUnit");
			short id = (short)Any.CHILD<DynamicSlot>(PageAllMyUnit.obj.rtScrollRect, "Elt0").slotID;
			GameSession.Click("PopupAllMyUnit/Board/Scroll/Content/Elt0");
			Expect(() => PageJokerUnitPiece.obj != null, "PopupJokerUnitPiece");
			int pieces = Have(EMoneyType.eUnitPiece, id);
			GameSession.Click("PopupJokerUnitPiece/Board/BtnMax");
			GameSession.Click("PopupJokerUnitPiece/Board/BtnUse");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => Have(EMoneyType.eUnitPiece, id) == pieces + 4, "four pieces");
			Assert.Equal(0, Have(EMoneyType.eConsumeItem, 10));
			Expect(() => PageJokerUnitPiece.obj == null, "PopupJokerUnitPiece closed");
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ChoiceItemGivesThePiecesOfTheUnitChosen()
	{
		GameSession.EnsureAtGate();
		try
		{
			Both(d => SetCount(d, 23, 1));
			int pieces = Have(EMoneyType.eUnitPiece, 2);
			UseFromBag(23);
			Expect(() => PageSelectRewardUnit.obj != null, "PopupSelectRewardUnit");
			// Random box 3 (the item's Value): 10 pieces of units 1, 2, 3 or 5.
			Assert.Contains("PopupSelectRewardUnit/Board/Unit1/Cnt = \"x10\"", GameSession.Screen());
			GameSession.Click("PopupSelectRewardUnit/Board/Unit1");
			GameSession.Click("PopupSelectRewardUnit/Board/BtnGet");
			Expect(() => Have(EMoneyType.eUnitPiece, 2) == pieces + 10, "ten pieces of unit 2");
			Assert.Equal(0, Have(EMoneyType.eConsumeItem, 23));
			Assert.NotNull(PageMultipleReward.obj);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void ExpPotionOfTheBagFeedsTheUnitOfTheRowPressed()
	{
		GameSession.EnsureAtGate();
		try
		{
			Both(d => SetCount(d, 25, 3));
			UseFromBag(25);
			Expect(() => PageUnitList.obj != null && PageUnitList.obj.listType == UnitListElt.EUnitListType.eExp, "PopupExpUnitList");
			long uid = Any.CHILD<UnitListElt>(PageUnitList.obj.rtScrollRect, "Elt001").GetUnitUID();
			JUnitInfo unit = Info.GetUnitInfo(uid);
			// The unit stops one short of the end of the account's level.
			int cap = Info.Unit.GetUnitMaxExp(Info.accountLv) - 1;
			Both(d => d.m_dictUnit[uid].m_nUnitExp = 0);
			GameSession.Click("PopupExpUnitList/Board/Scroll/Content/Elt001");
			Expect(() => Have(EMoneyType.eConsumeItem, 25) == 2, "one potion used");
			Assert.Equal(Math.Min(500, cap), (int)unit.m_nUnitExp);
			Assert.Equal(Math.Min(500, cap), OnServer(d => d.m_dictUnit[uid].m_nUnitExp));
			Assert.Contains("PopupExpUnitList/Board/RemainPotion = \"" + STR.Get("UI0035", "2") + "\"", GameSession.Screen());
			Both(d => d.m_dictUnit[uid].m_nUnitExp = 0);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// ------------------------------------------------------------------ spirits

	[Fact]
	public void SpiritIsSummonedGrownAndMadeActive()
	{
		const string Tree = "PopupSpiritList/Board/Tree/Scroll/Content/SpiritListElt(Clone)[0]";
		GameSession.EnsureAtGate();
		try
		{
			Both(d => { d.m_nGold = 5000; d.m_dictSpirit.Clear(); d.m_dictSpiritActive.Clear();
				foreach (JSpiritStoneInfo s in d.m_dictSpiritStone.Values) if (s.m_sSpiritStoneID == 2) s.m_nSpiritStoneCnt = 20; });
			Popups.Open("TopBar/Menu/Spirits", () => PageSpiritList.obj != null && GameSession.Buttons().Contains(Tree));
			// The first of the tree is spirit 2 (a child of the root, class 1): 10 stones summon it at grade 1.
			GameSession.Click(Tree);
			Expect(() => PageSpiritInfo.obj != null, "PopupSpiritInfo");
			GameSession.Click("PopupSpiritInfo/Board/BtnSummon");
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => Info.GetSpiritInfoByID(2) != null, "spirit 2");
			Assert.Equal(10, Have(EMoneyType.eSpiritStone, 2));
			// Grade 2: 10 more stones and 1000 gold (Info.Checker_SpiritGrowth: 999 are refused); then the growth show.
			Both(d => d.m_nGold = 999);
			GameSession.Click("PopupSpiritInfo/Board/BtnGrowth");
			Expect(() => GameSession.Screen().Contains("/Frame/Text = \"" + STR.Get("UI0046") + "\""), "the refusal");
			Assert.Null(PageMsgBox.obj);
			Both(d => d.m_nGold = 5000);
			GameSession.Click("PopupSpiritInfo/Board/BtnGrowth");
			Assert.Contains("MsgBox/Board/Inner/Text = \"" + STR.Get("UI0022") + " 1000\"", GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			Expect(() => PageUnitEvolution.obj != null, "PopupUnitEvolution", 15f);
			Assert.Equal(2, (byte)Info.GetSpiritInfoByID(2).m_bySpiritGrade);
			Assert.Equal(4000, OnServer(d => d.m_nGold));
			Popups.CloseAll();

			Popups.Open("TopBar/Menu/Spirits", () => PageSpiritList.obj != null);
			GameSession.Click("PopupSpiritList/Board/BtnSet");
			Expect(() => GameSession.Buttons().Contains("PopupSetPartySpirit/Board/Inven/Scroll/Content/Elt000"), "PopupSetPartySpirit");
			GameSession.Click("PopupSetPartySpirit/Board/Inven/Scroll/Content/Elt000");
			GameSession.Click("PopupSetPartySpirit/Board/BtnStart");
			Expect(() => PageSetPartySpirit.obj == null, "the active spirits set");
			Assert.Contains(Info.GetSpiritInfoByID(2).m_nSpiritUID, OnServerActive());
		}
		finally
		{
			Popups.CloseAll();
			// An active spirit's skill would buff the units of later battles.
			Both(d => d.m_dictSpiritActive.Clear());
		}
	}

	static List<long> OnServerActive()
	{
		lock (Accounts.Sync)
			return new List<long>(Popups.ServerAccount.Data.m_dictSpiritActive.Keys);
	}

	// ------------------------------------------------------------------ rules of the stand-in (other accounts, straight to the server)

	/// <summary>A new account made on the server (its start: three units, gold 10000, the items of Units.GiveStart).</summary>
	static Account Fresh(string name)
	{
		lock (Accounts.Sync)
			return Accounts.Login(name + "@units", 1);
	}

	internal static JError Ask(Account a, EEventID id, Action<JEventBuff> write)
	{
		JEvent req = new JEvent(id);
		write(req.Write());
		return GameClient.Request(Ports.Game, req, a.UID, (short)a.Data.m_sAuthCode).m_eRetValue;
	}

	static JUnitInfo FirstUnit(Account a, short id = 1)
	{
		lock (Accounts.Sync)
			foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
				if ((short)u.m_sUnitID == id)
					return u;
		return null;
	}

	[Fact]
	public void SmeltingFillsAGradesStepsBeforeItsGradeAndEnchantingCostsItsStones()
	{
		Account a = Fresh("smelt");
		JUnitInfo u = FirstUnit(a);
		long uid = u.m_nUnitUID;
		// EquipSmelt grade 1: Step 10 at one stone and 100 gold each; the grade only once they are all done.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSmeltingGradeUp_REQ, w => w.Put(uid).Put((byte)0)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSmeltingStepUp_REQ, w => w.Put(uid).Put((byte)0).Put((byte)11)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSmeltingStepUp_REQ, w => w.Put(uid).Put((byte)0).Put((byte)10)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSmeltingStepUp_REQ, w => w.Put(uid).Put((byte)0).Put((byte)1)));
		Assert.Equal(9000, a.Data.m_nGold);
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSmeltingGradeUp_REQ, w => w.Put(uid).Put((byte)0)));
		Assert.Equal(2, (byte)u.m_dictEquipment[0].m_bySmeltingGrade);
		Assert.Equal(0, (byte)u.m_dictEquipment[0].m_bySmeltingStep);
		Assert.Equal(8500, a.Data.m_nGold);
		Assert.Equal(3, Rewards.Amount(a, (byte)EMoneyType.eConsumeItem, 8));

		// Enchant levels 1..4 cost max(1, floor(sqrt(n))) red magic stones: 1 + 1 + 1 + 2, and no gold below level 100.
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eEquipEnchantLevelUp_REQ, w => w.Put(uid).Put((byte)1).Put((byte)4)));
		Assert.Equal(4, (short)u.m_dictEquipment[1].m_sEnchantLevel);
		Assert.Equal(5, Rewards.Amount(a, (byte)EMoneyType.eConsumeItem, 6));
		Assert.Equal(8500, a.Data.m_nGold);
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eEquipEnchantLevelUp_REQ, w => w.Put(uid).Put((byte)2).Put((byte)6)));
		Assert.Equal(0, (short)u.m_dictEquipment[2].m_sEnchantLevel);
	}

	[Fact]
	public void TranscendenceAndAwakeningAskTheLastGradeAndOneUnitAtATime()
	{
		Account a = Fresh("awaken");
		JUnitInfo u = FirstUnit(a), other = FirstUnit(a, 2);
		JDropInfo drop = new JDropInfo();
		lock (Accounts.Sync)
			Rewards.Give(a, (byte)EMoneyType.eUnitPiece, 1, 40, drop, null);
		// Grade 1 of 2: no transcendence, no awakening.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eTranscend_REQ, w => w.Put(u.m_nUnitUID).Put((byte)0)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnit_Awaken_Start_REQ, w => w.Put(u.m_nUnitUID)));
		u.m_byUnitGrade = 2;
		other.m_byUnitGrade = 2;
		// Levels 0..4 cost TranscendPrice (5) pieces, level 5 twice that (one more price every 5 levels).
		u.m_listTranscendLv[0] = 4;
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eTranscend_REQ, w => w.Put(u.m_nUnitUID).Put((byte)0)));
		Assert.Equal(35, Rewards.Amount(a, (byte)EMoneyType.eUnitPiece, 1));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eTranscend_REQ, w => w.Put(u.m_nUnitUID).Put((byte)0)));
		Assert.Equal(25, Rewards.Amount(a, (byte)EMoneyType.eUnitPiece, 1));
		Assert.Equal(6, (byte)u.m_listTranscendLv[0]);

		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eUnit_Awaken_Start_REQ, w => w.Put(u.m_nUnitUID)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnit_Awaken_Start_REQ, w => w.Put(other.m_nUnitUID)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnit_Awaken_Complete_REQ, w => w.Put(other.m_nUnitUID)));
		// The unit being awakened is not transcended.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eTranscend_REQ, w => w.Put(u.m_nUnitUID).Put((byte)0)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eUnit_Awaken_Giveup_REQ, w => w.Put(u.m_nUnitUID)));
		Assert.Equal(-1, a.Data.m_sAwakenTryUnitID);
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eUnit_Awaken_Start_REQ, w => w.Put(other.m_nUnitUID)));
		// Unit 2 has no pieces for UnitAwaken grade 1 (10).
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnit_Awaken_Complete_REQ, w => w.Put(other.m_nUnitUID)));
		Assert.Equal(0, (byte)other.m_byAwakenGrade);
		Assert.Equal(2, Rewards.Amount(a, (byte)EMoneyType.eConsumeItem, 24));
	}

	[Fact]
	public void AutoTrainingKeepsARunOnlyWhenEveryChosenStatRises()
	{
		Account a = Fresh("autotrain");
		JUnitInfo u = FirstUnit(a);
		Dictionary<byte, bool> strOnly = new Dictionary<byte, bool> { { 0, false }, { 1, true }, { 2, false }, { 3, false } };
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eTraingingAuto_REQ, w => w.Put(u.m_nUnitUID).Put((byte)1).Put(10).Put(new Dictionary<byte, bool> { { 0, false } })));
		JEvent req = new JEvent(EEventID.eTraingingAuto_REQ);
		req.Write().Put(u.m_nUnitUID).Put((byte)1).Put(10).Put(strOnly);
		JEvent ack = GameClient.Request(Ports.Game, req, a.UID, (short)a.Data.m_sAuthCode);
		Assert.Equal(JError.eFRET_OK, ack.m_eRetValue);
		long uid = 0;
		Dictionary<int, JTrainingResult> runs = new Dictionary<int, JTrainingResult>();
		Dictionary<UtilSys.JByte, UtilSys.JShort> stats = new Dictionary<UtilSys.JByte, UtilSys.JShort>();
		ack.Read().Get(ref uid).Get(ref runs).Get(ref stats);
		Assert.Equal(10, runs.Count);
		// The stats start at 0 and stay within 0..MaxStatVal (10); each kept run adds its changes.
		int[] kept = new int[4];
		foreach (JTrainingResult run in runs.Values)
		{
			Assert.Equal(run.m_dictStatVal[1] > 0, run.m_bIsSave);
			if (run.m_bIsSave)
				for (byte b = 1; b <= 3; b++)
					kept[b] = Math.Max(0, Math.Min(10, kept[b] + run.m_dictStatVal[b]));
		}
		for (byte b = 1; b <= 3; b++)
			Assert.Equal(kept[b], (short)stats[b]);
		Assert.Equal(0, a.Data.m_nGold);
		// No gold left for another 10 runs; free training items (eFreeTraining) pay without gold.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eTraingingAuto_REQ, w => w.Put(u.m_nUnitUID).Put((byte)1).Put(10).Put(strOnly)));
		lock (Accounts.Sync)
			Rewards.Give(a, (byte)EMoneyType.eConsumeItem, 20, 3, new JDropInfo(), null);
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eTrainingFreeTicket_REQ, w => w.Put(u.m_nUnitUID).Put((byte)1).Put(4).Put(strOnly)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eTrainingFreeTicket_REQ, w => w.Put(u.m_nUnitUID).Put((byte)1).Put(3).Put(strOnly)));
		Assert.Equal(0, Rewards.Amount(a, (byte)EMoneyType.eConsumeItem, 20));
	}

	[Fact]
	public void SpiritsNeedTheirChildrenAndActiveSlotsOpenWithTheAccountLevel()
	{
		Account a = Fresh("spirit");
		// Spirit 1 (the root) needs spirits 2 and 3, its children, first.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSpiritCreate_REQ, w => w.Put((short)1)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSpiritCreate_REQ, w => w.Put((short)2)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSpiritCreate_REQ, w => w.Put((short)2)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSpiritCreate_REQ, w => w.Put((short)3)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSpiritCreate_REQ, w => w.Put((short)1)));
		List<long> spirits = new List<long>(a.Data.m_dictSpirit.Keys);
		JSpiritInfo root = null;
		foreach (JSpiritInfo s in a.Data.m_dictSpirit.Values)
			if ((short)s.m_sSpiritID == 1)
				root = s;
		// Summoned at the grade of its Class (3, TotReqPieceCnt 20 stones).
		Assert.Equal(3, (byte)root.m_bySpiritGrade);
		Assert.Equal(0, Rewards.Amount(a, (byte)EMoneyType.eSpiritStone, 1));
		// Account level 1 opens one active slot (Info.SPIRIT_SLOT_OPEN_LV); a passive skill stops at the account level.
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSpiritActiveSetting_REQ, w => w.Put(new List<long> { spirits[0], spirits[1] })));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSpiritActiveSetting_REQ, w => w.Put(new List<long> { root.m_nSpiritUID })));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eSpirit_PassiveLvup_REQ, w => w.Put(root.m_nSpiritUID).Put(0)));
		a.Data.m_nExp = 100;	// AccountLevel 1 ends at TotalExp 100: level 2
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eSpirit_PassiveLvup_REQ, w => w.Put(root.m_nSpiritUID).Put(0)));
		Assert.Equal(2, (byte)root.m_listPassiveLv[0]);
		// SpiritSkillLevel 2, Gold3 for a class 3 spirit.
		Assert.Equal(10000 - 600, a.Data.m_nGold);
	}

	[Fact]
	public void CostumesJokerPiecesAndChoicesAreRefusedOutsideTheirRules()
	{
		Account a = Fresh("refusals");
		JUnitInfo u = FirstUnit(a), other = FirstUnit(a, 2);
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eCostumeBuy_REQ, w => w.Put((short)2)));
		// Costume 2 is unit 1's: unit 2 cannot wear it; unit 1 can, and can take it off (-1).
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eCostumeChange_REQ, w => w.Put(other.m_nUnitUID).Put((short)2)));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eCostumeChange_REQ, w => w.Put(u.m_nUnitUID).Put((short)1)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eCostumeChange_REQ, w => w.Put(u.m_nUnitUID).Put((short)2)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eCostumeChange_REQ, w => w.Put(u.m_nUnitUID).Put((short)-1)));
		// Costume 3 is sold only through the upgrade; the upgrade is refused without its price.
		a.Data.m_nGold = 1999;
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eCostumeUpgrade_REQ, w => w.Put((short)2)));
		Assert.Contains((short)2, a.Data.m_listCostume);

		// 20 joker pieces: no more than held; none left for the lower joker (none held).
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnitJokerConversion_REQ, w => w.Put(u.m_nUnitUID).Put(21)));
		Assert.Equal(JError.eFRET_OK, Ask(a, EEventID.eUnitJokerConversion_REQ, w => w.Put(u.m_nUnitUID).Put(20)));
		Assert.Equal(20, Rewards.Amount(a, (byte)EMoneyType.eUnitPiece, 1));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eUnitLowerJokerConversion_REQ, w => w.Put(u.m_nUnitUID).Put(1)));

		// The choice gives only a reward of its box (3: pieces of units 1, 2, 3, 5).
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eChoiceReward_REQ, w => w.Put((short)23).Put(new JResultRandomBoxInfo(JDict.ERandomBoxRewardType.eUnitPiece, 4, -1))));
		Assert.Equal(JError.eFRET_FAILED, Ask(a, EEventID.eChoiceReward_REQ, w => w.Put((short)23).Put(new JResultRandomBoxInfo(JDict.ERandomBoxRewardType.eUnit, 2, -1))));
		Assert.Equal(1, Rewards.Amount(a, (byte)EMoneyType.eConsumeItem, 23));
	}
}

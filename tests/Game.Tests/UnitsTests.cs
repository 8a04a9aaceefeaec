using System;
using JClass;
using Server;
using Xunit;

// Job "units and training": the top bar's Units -> PopupUnitList -> a unit's row -> PopupUnitInfo;
// Level up -> PopupUnitLevelUp -> a potion's Use (UnitExpPotion_REQ); the skill tab's level up
// (Skill_LevelUp_REQ); an equipment slot -> PopupItemUpgrade -> "To max" (EquipItemLvUpMax_REQ);
// Training -> PopupTraining -> a training (Training_REQ) -> Save (TraingingSave_REQ).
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
			Assert.True(GameSession.RunUntil(() => (short)unit.m_dictTrainingStatVal[(byte)2] == (short)result[(byte)2]
				&& (short)unit.m_dictTrainingStatVal[(byte)1] == (short)result[(byte)1], 10f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal((short)result[(byte)3], (short)Popups.ServerAccount.Data.m_dictUnit[unit.m_nUnitUID].m_dictTrainingStatVal[(byte)3]);
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}

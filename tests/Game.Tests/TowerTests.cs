using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "tower": the gate's tower building -> Tower_Enter_REQ / Tower_Floor_Enter_REQ -> scene
// "Tower" (PageTower) -> Enter (PopupTowerFloorInfo) -> Start (PopupSetParty) ->
// Tower_Floor_Start_REQ -> a TWR_Battle in scene "Battle" -> Tower_Floor_Finish_REQ -> the score
// title -> next floor (Tower_Floor_Enter_REQ) back in the tower; the tower money the score earned buys a
// buff in the tower shop (PopupTowerShop: Tower_Buff_List_REQ, Tower_Buff_Buy_REQ); the ranking's rewards.
// A new day brings the day's counts back and sweeps (Tower_Floor_Skip_REQ) the floors won before; a shop
// floor is left (Tower_Shop_Floor_Finish_REQ) once its box is opened; the arena floor's party hires helpers
// (Tower_Helper_Employ_REQ), who stand in its teams and fight its three rounds (a TWR_Arena in "BattleTeam").
[CleanLog]
public class TowerTests
{
	[Fact]
	public void AWonFloorScoresAndOpensTheNextFloor()
	{
		GameSession.EnsureAtGate();
		CameraGate gate = Object.FindObjectOfType<CameraGate>();
		GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
		GameSession.Click("Lobby/Tower");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "Tower" && PageTower.obj != null, "the tower");
		try
		{
			GameSession.Wait(1f);
			byte floor = PageTower.curFloor;
			short enters = PageTower.infoToday.m_sRemainEnterCnt;
			Assert.Equal(PageTower.infoToday.m_byTodayTopFloor + 1, floor);

			// The floor's reward box: the first opening is free.
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PageTower/FloorInfo/BtnRewardBox");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the box's reward");
			Assert.Equal(1, PageTower.infoCurFloor.m_byRewardOpenCnt);
			Assert.Equal(cubic, Info.jAccountInfo.m_nCubic);
			GameSession.Wait(1f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Adventure.Expect(() => PageMgr.onlyRootPage, "the tower");

			GameSession.Click("PageTower/FloorInfo/BtnEnter");
			Adventure.Expect(() => PageTowerFloorInfo.obj != null, "PopupTowerFloorInfo");
			Assert.Contains("TOWER_FLOOR_" + floor, GameSession.Screen());
			GameSession.Click("PopupTowerFloorInfo/Board/BtnStart");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			Adventure.StartParty();
			Assert.Equal(World.Type.TWR_Battle, World.single.m_eWorldType);
			Assert.Equal(enters - 1, PageTower.infoToday.m_sRemainEnterCnt);

			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the floor's result", 180f);
			Assert.Equal(floor, PageTower.infoToday.m_byTodayTopFloor);
			Assert.True(PageTower.infoToday.m_nTodayScore > 0);

			// The result's button enters the next floor, back in the tower.
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Tower" && PageTower.obj != null && PageTower.curFloor == floor + 1, "the next floor");

			// The floor's score earned tower money; the shop (Tower_Buff_List_REQ) sells today's buffs for it.
			short money = PageTower.infoToday.m_sTodayMoney;
			Assert.True(money > 0);
			int buffs = PageTower.infoToday.m_listTodayBuff.Count;
			GameSession.Click("PageTower/FloorInfo/BtnShop");
			Adventure.Expect(() => PageTowerShop.obj != null && PageTowerShop.obj.rtBuffList.childCount == 2, "PopupTowerShop");
			TowerBuffElt elt = System.Array.Find(PageTowerShop.obj.rtBuffList.GetComponentsInChildren<TowerBuffElt>(), b => !b.isHeal);
			elt.name = "Buff";
			GameSession.Wait(0.5f);
			Assert.Contains("text PopupTowerShop/Board/Money/Val = \"X " + money + "\"", GameSession.Screen());
			GameSession.Click("PopupTowerShop/Board/BuffList/Buff/BtnBuy");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageTower.infoToday.m_sTodayMoney < money, "the bought buff");
			Assert.Contains("text PopupTowerShop/Board/BuffList/Buff/SoldOut", GameSession.Screen());
			Assert.Equal(buffs + 1, PageTower.infoToday.m_listTodayBuff.Count);
			GameSession.Click("PopupTowerShop/Board/BtnClose");
			Adventure.Expect(() => PageMgr.onlyRootPage, "the tower");

			// The season ranking's reward button shows the tower's season rewards.
			GameSession.Click("PageTower/Board/BtnRank");
			Adventure.Expect(() => PageTowerRank.obj != null, "PopupTowerRank");
			GameSession.Click("PopupTowerRank/Board/BtnReward");
			Adventure.Expect(() => PageContentsRewardList.obj != null && PageTowerRank.obj == null, "the tower's rewards");
			// The rows are as wide as the rank-1 row's farthest reward column (the row's view is 760), the board 115 more.
			Assert.True(PageContentsRewardList.obj.rtBoard.rect.width <= 760f + 115f);
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	/// <summary>The stand-in's tower battles a day (Tower.DailyEnters).</summary>
	const short Enters = 5;

	[Fact]
	public void ANewDayBringsTheEntriesBackAndTheSweepClimbsAFloorWonBefore()
	{
		try
		{
			EnterOnANewDay(1);
			Assert.Equal(1, PageTower.curFloor);
			Assert.Equal(Enters, PageTower.infoToday.m_sRemainEnterCnt);
			Assert.Equal(0, PageTower.infoToday.m_sTodayMoney);
			Assert.True(PageTower.infoToday.m_jSeasonoinfo.m_nBestRank > 0);

			// The sweep counts floor 1 as won today with its best score and pays that score's money.
			int score = PageTower.infoCurFloor.m_nTopScore;
			GameSession.Click("PageTower/FloorInfo/BtnSweep");
			Adventure.Expect(() => PageTower.curFloor == 2 && PageTower.obj.skipFloorTo == 0, "the swept floor");
			Assert.Equal(1, PageTower.infoToday.m_byTodayTopFloor);
			Assert.Equal(Info.Tower.CalGetMoney(1, score), PageTower.infoToday.m_sTodayMoney);
			Assert.Equal(Enters, PageTower.infoToday.m_sRemainEnterCnt);
		}
		finally
		{
			Adventure.BackToGate();
			TurnTowerDay();
		}
	}

	[Fact]
	public void AShopFloorIsLeftAfterItsBoxAndTheArenaFloorHiresAHelperWhoFights()
	{
		int cubic = -1;
		try
		{
			EnterOnANewDay(2);
			GameSession.Click("PageTower/FloorInfo/BtnSweep");
			Adventure.Expect(() => PageTower.curFloor == 3 && PageTower.obj.skipFloorTo == 0, "the shop floor");

			// The shop floor is not left before its box is opened.
			GameSession.Click("PageTower/FloorInfo/BtnEnter");
			Adventure.Expect(() => GameSession.Screen().Contains("\"" + STR.Get("UI1445") + "\""), "the box notice");
			GameSession.Click("MsgBox/Board/BtnYes");
			GameSession.Click("PageTower/FloorInfo/BtnRewardBox");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the box's reward");
			GameSession.Wait(1f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			GameSession.Click("PageTower/FloorInfo/BtnEnter");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageTower.curFloor == 4 && PageMgr.onlyRootPage, "the arena floor");
			Assert.Equal(3, PageTower.infoToday.m_byTodayTopFloor);
			GameSession.Wait(2f);

			// The helpers (units 1, 4 and 5 of TowerHelper, 30, 40 and 200 cubic at the start): unit 4 is hired, unit 5 costs more than is left.
			GameSession.Click("PageTower/FloorInfo/BtnEnter");
			Adventure.Expect(() => PageTowerFloorInfo.obj != null, "PopupTowerFloorInfo");
			GameSession.Click("PopupTowerFloorInfo/Board/BtnStart");
			Adventure.Expect(() => PageArenaSetParty.obj != null, "PopupArenaSetParty");
			GameSession.Click("PopupArenaSetParty/Board/TabHelper/TabHelper");
			long hired = HelperUID(4), dear = HelperUID(5);
			int price = Info.Tower.GetHelperEmployPrice(PageTower.infoToday.m_dictHelperInfo[hired]);
			cubic = Info.jAccountInfo.m_nCubic;
			Popups.SetCubic(price + 10);
			ClickInven(hired);
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageTower.infoToday.IsHelperEmployed(hired), "the hired helper");
			Assert.Equal(10, Info.jAccountInfo.m_nCubic);
			ClickInven(dear);
			GameSession.Click("MsgBox/Board/BtnYes");
			GameSession.Wait(1f);
			Assert.False(PageTower.infoToday.IsHelperEmployed(dear));
			Assert.Equal(10, Info.jAccountInfo.m_nCubic);

			// The hired helper stands in team 1 and counts in its battle score (the refusal's offer of cubic is declined).
			GameSession.Click("MsgBox/Board/BtnNo");
			ClickInven(hired);
			GameSession.Wait(0.5f);
			string screen = GameSession.Screen();
			Assert.Contains("text PopupArenaSetParty/Board/PartyInfo/PartySlot0/Lv", screen);
			Assert.Contains(STR.Get("UI0052", Info.Dict.GetUnitBattleScore(PageTower.GetHelperUnitHPInfo(hired)).ToString()), screen);

			// Teams 2 and 3 get one unit of the account each; the teams left short are confirmed.
			GameSession.Click("PopupArenaSetParty/Board/TabHelper/TabUnit");
			List<long> own = new List<long>(Info.jAccountInfo.m_dictUnit.Keys);
			for (int team = 2; team <= 3; team++)
			{
				GameSession.Click("PopupArenaSetParty/Board/TabTeam" + team);
				ClickInven(own[team - 2]);
			}
			GameSession.Click("PopupArenaSetParty/Board/BtnStart");
			GameSession.Click("MsgBox/Board/BtnYes");

			// The helper fights round 1; after the three rounds the score's damage part counts the enemies' HP taken.
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null && World.single.heroes != null
				&& World.single.m_eWorldType == World.Type.TWR_Arena && !World.single.IsStarting(), "the arena floor's first round");
			Assert.Contains(World.single.heroes, h => h != null && h.unitInfo.m_nUnitUID == hired);
			Adventure.Expect(() => Info.towerArenaResult.isComplete && GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand1"), "the arena floor's won score", 300f);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand1");
			Adventure.Expect(() => PageScoreResult.obj != null, "PopupScoreResult");
			GameSession.Wait(0.5f);
			Match damage = Regex.Match(GameSession.Screen(), "Score4/Cur = \"<color=#\\w+> *(\\d+)</color>");
			Assert.True(damage.Success && int.Parse(damage.Groups[1].Value) > 0, "the damage part: " + damage.Value);
			GameSession.Click("PopupScoreResult/Board/BtnClose");
		}
		finally
		{
			Adventure.BackToGate();
			TurnTowerDay();
			if (cubic >= 0)
				Popups.SetCubic(cubic);
		}
	}

	/// <summary>The UID of today's tower helper of the unit.</summary>
	static long HelperUID(short unitID)
	{
		foreach (JClass.JTowerHelperInfo h in PageTower.infoToday.m_dictHelperInfo.Values)
			if (h.m_sUnitID == unitID)
				return h.m_nUnitUID;
		throw new System.Exception("No helper of unit " + unitID);
	}

	/// <summary>Taps the slot of the unit (or helper) in PopupArenaSetParty's inventory.</summary>
	static void ClickInven(long uid)
	{
		DynamicSlot slot = System.Array.Find(PageArenaSetParty.obj.GetComponentsInChildren<DynamicSlot>(), d => d.slotUID == uid && d.transform.parent.name == "Content");
		GameSession.Click("PopupArenaSetParty/Board/Inven/Scroll/Content/" + slot.name);
	}

	/// <summary>
	/// Enters the tower on a new day of the account's tower (its stored day put back, as a turn of the
	/// stand-in's day finds it) with the season climbed to floor top and floor 1 won before.
	/// </summary>
	static void EnterOnANewDay(byte top)
	{
		for (int i = 0; i < 2; i++)
		{
			GameSession.EnsureAtGate();
			Adventure.BackToGate();
			lock (Server.Accounts.Sync)
			{
				Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
				JClass.JTowerFloorMyInfo floor1;
				if (a.TowerToday != null && a.TowerFloors.TryGetValue(1, out floor1))
				{
					if (floor1.m_nTopScore == 0)
						floor1.m_jTopScore.m_nClearScore = 400;
					a.TowerToday.m_jSeasonoinfo.m_byTopFloor = top;
					a.TowerToday.m_jSeasonoinfo.m_nTotalScore = System.Math.Max(a.TowerToday.m_jSeasonoinfo.m_nTotalScore, floor1.m_nTopScore);
					a.TowerToday.m_sRemainEnterCnt = 0;
				}
			}
			TurnTowerDay();
			Lobby.Enter("Tower", "Tower", () => PageTower.obj != null && PageTower.curFloor > 0);
			GameSession.Wait(0.5f);
		}
	}

	/// <summary>Puts the account's tower day one day back: its next tower request finds the stand-in's day turned.</summary>
	static void TurnTowerDay()
	{
		lock (Server.Accounts.Sync)
		{
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			if (a.TowerToday != null)
				a.TowerDay = a.TowerDay.AddDays(-1);
		}
	}
}

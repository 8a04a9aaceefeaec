using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "tower": the gate's tower building -> Tower_Enter_REQ / Tower_Floor_Enter_REQ -> scene
// "Tower" (PageTower) -> Enter (PopupTowerFloorInfo) -> Start (PopupSetParty) ->
// Tower_Floor_Start_REQ -> a TWR_Battle in scene "Battle" -> Tower_Floor_Finish_REQ -> the score
// title -> next floor (Tower_Floor_Enter_REQ) back in the tower; the tower money the score earned buys a
// buff in the tower shop (PopupTowerShop: Tower_Buff_List_REQ, Tower_Buff_Buy_REQ); the ranking's rewards.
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
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}

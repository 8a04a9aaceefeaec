using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "tower": the gate's tower building -> Tower_Enter_REQ / Tower_Floor_Enter_REQ -> scene
// "Tower" (PageTower) -> Enter (PopupTowerFloorInfo) -> Start (PopupSetParty) ->
// Tower_Floor_Start_REQ -> a TWR_Battle in scene "Battle" -> Tower_Floor_Finish_REQ -> the score
// title -> next floor (Tower_Floor_Enter_REQ) back in the tower.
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
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}

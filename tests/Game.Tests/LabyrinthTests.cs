using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "labyrinth": the gate's great maze -> scene "GreatMaze" (PageLabyrinth) -> type A
// (PopupLabyrinthInfo) -> floor 1 (PopupLabyrinthFloorInfo) -> LabyrinthStart_REQ -> scene
// "GreatMazeField" (World LabyrinthField: the floor's buff is picked up with LabyrinthBuffGet_REQ,
// each monster that meets the hero opens the party) -> a labyrinth battle in scene "Battle" ->
// LabyrinthDunFinish_REQ -> back to the field ... the boss -> LabyrinthFinish_REQ -> the clear's
// reward -> back to GreatMaze.
[CleanLog]
public class LabyrinthTests
{
	[Fact]
	public void AFloorIsClearedByBeatingItsMonstersAndBoss()
	{
		GameSession.EnsureAtGate();
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
		GameSession.Click("Lobby/GreatMaze");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMaze" && PageLabyrinth.obj != null, "the great maze");
		try
		{
			GameSession.Wait(1f);
			byte entries = Info.labyrinthProg.GetEnterCnt(JDict.ELbyType.eA_Type);
			GameSession.Click("PageLabyrinth/Board/LabyrinthList/Labyrinth1");
			Adventure.Expect(() => PageLabyrinthInfo.obj != null, "PopupLabyrinthInfo");
			GameSession.Click("PopupLabyrinthInfo/Board/Scroll/Content/LabyrinthElt0");
			Adventure.Expect(() => PageLabyrinthFloorInfo.obj != null, "PopupLabyrinthFloorInfo");
			GameSession.Click("PopupLabyrinthFloorInfo/Board/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMazeField" && World.single != null && World.mainHero != null, "the labyrinth field");
			Assert.Equal(entries - 1, Info.labyrinthProg.GetEnterCnt(JDict.ELbyType.eA_Type));
			short lbyID = Info.lbyFieldProg.m_sLbyID;

			// The field's buff lies at the hero's feet; the monsters come one after another.
			int battles = 0;
			for (; battles < 5; battles++)
			{
				Adventure.Expect(() => PageSetParty.obj != null || (PageBattleTitle.obj != null && World.single != null && World.single.m_eWorldType == World.Type.LabyrinthField), "a monster or the floor's clear", 60f);
				if (PageSetParty.obj == null)
					break;
				Adventure.StartParty();
				Assert.True(World.single.isLbyBattle);
				Adventure.SetAuto();
				Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the battle's result", 180f);
				GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
				Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMazeField" && World.single != null && World.mainHero != null, "the field again");
			}
			Assert.Contains((short)1, Info.lbyFieldProg.m_listCurBuff);
			Assert.Equal(3, battles);	// a monster, the mid boss, the boss
			Assert.Contains(lbyID, Info.jAccountInfo.m_listLabyHistory);

			// The clear's button goes back to the great maze.
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the clear's button");
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMaze" && PageLabyrinth.obj != null, "the great maze again");
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}

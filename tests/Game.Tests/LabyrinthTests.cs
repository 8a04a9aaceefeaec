using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "labyrinth": the gate's great maze -> scene "GreatMaze" (PageLabyrinth) -> type A
// (PopupLabyrinthInfo) -> floor 1 (PopupLabyrinthFloorInfo) -> LabyrinthStart_REQ -> scene
// "GreatMazeField" (World LabyrinthField: the floor's buff is picked up with LabyrinthBuffGet_REQ,
// the pad walks the hero up the corridor, each monster that meets it opens the party) -> a
// labyrinth battle in scene "Battle" ->
// LabyrinthDunFinish_REQ -> back to the field ... the boss -> LabyrinthFinish_REQ -> the clear's
// reward -> back to GreatMaze. The party's Skip (PopupLabyrinthBattleSkip) settles an encounter
// without a fight; a floor cleared before is swept from its card (SweepLabyrinthFinish_REQ).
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
			// Left by a Heltant auto run that found no area: the field must not read them.
			World.partyType = PartyType.HeltantDef;
			PageHeltantDefence.enterZoneIdx = -1;
			GameSession.Click("PopupLabyrinthFloorInfo/Board/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMazeField" && World.single != null && World.mainHero != null, "the labyrinth field");
			Assert.Equal(entries - 1, Info.labyrinthProg.GetEnterCnt(JDict.ELbyType.eA_Type));
			short lbyID = Info.lbyFieldProg.m_sLbyID;
			int points = Info.jAccountInfo.m_nLabyrinthPoint;

			// The field's buff lies at the hero's feet; the hero walks to the monsters one after another.
			int battles = 0;
			for (; battles < 5; battles++)
			{
				Walk(() => PageSetParty.obj != null || (PageBattleTitle.obj != null && World.single != null && World.single.m_eWorldType == World.Type.LabyrinthField), "a monster or the floor's clear");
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
			// The clear pays the floor's labyrinth points (the great maze's dragon coins).
			Assert.Equal(points + Info.Labyrinth.m_dicLabyrinthList[lbyID].m_nClearLabyrinthPoint, Info.jAccountInfo.m_nLabyrinthPoint);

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

	/// <summary>The gate -> the great maze -> type A -> its card's floor (PopupLabyrinthFloorInfo).</summary>
	static void OpenFloor()
	{
		Lobby.Enter("GreatMaze", "GreatMaze", () => PageLabyrinth.obj != null);
		GameSession.Wait(0.5f);
		GameSession.Click("PageLabyrinth/Board/LabyrinthList/Labyrinth1");
		Adventure.Expect(() => PageLabyrinthInfo.obj != null, "PopupLabyrinthInfo");
		GameSession.Click("PopupLabyrinthInfo/Board/Scroll/Content/LabyrinthElt0");
		Adventure.Expect(() => PageLabyrinthFloorInfo.obj != null, "PopupLabyrinthFloorInfo");
	}

	/// <summary>The floor's card -> the field: no monster stands in reach of the start; a finger held
	/// above the pad walks the hero up the corridor until a monster opens the party.</summary>
	static void EnterField()
	{
		OpenFloor();
		GameSession.Click("PopupLabyrinthFloorInfo/Board/BtnStart");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMazeField" && World.single != null && World.single.listEnemy.Count > 0, "the field's monsters");
		GameSession.Wait(2f);
		Assert.Null(PageSetParty.obj);
		float z = World.mainHero.transform.position.z;
		Walk(() => PageSetParty.obj != null, "a monster");
		Assert.True(World.mainHero.transform.position.z > z + 1f, "hero z " + z + " -> " + World.mainHero.transform.position.z);
	}

	/// <summary>Holds a finger above the pad (200 300; the pad's centre is 200 180), the hero walking up the corridor, until done.</summary>
	static void Walk(Func<bool> done, string what)
	{
		for (int i = 0; i < 60 && !done(); i++)
		{
			Engine.Execute("touch 200 300 0.5");
			GameSession.Wait(0.5f);
		}
		Adventure.Expect(done, what);
	}

	// A closed encounter's party rolls the hero back out of the monster's reach, where it stands
	// until it walks to the monster again; a unit fallen in the floor (no HP left) leaves the party
	// and does not fight the next battle; Skip settles the encounter without a fight: the monster
	// leaves the field, and the skip's title gives the pad back to walk on to the next.
	[Fact]
	public void AnEncounterIsClosedFoughtWithoutAFallenUnitAndSkipped()
	{
		try
		{
			EnterField();
			Adventure.Expect(() => PageSetParty.obj.uiInven.listInvenSlot.Count > 0, "the party's units");
			for (int i = 0; i < PageSetParty.obj.uiInven.listInvenSlot.Count && Info.partyList.GetPartyCount() < 3; i++)
				if (!Info.partyList.IsExist(PageSetParty.obj.uiInven.listInvenSlot[i].slotUID))
					GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + PageSetParty.obj.uiInven.listInvenSlot[i].name);
			long fallen = Info.partyList.GetPartyAsList()[0];
			Info.lbyFieldProg.m_dictRemainUnitHP[fallen] = 0f;
			PageSetParty party = PageSetParty.obj;
			float met = World.mainHero.transform.position.z;
			GameSession.Click("PopupSetParty/Board/BtnClose");
			GameSession.Wait(2f);
			Assert.Null(PageSetParty.obj);
			Assert.True(World.mainHero.transform.position.z < met - 0.8f, "hero z " + met + " -> " + World.mainHero.transform.position.z);
			Walk(() => PageSetParty.obj != null && PageSetParty.obj != party, "the monster again");
			Assert.False(Info.partyList.IsExist(fallen));

			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.single.heroes != null && !World.single.IsStarting(), "the battle");
			Assert.DoesNotContain(World.single.listFriendly, u => u.unitInfo != null && u.unitInfo.m_nUnitUID == fallen);
			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the battle's result", 180f);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");

			Adventure.Expect(() => SceneManager.GetActiveScene().name == "GreatMazeField" && World.single != null && World.single.listEnemy.Count > 0, "the field again", 60f);
			Walk(() => PageSetParty.obj != null, "the next monster");
			byte idx = Info.curLbyBattle.curIdx;
			short lbyID = Info.lbyFieldProg.m_sLbyID;
			GameSession.Click("PopupSetParty/Board/BtnSkip");
			Adventure.Expect(() => PageBattleTitle.obj != null, "the skip's result");
			GameSession.Wait(2f);
			// A monster's slot empties, the mid boss (10) is killed, the boss (11) finishes the floor.
			Assert.True(idx < 10 ? Info.lbyFieldProg.m_anRemainDunID[idx] == -1 : idx == 10 ? Info.lbyFieldProg.m_bMidBossKill : Info.labyrinthProg.lastLbyID == lbyID);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Walk(() => PageSetParty.obj != null, "a monster after the skipped one");
			Assert.NotEqual(idx, Info.curLbyBattle.curIdx);
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	// The stand-in's day turns: a player who spent every entry of type A has them all again at his
	// next login, and a floor he cleared before (below the top floor) is swept from its card: its
	// sweep cost (xls.LabyrinthStatic) goes, its clear points come.
	[Fact]
	public void ANewDayGivesBackTheEntriesAndAClearedFloorIsSwept()
	{
		GameSession.EnsureAtGate();
		lock (Server.Accounts.Sync)
		{
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			a.Data.m_jLabyUpdateInfo.m_byLbyType0Cnt = 0;
			a.Data.m_nLabyrinthPoint = 30;
			if (!a.Data.m_listLabyHistory.Contains(1))
				a.Data.m_listLabyHistory.Add(1);
			a.LbyDay = Server.Ranking.DayStart.AddMinutes(-Server.Ranking.DayMinutes);
		}
		Engine.Reset();
		GameSession.EnsureAtGate();
		try
		{
			Assert.Equal(3, Info.labyrinthProg.GetEnterCnt(JDict.ELbyType.eA_Type));
			OpenFloor();
			Assert.Contains("text PopupLabyrinthFloorInfo/Board/Floor = \"1\"", GameSession.Screen());
			GameSession.Click("PopupLabyrinthFloorInfo/Board/BtnSweep");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the sweep's reward");
			Assert.Equal(30 - 5 + 10, Info.jAccountInfo.m_nLabyrinthPoint);
		}
		finally
		{
			Popups.CloseAll();
			Adventure.BackToGate();
		}
	}
}

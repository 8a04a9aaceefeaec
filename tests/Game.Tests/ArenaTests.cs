using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "arena": the gate's arena building -> ArenaList_REQ -> scene "Arena" (PageArena): rank,
// score, plays, three rivals; a fight (PopupArenaSetParty -> ArenaStart_REQ -> scene "BattleTeam",
// three rounds -> ArenaFinish_REQ -> the title); defence team, rivals refresh, records.
[CleanLog]
public class ArenaTests
{
	[Fact]
	public void ArenaBuildingOpensTheArenaWithPlaysAndThreeRivals()
	{
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			string screen = GameSession.Screen();
			Assert.Contains("text PageArena/Board/EnemyInfo/Remain/RamainCntVal = \"" + Info.Statics.m_sArenaPlay + " / " + Info.Statics.m_sArenaPlay + "\"", screen);
			Assert.Equal(3, PageArena.listArenaOtherInfo.Count);
			for (int i = 0; i < 3; i++)
				Assert.Contains("button PageArena/Board/EnemyInfo/PanelEnemy" + i + "/BtnStart", screen);
		}
		finally
		{
			Lobby.Back();
		}
	}

	[Fact]
	public void ArenaFightIsFoughtToItsTitleAndRecorded()
	{
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			int records = a.ArenaRecords.Count;
			short plays = a.ArenaPlays;
			GameSession.Click("PageArena/Board/EnemyInfo/PanelEnemy0/BtnStart");
			Adventure.Expect(() => PageArenaSetParty.obj != null, "PopupArenaSetParty");
			StartThreeTeams();
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null, "the arena battle");
			Assert.Equal(plays - 1, a.ArenaPlays);

			// The rounds (each with its own title) are fought to the finish, which is recorded with
			// its replay; the last title goes back to the arena.
			Adventure.Expect(() => a.ArenaRecords.Count == records + 1, "the fight's record", 900f);
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the arena title");
			Assert.True(a.ArenaRecords[0].m_bIsReplay);
			Assert.NotEqual(0, a.ArenaTopRank);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Arena" && PageArena.obj != null, "the arena again");
			GameSession.Wait(1f);
			Assert.DoesNotContain("(+-", GameSession.Screen());
			Lobby.ClosePopups();

			// Auto fights with the same teams; cancelled after one, the run's result lists it.
			GameSession.Click("PageArena/Board/Menu/BtnAuto");
			Adventure.Expect(() => PageArenaAuto.obj != null, "PopupArenaAuto");
			GameSession.Click("PopupArenaAuto/Board/BtnStart");
			Adventure.Expect(() => PageAutoBattle.obj != null, "PopupAutoBattle");
			Adventure.Expect(() => Info.autoBattleInfo.m_nCurCount >= 1 && GameSession.Buttons().Contains("PopupAutoBattle/Board/BtnCancel"), "an auto fight", 900f);
			GameSession.Click("PopupAutoBattle/Board/BtnCancel");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the end of the auto run");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageAutoBattleResult.obj != null, "PopupAutoBattleResult");
			Adventure.Expect(() => GameSession.Screen().Contains("text PopupAutoBattleResult/Board/Scroll/Content/Elt000/Count"), "the run's rows");
			GameSession.Click("PopupAutoBattleResult/Board/BtnClose");

			// All the plays the gauge offers, the paid ones with no cubic to pay for them: refused.
			Adventure.Expect(() => PageArena.obj != null && PageAutoBattleResult.obj == null, "the arena again");
			GameSession.Wait(1f);
			Lobby.ClosePopups();
			GameSession.Click("PageArena/Board/Menu/BtnAuto");
			Adventure.Expect(() => PageArenaAuto.obj != null, "PopupArenaAuto");
			int cubic = Info.jAccountInfo.m_nCubic;
			Info.jAccountInfo.m_nCubic = 0;
			Engine.Execute("drag PopupArenaAuto/Board/Gauge 250 0");
			GameSession.Click("PopupArenaAuto/Board/BtnStart");
			Info.jAccountInfo.m_nCubic = cubic;
			Assert.Contains("SystemMessage/Frame/Text = \"" + STR.Get("UI0179") + "\"", GameSession.Screen());
			Assert.Null(PageAutoBattle.obj);
		}
		finally
		{
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "Arena")
				Lobby.Back();
		}
	}

	// A record shows how long ago its match was played (ArenaRecordElt: the minutes since it).
	[Fact]
	public void ArenaRecordsShowHowLongAgoTheirMatchWasPlayed()
	{
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		Server.Account a = Popups.ServerAccount;
		lock (Server.Accounts.Sync)
		{
			a.ArenaRecords.Insert(0, new JClass.JArenaRecordInfo { m_nUID = 990002, m_strNick = "Rival", m_bWin = true, m_sUnitID = 1 });
			a.RecordTimes[990002] = DateTime.Now.AddMinutes(-90);
		}
		try
		{
			GameSession.Click("PageArena/Board/Menu/BtnRecord");
			string age = "PopupList/Board/Scroll/Content/ArenaRecordElt0/RecordTime = \"" + STR.Get("UI0204", Info.TimeToString(90 * 60)) + "\"";
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains(age), 10f), GameSession.Screen());
		}
		finally
		{
			lock (Server.Accounts.Sync)
				a.ArenaRecords.RemoveAll(r => r.m_nUID == 990002);
			Lobby.Back();
		}
	}

	[Fact]
	public void DefenceTeamsPickedInThePopupAreSavedAndShown()
	{
		Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
		try
		{
			GameSession.Click("PageArena/Board/DefenceInfo/TeamInfo/Panel/BtnSet");
			Assert.True(GameSession.RunUntil(() => PageArenaSetParty.obj != null, 5f));
			// One unit in each team (tabs 1..3), then Set and the confirmation.
			for (int team = 1; team <= 3; team++)
			{
				if (team > 1)
					GameSession.Click("PopupArenaSetParty/Board/TabTeam" + team);
				GameSession.Click("PopupArenaSetParty/Board/Inven/Scroll/Content/Elt00" + (team - 1));
			}
			GameSession.Click("PopupArenaSetParty/Board/BtnSet");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageArenaSetParty.obj == null, 10f), GameSession.Screen());

			Server.Account a;
			lock (Server.Accounts.Sync)
				a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal(3, a.ArenaTeam.Count);
			for (byte team = 1; team <= 3; team++)
			{
				Assert.Equal(a.ArenaTeam[team].m_nUnitUID1, PageArena.jMyInfo.m_dictArenaTeam[team].m_nUnitUID1);
				Assert.NotEqual(-1, a.ArenaTeam[team].m_nUnitUID1);
				Assert.Contains("text PageArena/Board/DefenceInfo/TeamInfo/Panel/Party" + (team - 1) + "/Party/Unit0/Lv", GameSession.Screen());
			}
		}
		finally
		{
			Lobby.Back();
		}
	}

	/// <summary>In the open PopupArenaSetParty: a unit into each of the three teams that has none (the teams are kept), then Start, yes to the box on teams not full.</summary>
	internal static void StartThreeTeams()
	{
		for (int team = 1; team <= 3; team++)
		{
			if (team > 1)
				GameSession.Click("PopupArenaSetParty/Board/TabTeam" + team);
			if (GameSession.Screen().Contains("text PopupArenaSetParty/Board/TabTeam" + team + "/Value = \"0/3\""))
				GameSession.Click("PopupArenaSetParty/Board/Inven/Scroll/Content/Elt00" + (team - 1));
		}
		GameSession.Click("PopupArenaSetParty/Board/BtnStart");
		if (GameSession.Buttons().Contains("MsgBox/Board/BtnYes"))
			GameSession.Click("MsgBox/Board/BtnYes");
	}
}

/// <summary>The hub's content buildings, as a player taps them (shared by the arena, Lenus, Letti arena and raid tests).</summary>
public static class Lobby
{
	/// <summary>
	/// From the gate, taps Lobby/building and waits until scene is up and ready holds. The
	/// building takes taps only while the gate's camera rests (ContentPoint.OnMouseDown), so
	/// the tap is repeated every 2 s while the gate is still up. Popups an earlier test left
	/// open over the gate are closed first (escape).
	/// </summary>
	public static void Enter(string building, string scene, Func<bool> ready)
	{
		GameSession.EnsureAtGate();
		ClosePopups();
		float sinceTap = 2f;
		if (!GameSession.RunUntil(() =>
		{
			if (GameSession.AtGate && PageMgr.onlyRootPage && (sinceTap += GameSession.FRAME) >= 2f)
			{
				sinceTap = 0f;
				Engine.Execute("click Lobby/" + building);
			}
			return SceneManager.GetActiveScene().name == scene && ready();
		}, 30f))
			throw new Exception("The " + building + " building did not open " + scene + ". Last screen:\n" + GameSession.Screen());
		GameSession.Wait(0.5f);
	}

	public static void ClosePopups()
	{
		for (int i = 0; i < 10 && PageMgr.onlyRootPage == false; i++)
		{
			Engine.Execute("key escape");
			GameSession.Wait(0.5f);
		}
	}

	/// <summary>Closes the popups and leaves the content scene by escape (its page's "back_scene"), back to the gate.</summary>
	public static void Back()
	{
		ClosePopups();
		Engine.Execute("key escape");
		GameSession.RunUntil(() => GameSession.AtGate, 30f);
	}
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "boss and world raid": the gate's raid building -> BossList_REQ -> scene "Raid" (PageRaid:
// the raid of the day, plays, party); the party (PopupSetParty -> BossTeamSet_REQ); Find party ->
// JBossClient on the boss stand-in (the party closes after BossWaitSeconds) ->
// PopupRaidMatchingInfo -> the host starts the raid -> battle. The world raid tab. Auto
// (PopupRaidAuto): the count of raids is set by dragging its gauge (GaugeScrollBar).
[CleanLog]
public class RaidTests
{
	[Fact]
	public void BossRaidPartyIsFormedOnTheBossServerAndTheRaidStarts()
	{
		int wait = Server.BossServer.BossWaitSeconds;
		Server.BossServer.BossWaitSeconds = 0;
		// The two raids below and the lobby after them need the day's plays (another test may have spent one).
		GameSession.EnsureAtGate();
		lock (Server.Accounts.Sync)
			Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).RaidPlays = System.Math.Max(Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).RaidPlays, (short)3);
		Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
		try
		{
			Assert.Equal(new short[] { 1 }, PageRaid.todayRaidIDs.ToArray());
			Assert.Contains("text PageRaid/Board/RaidBossInfo/RaidLevelInfo/RaidLevel/CurLv = \"RAID_GRADE_NAME_1\"", GameSession.Screen());
			short plays = PageRaid.remainPlayCnt;

			GameSession.Click("PageRaid/Board/RaidInfo/RaidParty/BtnSetParty");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj != null, 5f));
			// The party another test left is kept (a unit already in it would leave it on a tap).
			GameSession.Wait(0.5f);
			for (int i = 0; i < 3; i++)
				if (!Info.partyList.IsExist(PageSetParty.obj.uiInven.listInvenSlot[i].slotUID))
					GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/Elt00" + i);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj == null && Info.raidPartyInfo.m_nUnitUID3 != -1, 10f), GameSession.Screen());

			GameSession.Click("PageRaid/Board/RaidInfo/PanelStart/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageRaidMatchingInfo.obj != null, 60f), GameSession.Screen());
			GameSession.Step();
			Assert.Single(Info.raidUsers);
			Assert.Contains("text PopupRaidMatchingInfo/Board/UserInfo0/Name = \"" + GameSession.Nick + "\"", GameSession.Screen());

			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null, 60f), GameSession.Screen());
			Assert.Equal(World.Type.Raid, World.single.m_eWorldType);
			Server.Account a;
			lock (Server.Accounts.Sync)
				a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal(plays - 1, a.RaidPlays);

			// Won on auto: the title's second button shows the damage table, its first goes back to
			// a lobby that is whole again (the boss panel, the party, Find party).
			Adventure.Expect(() => World.single.heroes != null && PageLoading.obj == null && !World.single.IsStarting(), "the raid's units");
			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand1"), "the raid's title", 300f);
			Assert.Contains("PopupBattleTitle/PageBattleTitle/RwdClipGold/Amount", GameSession.Screen());
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand1");
			Adventure.Expect(() => PageRaidDmgResult.obj != null, "PopupRaidDmgResult");
			Assert.Contains("text PopupRaidDmgResult/Board/Elt1/Nick = \"" + GameSession.Nick + "\"", GameSession.Screen());
			GameSession.Click("PopupRaidDmgResult/BtnClose");
			Adventure.Expect(() => PageRaidDmgResult.obj == null, "the title again");
			BackToLobby();

			// Lost: the units stand still until the time runs out; the title says so, then the lobby again.
			GameSession.Click("PageRaid/Board/RaidInfo/PanelStart/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.single.heroes != null
				&& PageLoading.obj == null && !World.single.IsStarting(), "the second raid", 60f);
			Adventure.Expect(() => World.single.raidBoss != null, "the boss");
			Adventure.SetAuto(false);
			World.enableUnitBrain = false;
			Assert.True(PagePlayDungeon.obj.uiEnemyHPFrame.gameObject.activeInHierarchy);
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the lost raid's title", 400f);
			Assert.Contains("PopupBattleTitle/PageBattleTitle/LoseDesc", GameSession.Screen());
			World.enableUnitBrain = true;
			BackToLobby();
			Assert.Equal(plays - 2, a.RaidPlays);
		}
		finally
		{
			World.enableUnitBrain = true;
			Server.BossServer.BossWaitSeconds = wait;
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "Raid")
				Lobby.Back();
		}
	}

	[Fact]
	public void TheAutoRaidsCountIsSetByDraggingItsGauge()
	{
		// Three plays left (another test may have spent some), so that the gauge has steps.
		GameSession.EnsureAtGate();
		lock (Server.Accounts.Sync)
			Popups.ServerAccount.RaidPlays = System.Math.Max(Popups.ServerAccount.RaidPlays, (short)3);
		Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
		try
		{
			GameSession.Click("PageRaid/Board/RaidInfo/BtnAuto");
			Adventure.Expect(() => PageRaidAuto.obj != null, "PopupRaidAuto");
			GameSession.Wait(0.5f);
			// Its steps run from one raid to the plays left and those that can be bought.
			int max = Info.GetVIPCount(JDict.ERefreshBuyType.eBuyRaidPlayCnt) - Info.jAccountInfo.m_byBuyRaidPlayCnt + PageRaid.remainPlayCnt;
			string count = "text PopupRaidAuto/Board/Count = \"" + STR.Get("UI1830", "<size=35>{0}</size>");

			// Dragged past either end of the bar: one raid, then all of them.
			Engine.Execute("drag PopupRaidAuto/Board/Gauge -250 0");
			GameSession.Wait(1f);
			Assert.Contains(string.Format(count, 1) + " <color='#00dd00'>(" + STR.Get("UI0727") + ")</color>\"", GameSession.Screen());
			Engine.Execute("drag PopupRaidAuto/Board/Gauge 250 0");
			GameSession.Wait(1f);
			Assert.Contains(string.Format(count, max), GameSession.Screen());
		}
		finally
		{
			Lobby.Back();
		}
	}

	/// <summary>The title's Back: the raid lobby with the boss of the day and the party.</summary>
	static void BackToLobby()
	{
		GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "Raid" && PageRaid.obj != null && PageMgr.onlyRootPage, "the raid lobby");
		GameSession.Wait(1f);
		string screen = GameSession.Screen();
		Assert.Contains("text PageRaid/Board/RaidBossInfo/Boss/Name = \"UNIT_NAME_601\"", screen);
		Assert.Contains("text PageRaid/Board/RaidInfo/RaidParty/PartyInfo/slot3/Lv", screen);
		Assert.Contains("button PageRaid/Board/RaidInfo/PanelStart/BtnStart", screen);
	}
}

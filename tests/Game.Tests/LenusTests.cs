using UnityEngine.SceneManagement;
using Xunit;

// Job "Lenus PVP": the gate's PVP building -> LenusList_REQ -> scene "Lenus" (PageLenus); the
// Lenus team (PopupSetParty -> LenusTeamSet_REQ); matching through JP2PClient on the PVP
// stand-in (alone: a bot match) -> PopupLenusPVPUserInfo with the rival; the pick -> battle ->
// the finish (record and replay) -> Lenus; the Replay tab plays the match back (scene BattleReplay).
// The hero of the day (PopupTodayHero); a record shared to chat (PopupReplayShare) as a replay link.
[CleanLog]
public class LenusTests
{
	[Fact]
	public void LenusTeamIsSetAndMatchingAloneGivesABotRivalThenTheBattle()
	{
		int wait = Server.PvpServer.BotWaitSeconds;
		Server.PvpServer.BotWaitSeconds = 0;
		Lobby.Enter("PVP", "Lenus", () => PageLenus.obj != null);
		try
		{
			Assert.Contains("button PageLenus/Board/PanelRight/PanelStart/BtnFind", GameSession.Screen());

			GameSession.Click("PageLenus/Board/PanelLeft/LenusInfo/LenusParty/BtnSetParty");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj != null, 5f));
			for (int i = 0; i < 3; i++)
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/Elt00" + i);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj == null && Info.listLenusTeam.FindAll(u => u != -1).Count == 3, 10f), GameSession.Screen());
			Assert.Contains("text PageLenus/Board/PanelLeft/LenusInfo/LenusParty/PartyInfo/Slot3/Lv", GameSession.Screen());

			// The PVP stand-in answers on its own thread: wait for the connection, and on a loaded
			// machine the high-ping box may ask first (Yes goes on matching).
			Assert.True(GameSession.RunUntil(() => FenviDex.JP2PClient.Obj.IsConnected(), 600f), GameSession.Screen());
			GameSession.Click("PageLenus/Board/PanelRight/PanelStart/BtnFind");
			Assert.True(GameSession.RunUntil(() =>
			{
				if (PageMsgBox.obj != null && Info.isHighPingPVP)
					GameSession.Click("MsgBox/Board/BtnYes");
				return PageLenusPVPUserInfo.obj != null;
			}, 600f), GameSession.Screen());
			GameSession.Step();
			// Alone on the server, the rival is a bot with the player's own team.
			Assert.True(Info.isBotPVP);
			Assert.Equal(3, Info.lenusMatchingInfo.m_listUnitList.Count);
			Assert.Contains("text PopupLenusPVPUserInfo/Board/PVPUserInfo/Name = \"" + GameSession.Nick + "\"", GameSession.Screen());

			// The pick: three of the five prepared slots, then Ready; the battle scene loads.
			for (int i = 1; i <= 3; i++)
				GameSession.Click("PopupLenusPVPUserInfo/Board/UserInfo/PartyInfo/Slot" + i);
			GameSession.Click("PopupLenusPVPUserInfo/Board/UserInfo/BtnSelect");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null, 30f), GameSession.Screen());
			Assert.Equal(World.Type.PVP, World.single.m_eWorldType);

			// The match is fought to its end; the finish reaches the PVP stand-in, which keeps it
			// as a record with its replay; the title's Back goes to Lenus.
			int records = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).LenusRecords.Count;
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the match's title", 400f);
			Assert.Equal(records + 1, Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).LenusRecords.Count);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Lenus" && PageLenus.obj != null && PageMgr.onlyRootPage, "Lenus again", 60f);
			GameSession.Wait(1f);

			// This week's matches (the Replay tab): the match is played back from its log with
			// both sides' units, and its end box goes back.
			GameSession.Click("PageLenus/Board/PanelLeft/TabReplay");
			string row = "PageLenus/Board/PanelLeft/ReplayInfo/ScrollGroup/ScrollRect/LenusReplayElt0/BtnReplay";
			Adventure.Expect(() => GameSession.Buttons().Contains(row), "the replay list");
			GameSession.Click(row);
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleReplay" && World.single != null
				&& World.single.m_eWorldType == World.Type.Replay && World.single.dicCharUID.Count >= 6, "the replay", 60f);
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the replay's end box", 400f);
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Lenus" && PageLenus.obj != null, "Lenus after the replay", 60f);
		}
		finally
		{
			Server.PvpServer.BotWaitSeconds = wait;
			if (SceneManager.GetActiveScene().name == "Lenus")
				Lobby.Back();
		}
	}

	[Fact]
	public void ALevelFiveAccountEntersLenusAndItsPracticeBotsAreOfItsLevel()
	{
		// The first visit of the session makes the practice bots (Info.lenusAIInfo) from the
		// BotAbility row of the account level; the friendly code falls back to the league's name.
		GameSession.EnsureAtGate();
		int exp = Info.jAccountInfo.m_nExp;
		lock (Server.Accounts.Sync)
			Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = Info.Account.GetAccountMaxExp(4);
		Info.lenusAIInfo.m_listUnitInfo.Clear();
		try
		{
			Lobby.Enter("PVP", "Lenus", () => PageLenus.obj != null);
			Assert.Equal(5, Info.accountLv);
			GameSession.Click("PageLenus/Board/PanelRight/TabPractice");
			Assert.Contains("PracticeInfo/TargetInfo/AIPartyGroup/AISlot1/DynamicSlot/Lv = \"5\"", GameSession.Screen());
			GameSession.Click("PageLenus/Board/PanelRight/TabFriendly");
			Assert.Contains("FriendlyInfo/Input/Holder = \"Bronze\"", GameSession.Screen());
		}
		finally
		{
			lock (Server.Accounts.Sync)
				Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = exp;
			Lobby.Back();
		}
	}

	[Fact]
	public void AVisitWithoutThePracticeTabKeepsThePracticeHPRatio()
	{
		Info.lenusRightTab = PageLenus.ETabPlayType.PVP;
		Lobby.Enter("PVP", "Lenus", () => PageLenus.obj != null);
		Lobby.Back();
		Assert.True(Info.fAIPVPHpRatio >= 1f, "HP ratio " + Info.fAIPVPHpRatio);
	}

	[Fact]
	public void TodaysHeroShowsTheUnitTheServerNamesAndItsBuff()
	{
		// A rival above puts the player second in his score league (the lobby took a rank inside the cut line for a rank league's name and threw).
		GameSession.EnsureAtGate();
		Server.Account rival;
		lock (Server.Accounts.Sync)
		{
			rival = Server.Accounts.Login("lenus-rival", 1);
			rival.LenusRank.m_nScore = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).LenusRank.m_nScore + 100;
		}
		Lobby.Enter("PVP", "Lenus", () => PageLenus.obj != null);
		try
		{
			Assert.Equal(2, Info.lenusMyRankInfo.m_nRank);
			// The stand-in names the Unit sheet's units in turn, one a day; the hero's buff is +10%.
			short hero = Info.lenusTodayHeroUnitID;
			Assert.InRange(hero, (short)1, (short)5);
			GameSession.Click("PageLenus/Board/PanelRight/RankInfo/BtnTodayHero");
			Assert.True(GameSession.RunUntil(() => PageTodayHero.obj != null, 5f), GameSession.Screen());
			string screen = GameSession.Screen();
			Assert.Contains("text PopupTodayHero/Board/Name = \"UNIT_NAME_" + hero + "\"", screen);
			Assert.Contains("10", PageTodayHero.obj.textBuffDesc.text);
			GameSession.Click("PopupTodayHero/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageTodayHero.obj == null, 5f));
		}
		finally
		{
			lock (Server.Accounts.Sync)
				rival.LenusRank.m_nScore = 0;
			Lobby.Back();
		}
	}

	[Fact]
	public void ARecordSharedToTheChannelShowsAsAReplayLinkInTheChat()
	{
		Lobby.Enter("PVP", "Lenus", () => PageLenus.obj != null);
		lock (Server.Accounts.Sync)
			Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).LenusRecords.Insert(0, new JClass.JLenusRecordInfo { m_nUID = 990001, m_byResult = 1,
				m_jUser1 = new JClass.JLenusRecordUser { m_strNick = GameSession.Nick, m_listUnits = new() }, m_jUser2 = new JClass.JLenusRecordUser { m_strNick = "Rival", m_listUnits = new() } });
		GameSession.Click("PageLenus/Board/PanelLeft/LenusInfo/Reward/BtnRecord");
		Adventure.Expect(() => GameSession.Buttons().Contains("PopupList/Board/Scroll/Content/LenusReplayElt0/BtnShare"), "the records");
		GameSession.Click("PopupList/Board/Scroll/Content/LenusReplayElt0/BtnShare");
		Assert.True(GameSession.RunUntil(() => PageReplayShare.obj != null, 5f), GameSession.Screen());
		GameSession.Type("PopupReplayShare/Board/Input", "watch this");
		GameSession.Click("PopupReplayShare/Board/BtnChat");
		Assert.True(GameSession.RunUntil(() => Info.listChatContent.Exists(c => c.link_uid == 990001), 10f));
		Lobby.Back();

		// The chat row shows the link (the text's bracketed part) as a button.
		GameSession.Click("TopBar/Menu/Chat");
		Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("/Echo/Balloon/linkWord = \"<color='#0056ff'>[Lenus replay]</color>\""), 5f), GameSession.Screen());
		Lobby.ClosePopups();
	}
}

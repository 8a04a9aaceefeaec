using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "guild war and skirmish": scene "Guild" -> the Guild War button connects to the guild war
// server named by the server list (DBList) -> scene "GuildWar" (PageGuildWar, GWarLogin_ACK: state,
// rival guild, buffs, skirmish counts) -> Enter skirmish (GWarSkirmishEnemyList_ACK) -> scene
// "Skirmish" (PageSkirmish + WorldSkirmish: the rival members' leaders in a ring) -> a tap on a
// rival -> Attack -> PopupArenaSetParty -> GWarSkirmishStart_REQ -> three rounds in "BattleTeam"
// (FieldSkirmish) -> GWarSkirmishFinish_REQ -> PopupBattleTitle (stars) -> back in the ring.
[CleanLog]
public class GuildWarTests
{
	const string Lobby = "PageGuildWar/Board/";

	/// <summary>From the gate, the guild page with the player as the master of a guild of his (created there when he has none or is not its master).</summary>
	static void OwnGuild()
	{
		GuildTests.OpenGuild();
		if (Info.myGuild.guildUID != -1 && Info.myGuild.isMaster)
			return;
		GuildTests.BackToGate();
		GuildTests.LeaveGuild();
		GuildTests.OpenGuild();
		GameSession.Click("PageGuildInfo/Board/BoardFreelancer/InfoPanel/BtnCreate");
		GameSession.Type("PopupGuildCreate/Board/Input", "Wolves" + Environment.TickCount % 10000);
		GameSession.Click("PopupGuildCreate/Board/BtnCreate");
		Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
		if (PageGuildNotice.obj != null)
			GameSession.Click("PopupGuildNotice/Board/BtnClose");
	}

	/// <summary>A new rival guild whose master has set a defence team (one unit in each of the three teams).</summary>
	static Account Rival()
	{
		Account rival = GuildTests.OtherWithGuild("Rival" + Environment.TickCount % 10000);
		Dictionary<byte, JArenaTeamInfo> teams = new Dictionary<byte, JArenaTeamInfo>();
		lock (Accounts.Sync)
		{
			List<long> units = new List<long>(rival.Data.m_dictUnit.Keys);
			for (byte t = 1; t <= 3; t++)
				teams[t] = new JArenaTeamInfo { m_nUnitUID1 = units[t - 1] };
		}
		JEvent req = new JEvent(EEventID.eGuildWarSkirmishTeamSet_REQ);
		req.Write().Put(teams);
		Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, req, rival.UID, (short)rival.Data.m_sAuthCode).m_eRetValue);
		return rival;
	}

	/// <summary>The player's guild and a rival guild matched for a war 12 hours away (the skirmish runs).</summary>
	static Account ReadyForWar()
	{
		OwnGuild();
		Account rival = Rival();
		lock (Accounts.Sync)
			GuildWars.Pair(Popups.ServerAccount.GuildUID, rival.GuildUID, DateTime.Now.AddHours(12));
		return rival;
	}

	/// <summary>From the guild page, the Guild War button: the lobby is up with the login's reply.</summary>
	static void EnterLobby()
	{
		GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/BtnGroup/GuildBattle");
		Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "GuildWar" && PageGuildWar.obj != null
			&& PageGuildWar.obj.GetOwnerGuildUID() != -1 && PageLoading.obj == null, 20f), GameSession.Screen());
		GameSession.Wait(0.5f);
	}

	static void BackToGate()
	{
		Popups.CloseAll();
		if (SceneManager.GetActiveScene().name != "ContentsGate")
		{
			FenviDex.JGuildClient.Obj.Shutdown();
			PageMgr.LoadScene("Guild");
			Assert.True(GameSession.RunUntil(() => PageGuildInfo.obj != null && PageWaiting.obj == null && PageLoading.obj == null, 20f), GameSession.Screen());
			GuildTests.BackToGate();
		}
	}

	[Fact]
	public void ASkirmishAgainstTheRivalGuildGivesStarsAndCountsAPlay()
	{
		Account rival = ReadyForWar();
		try
		{
			EnterLobby();
			string screen = GameSession.Screen();
			Assert.Equal(JDict.EGWarstate.ePrepareWar, PageGuildWar.obj.GetCurState());
			Assert.Contains("text " + Lobby + "Left/MatchInfo/EnemyInfo/Name = \"" + rival.Nick + "\"", screen);
			Assert.Contains("button " + Lobby + "Right/SkirmishInfo/BtnStart", screen);

			// The ring: the rival guild's master, the only member with a defence team.
			GameSession.Click(Lobby + "Right/SkirmishInfo/BtnStart");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "Skirmish" && PageSkirmish.obj != null
				&& Info.skirmishState == Info.SkirmishState.eShow, 30f), GameSession.Screen());
			Assert.Single(PageSkirmish.listEnemyInfo);
			Assert.Equal(rival.UID, PageSkirmish.listEnemyInfo[0].m_nAccountUID);
			GameSession.Click("WorldSkirmish/Target/" + WorldSkirmish.single.target.GetChild(0).name);
			Assert.True(GameSession.RunUntil(() => Info.skirmishState == Info.SkirmishState.eShowEnemy, 10f), GameSession.Screen());
			Assert.Contains("text PageSkirmish/Board/Nick = \"" + rival.Nick + "\"", GameSession.Screen());

			// Attack: one unit in each of the three teams.
			GameSession.Click("PageSkirmish/Board/BtnAttack");
			Assert.True(GameSession.RunUntil(() => PageArenaSetParty.obj != null, 5f), GameSession.Screen());
			for (int team = 1; team <= 3; team++)
			{
				if (team > 1)
					GameSession.Click("PopupArenaSetParty/Board/TabTeam" + team);
				GameSession.Click("PopupArenaSetParty/Board/Inven/Scroll/Content/Elt00" + (team - 1));
			}
			GameSession.Click("PopupArenaSetParty/Board/BtnStart");
			if (PageMsgBox.obj != null)
				GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null
				&& World.single.m_eWorldType == World.Type.Skirmish, 30f), GameSession.Screen());
			Assert.Equal(1, PageSkirmish.PlayCnt);

			// Three rounds, then the result with the stars (rounds won, as none were taken before).
			Assert.True(GameSession.RunUntil(() => Info.skirmishResult.curRound == 3 && PageBattleTitle.obj != null
				&& GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), 600f), GameSession.Screen());
			short won = (short)Info.skirmishResult.winCount;
			lock (Accounts.Sync)
			{
				GuildWarState mine = GuildWars.Of(Popups.ServerAccount.GuildUID);
				Assert.Equal(won, mine.Star);
				Assert.Equal(1, mine.PlayCnt);
				Assert.Equal(won > 0 ? Popups.ServerAccount.Nick : null, mine.BestNick.GetValueOrDefault(rival.UID));
			}

			// Back in the ring, the rival shows the stars taken from him.
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "Skirmish" && PageSkirmish.obj != null && PageLoading.obj == null, 30f), GameSession.Screen());
			Assert.Equal(won, PageSkirmish.listEnemyInfo[0].m_sStar);
			Assert.Equal(1, PageSkirmish.jInfo.m_byMyGuildPlayCnt);
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void AWarAskedForIsMatchedAtItsTimeWithAnotherGuildAsking()
	{
		OwnGuild();
		Account rival = Rival();
		lock (Accounts.Sync)
		{
			GuildWars.Of(Popups.ServerAccount.GuildUID).State = JDict.EGWarstate.eNone;
			GuildWarState r = GuildWars.Of(rival.GuildUID);
			r.State = JDict.EGWarstate.eMatching;
			r.MatchAt = DateTime.Now.AddMinutes(-1);
		}
		try
		{
			EnterLobby();
			Assert.Equal(JDict.EGWarstate.eNone, PageGuildWar.obj.GetCurState());
			// The master ticks a time slot and asks: the guild is matching until that time.
			string slot = null;
			foreach (string line in GameSession.Screen().Split('\n'))
				if (slot == null && line.Trim().StartsWith("toggle " + Lobby + "Left/MatchInfo/Request/"))
					slot = line.Trim().Substring(7, line.Trim().LastIndexOf(' ') - 7);
			Assert.NotNull(slot);
			GameSession.Click(slot);
			GameSession.Click(Lobby + "Left/MatchInfo/BtnMatch");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageGuildWar.obj.GetCurState() == JDict.EGWarstate.eMatching && PageMsgBox.obj == null, 5f), GameSession.Screen());
			Assert.Contains("button " + Lobby + "Left/MatchInfo/BtnMatchCancel", GameSession.Screen());

			// The time comes: back in the lobby, the guild prepares for a war with the other one asking.
			lock (Accounts.Sync)
				GuildWars.Of(Popups.ServerAccount.GuildUID).MatchAt = DateTime.Now.AddSeconds(-1);
			GameSession.Click("PageGuildWar/BtnBack");
			Assert.True(GameSession.RunUntil(() => PageGuildInfo.obj != null && PageLoading.obj == null && PageWaiting.obj == null, 20f), GameSession.Screen());
			EnterLobby();
			Assert.Equal(JDict.EGWarstate.ePrepareWar, PageGuildWar.obj.GetCurState());
			Assert.Contains("text " + Lobby + "Left/MatchInfo/EnemyInfo/Name = \"" + rival.Nick + "\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(Popups.ServerAccount.GuildUID, GuildWars.Of(rival.GuildUID).Rival);
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void TheMasterSetsHisOwnWarPositionInThePositionsTab()
	{
		OwnGuild();
		try
		{
			EnterLobby();
			GameSession.Click(Lobby + "Right/TabPosition");
			const string row = Lobby + "Right/PositionInfo/Scroll/Content/Elt0/";
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text " + row + "Nick = \"" + Info.jAccountInfo.m_strNick + "\""), 5f), GameSession.Screen());
			GameSession.Click(row + "BtnCommander");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageMsgBox.obj == null && GameSession.Screen().Contains("text " + row + "Job/Text = \"UI0745\""), 5f), GameSession.Screen());
			Assert.Contains("text " + Lobby + "Left/MatchInfo/Job = \"UI0745\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal((byte)JDict.EGWarJob.eCommander, Popups.ServerAccount.GWarJob);
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void AGuildPointDonationToABuffCostsItsPriceAndFillsThatBuff()
	{
		ReadyForWar();
		int guild;
		lock (Accounts.Sync)
		{
			guild = Popups.ServerAccount.GuildUID;
			Guild.Guilds[guild].m_nDonatePoint = 60000;
		}
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		try
		{
			EnterLobby();
			// Buff 1 (Skill0), guild points, the first amount: 500 points of buff for 500 x GWarDonatePoint guild points.
			GameSession.Click(Lobby + "Right/TabGuildWar");
			GameSession.Click(Lobby + "Right/GuildWarInfo/Skill0/BtnUpgrade");
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj != null, 5f), GameSession.Screen());
			GameSession.Click("PopupGuildWarBuffUpgrade/Board/TabPoint");
			GameSession.Click("PopupGuildWarBuffUpgrade/Board/BtnUpgrade");
			int left = 60000 - 500 * Info.Statics.m_nGWarDonatePoint;
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj == null && Info.myGuild.guildPt == left, 5f), GameSession.Screen());
			Assert.Contains("text " + Lobby + "Right/GuildWarInfo/Skill0/UpGrade/Val = \"500 / 1000\"", GameSession.Screen());
			lock (Accounts.Sync)
			{
				Assert.Equal(new[] { 500, 0, 0, 0 }, GuildWars.Of(guild).BuffDonate);
				Assert.Equal(left, Guild.Guilds[guild].m_nDonatePoint);
			}
		}
		finally
		{
			BackToGate();
		}
	}

	/// <summary>The path of a war map tile for a click: tiles are named by their value, so Name[k] among same-named ones.</summary>
	static string TilePath(byte x, byte y)
	{
		UnityEngine.Transform tile = GuildWarWorld.obj.GetGuildWarTile(x, y).transform, map = tile.parent;
		int k = 0;
		for (int i = 0; i < map.childCount && map.GetChild(i) != tile; i++)
			if (map.GetChild(i).name == tile.name)
				k++;
		return "GuildWarWorld/Map/" + tile.name + "[" + k + "]";
	}

	// The war map: the war party set in the lobby -> at war time the lobby counts down and joins
	// (GWarBattleJoin_ACK) -> scene "BattleGuildWar" (GuildWarWorld: tiles, PagePlayGuildWar) -> the
	// pick of three war units (PopupGuildWarPVPUserInfo, GWarUnitSelect_ACK) -> the piece on its camp
	// -> a tap on the next tile moves it there and conquers it (GWarBattleMove_NOT, score) -> the
	// war's time is up -> GWarBattleFinish_NOT: PopupBattleTitle with the result -> back to the guild.
	[Fact]
	public void AtWarTimeTheMemberEntersTheMapWithThreeUnitsMovesConquersAndSeesTheEnd()
	{
		Account rival = ReadyForWar();
		int guild;
		lock (Accounts.Sync)
			guild = Popups.ServerAccount.GuildUID;
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		try
		{
			EnterLobby();
			GameSession.Click(Lobby + "Right/TabGuildWar");
			GameSession.Click(Lobby + "Right/GuildWarInfo/BtnSetParty");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj != null, 5f), GameSession.Screen());
			SetPartyInven inven = PageSetParty.obj.uiInven;
			for (int i = 0; i < inven.listInvenSlot.Count && Info.partyList.GetPartyCount() < 3; i++)
				if (!Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
					GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => Info.listGuildWarTeam.FindAll(u => u != -1).Count == 3, 5f), GameSession.Screen());
			BackToGate();

			// A soldier (the positions test may have made him the commander, who holds the camp without units).
			lock (Accounts.Sync)
			{
				Popups.ServerAccount.GWarJob = (byte)JDict.EGWarJob.eSoldier;
				GuildWars.Pair(guild, rival.GuildUID, DateTime.Now.AddSeconds(-1));
			}
			GuildTests.OpenGuild();
			GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/BtnGroup/GuildBattle");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "BattleGuildWar" && GuildWarWorld.obj != null
				&& PageGuildWarPVPUserInfo.obj != null && PageLoading.obj == null, 30f), GameSession.Screen());
			for (int i = 1; i <= 3; i++)
				GameSession.Click("PopupGuildWarPVPUserInfo/Board/UserInfo/PartyInfo/Slot" + i);
			GameSession.Click("PopupGuildWarPVPUserInfo/Board/UserInfo/BtnSelect");
			Assert.True(GameSession.RunUntil(() => PageGuildWarPVPUserInfo.obj == null, 5f), GameSession.Screen());
			JGuildWarUser own = Info.GuildWarManager.ownUser;
			Assert.Equal(3, own.m_listUnitInfo.Count);
			byte team = (byte)(guild < rival.GuildUID ? 1 : 2), x = own.m_byPosX, y = own.m_byPosY;
			Assert.Equal(team == 1 ? -9 : -8, Info.GuildWarManager.m_dicMap[x][y].m_sValue);
			Assert.Contains(GuildWarWorld.obj.listGuildWarUnit, u => u.IsCompareUID(own.m_nUID));

			byte nx = (byte)(team == 1 ? x + 1 : x - 1);
			GameSession.Click(TilePath(nx, y));
			Assert.True(GameSession.RunUntil(() => Info.GuildWarManager.ownUser.m_byPosX == nx, 5f), GameSession.Screen());
			Assert.Equal(team, Info.GuildWarManager.m_dicMap[nx][y].m_byTeam);
			Assert.True(GameSession.RunUntil(() => Info.GuildWarManager.own_guild.score == 1, 5f), GameSession.Screen());

			lock (Accounts.Sync)
			{
				GuildWars.Of(guild).EndAt = DateTime.Now;
				GuildWars.Of(rival.GuildUID).EndAt = DateTime.Now;
			}
			Assert.True(GameSession.RunUntil(() => Info.GuildWarManager.isFinish && PageBattleTitle.obj != null, 60f), GameSession.Screen());
			Assert.Equal((byte)EGWarResult.eWin, Info.GuildWarManager.GetFinishInfo().byResult);
			lock (Accounts.Sync)
				Assert.Equal(JDict.EGWarstate.eFinishWar, GuildWars.Of(guild).State);
		}
		finally
		{
			BackToGate();
		}
	}
}

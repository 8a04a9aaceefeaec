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
		Dictionary<JUnitInfo, int> exp = new Dictionary<JUnitInfo, int>();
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

			// Attack: one unit in each of the three teams, at their top level (so rounds are won and the replay kept).
			foreach (JUnitInfo unit in Info.jAccountInfo.m_dictUnit.Values)
				exp[unit] = unit.m_nUnitExp;
			foreach (JUnitInfo unit in exp.Keys)
				unit.m_nUnitExp = 5500;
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

			// The guild's plays: this one, with its stars and the rival attacked.
			GameSession.Click("PageSkirmish/Board/BtnRecord");
			Assert.True(GameSession.RunUntil(() => PageSkirmishRecord.obj != null, 5f), GameSession.Screen());
			const string record = "text PopupSkirmishRecord/Board/ScrollGroup/ScrollRect/Elt0/";
			Assert.Contains(record + "Star = \"" + won + "\"", GameSession.Screen());
			Assert.Contains(record + "Other = \"" + STR.Get("UI0474", PageSkirmish.listEnemyInfo[0].m_nRank.ToString()) + " " + rival.Nick + "\"", GameSession.Screen());
			GameSession.Click("PopupSkirmishRecord/Board/BtnClose");

			// The rounds won left the best attack's replay: it plays, each round opening with its title.
			GameSession.Click("WorldSkirmish/Target/" + WorldSkirmish.single.target.GetChild(0).name);
			Assert.True(GameSession.RunUntil(() => Info.skirmishState == Info.SkirmishState.eShowEnemy, 10f), GameSession.Screen());
			GameSession.Click("PageSkirmish/Board/BtnReplay");
			bool title = false;
			Assert.True(GameSession.RunUntil(() => (title |= PageReplayTeam.obj != null && PageBattleTitle.obj != null) && PageBattleTitle.obj == null, 60f), GameSession.Screen());
		}
		finally
		{
			foreach (KeyValuePair<JUnitInfo, int> unit in exp)
				unit.Key.m_nUnitExp = unit.Value;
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
		lock (Accounts.Sync)
			Popups.ServerAccount.GWarJob = (byte)JDict.EGWarJob.eSoldier;
		try
		{
			EnterLobby();
			GameSession.Click(Lobby + "Right/TabPosition");
			const string row = Lobby + "Right/PositionInfo/Scroll/Content/Elt0/";
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text " + row + "Nick = \"" + Info.jAccountInfo.m_strNick + "\""), 5f), GameSession.Screen());
			Assert.Contains("text " + row + "Job/Text = \"UI0747\"", GameSession.Screen());
			GameSession.Click(row + "BtnScout");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageMsgBox.obj == null && GameSession.Screen().Contains("text " + row + "Job/Text = \"UI0746\""), 5f), GameSession.Screen());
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
	public void ADonationToABuffFromGoldAndFromGuildPointsCostsItsPriceAndFillsThatBuff()
	{
		ReadyForWar();
		int guild;
		lock (Accounts.Sync)
		{
			// A new account's gold, and the points of a guild of five that donated its daily most (30) for four days.
			Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = 10000;
			guild = Popups.ServerAccount.GuildUID;
			Guild.Guilds[guild].m_nDonatePoint = 600;
		}
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		try
		{
			EnterLobby();
			// Buff 1 (Skill0), the first amount: 50 points of buff for 50 x GWarDonateGold gold.
			GameSession.Click(Lobby + "Right/TabGuildWar");
			GameSession.Click(Lobby + "Right/GuildWarInfo/Skill0/BtnUpgrade");
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj != null, 5f), GameSession.Screen());
			GameSession.Click("PopupGuildWarBuffUpgrade/Board/BtnUpgrade");
			int gold = 10000 - 50 * Info.Statics.m_nGWarDonateGold;
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj == null && Info.jAccountInfo.m_nGold == gold, 5f), GameSession.Screen());

			// Then from guild points (the point tab's first amount: 500 points of buff for 500 x GWarDonatePoint).
			GameSession.Click(Lobby + "Right/GuildWarInfo/Skill0/BtnUpgrade");
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj != null, 5f), GameSession.Screen());
			GameSession.Click("PopupGuildWarBuffUpgrade/Board/TabPoint");
			GameSession.Click("PopupGuildWarBuffUpgrade/Board/BtnUpgrade");
			int left = 600 - 500 * Info.Statics.m_nGWarDonatePoint;
			Assert.True(GameSession.RunUntil(() => PageGuildWarBuffUpgrade.obj == null && Info.myGuild.guildPt == left, 5f), GameSession.Screen());
			Assert.Contains("text " + Lobby + "Right/GuildWarInfo/Skill0/UpGrade/Val = \"550 / 1000\"", GameSession.Screen());
			lock (Accounts.Sync)
			{
				Assert.Equal(new[] { 550, 0, 0, 0 }, GuildWars.Of(guild).BuffDonate);
				Assert.Equal(left, Guild.Guilds[guild].m_nDonatePoint);
				Assert.Equal(gold, Popups.ServerAccount.Data.m_nGold);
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
		return "PagePlayGuildWar/GuildWarWorld/Map/" + tile.name + "[" + k + "]";
	}

	/// <summary>From the guild page, the war party of three units set in the lobby; back at the gate.</summary>
	static void SetWarParty()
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
	}

	/// <summary>
	/// The rival guild's master as the second player on the guild war server, driven through the
	/// network library's client: he joins the map, chooses his units, moves, and plays his side of
	/// a fight (loading, then giving it up: the loss report of PagePlayDungeon's back_scene).
	/// </summary>
	sealed class RivalPlayer : IDisposable
	{
		readonly Nettention.Proud.NetClient m_net = new Nettention.Proud.NetClient();
		readonly GuildC2S.Proxy m_send = new GuildC2S.Proxy();
		readonly GuildS2C.Stub m_got = new GuildS2C.Stub();
		readonly Account m_account;
		static readonly Nettention.Proud.RmiContext Rc = Nettention.Proud.RmiContext.ReliableSend;
		const Nettention.Proud.HostID Server = Nettention.Proud.HostID.HostID_Server;

		public int Login = -1, Joined = -1, Updates;
		public JGuildWarUser User;
		public JGWarPVPUserInfo Enemy;
		public bool? Won;
		public byte? Result;

		public RivalPlayer(Account a)
		{
			m_account = a;
			m_net.AttachProxy(m_send);
			m_net.AttachStub(m_got);
			m_got.GWarLogin_ACK = (r, c, ret, info) => { Login = ret; return true; };
			m_got.GWarBattleJoin_ACK = (r, c, ret, info) => { Joined = ret; return true; };
			m_got.GWarUnitSelect_ACK = (r, c, ret, buff) => { JGuildWarUser u = new JGuildWarUser(); if (ret == 0) User = buff.Get(ref u) != null ? u : null; return true; };
			m_got.GWarBattleMove_NOT = (r, c, info) => { Mine(info); return true; };
			m_got.GWarBattlePVPFinishUserUpdate_NOT = (r, c, info) => { Mine(info, true); return true; };
			m_got.GWarBattlePVPStart_NOT = (r, c, room, info, admin) => { JGWarPVPUserInfo e = new JGWarPVPUserInfo(); new JEventBuff { m_listBuff = info }.Get(ref e); Enemy = e; m_send.GWarBattlePVPLoadingFinish_NOT(Server, Rc); return true; };
			m_got.GWarBattlePVPFinish_NOT = (r, c, win, info) => { Won = win; return true; };
			m_got.GWarBattleFinish_NOT = (r, c, result, info) => { Result = result; return true; };
			m_net.Connect(new Nettention.Proud.NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)Ports.GuildWar, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			Until(() => m_net.GetLocalHostID() != Nettention.Proud.HostID.HostID_None);
			m_send.GWarLogin_REQ(Server, Rc, a.UID, (short)a.Data.m_sAuthCode, 0);
			Until(() => Login == 0);
		}

		/// <summary>His own user out of a move notice, or out of a kill notice (the loser, after the winner's nick and team).</summary>
		void Mine(List<byte> info, bool kill = false)
		{
			JEventBuff b = new JEventBuff { m_listBuff = info };
			string nick = string.Empty;
			byte team = 0;
			if (kill)
				b.Get(ref nick).Get(ref team);
			JGuildWarUser u = new JGuildWarUser();
			b.Get(ref u);
			if (u.m_nUID != m_account.UID)
				return;
			User = u;
			Updates++;
		}

		/// <summary>Runs game frames (the game player goes on) until done, handling what the rival was sent.</summary>
		public void Until(Func<bool> done, float maxSeconds = 60f)
		{
			Assert.True(GameSession.RunUntil(() => { m_net.FrameMove(); return done(); }, maxSeconds), GameSession.Screen());
		}

		/// <summary>On the map with the first three units of his war party.</summary>
		public void Enter()
		{
			m_send.GWarBattleJoin_REQ(Server, Rc);
			Until(() => Joined == 0);
			List<long> units;
			lock (Accounts.Sync)
				units = m_account.GWarTeam.GetRange(0, 3);
			m_send.GWarUnitSelect_REQ(Server, Rc, new JEventBuff().Put(units));
			Until(() => User != null);
		}

		/// <summary>One step, once the move cooldown (real seconds on the server) is over; a refused step leaves him where he is.</summary>
		public void Move(byte x, byte y, bool refused = false)
		{
			System.Threading.Thread.Sleep(User.m_nCoolTime * 1000 + 300);
			byte ox = User.m_byPosX, oy = User.m_byPosY;
			int before = Updates;
			m_send.GWarBattleMove_REQ(Server, Rc, x, y);
			Until(() => Updates > before);
			Assert.Equal(refused ? new[] { ox, oy } : new[] { x, y }, new[] { User.m_byPosX, User.m_byPosY });
		}

		/// <summary>Leaves the fight: lost, with the winner's units left at half their HP.</summary>
		public void GiveUp()
		{
			Dictionary<long, float> hp = new Dictionary<long, float>();
			foreach (JUnitHPInfo unit in Enemy.m_listUnitList)
				hp[unit.m_nUnitUID] = 0.5f;
			m_send.GWarBattlePVPFinish_REQ(Server, Rc, new JEventBuff().Put(hp).m_listBuff);
			Until(() => Won != null);
		}

		public void Dispose()
		{
			m_net.Disconnect();
		}
	}

	// The war map with two players of two guilds: the war party set in the lobby -> at war time the
	// lobby counts down and joins (GWarBattleJoin_ACK) -> scene "BattleGuildWar" (GuildWarWorld,
	// PagePlayGuildWar) -> the pick of three war units (PopupGuildWarPVPUserInfo's auto-fill,
	// GWarUnitSelect_ACK) -> the rival's piece comes into sight as the player steps next to it
	// (the tiles his team sees, GWarBattleMove_NOT) -> Auto (GuildWarPathFinder) on and off: the piece
	// stays; on: it steps onto the tile the rival took, which starts a fight in Auto
	// (GWarBattlePVPStart_NOT: PopupGuildWarPVPEnemyInfo, then scene "Battle" once both loaded) ->
	// the rival gives up: the player wins (GWarBattlePVPFinish_NOT, back on the map, the kill in the
	// history) -> the soldier's recovery heals his units -> the status board -> the war's time is
	// up: GWarBattleFinish_NOT, the result, its details, the rewards by mail.
	[Fact]
	public void TwoGuildsWarOnTheMapMeetFightCastASkillAndSeeTheEndAndRewards()
	{
		Account rival = ReadyForWar();
		int guild;
		lock (Accounts.Sync)
			guild = Popups.ServerAccount.GuildUID;
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		try
		{
			SetWarParty();

			// Both soldiers (the positions test may have made the player the commander, who has no piece).
			lock (Accounts.Sync)
			{
				Popups.ServerAccount.GWarJob = (byte)JDict.EGWarJob.eSoldier;
				rival.GWarTeam = new List<long>(rival.Data.m_dictUnit.Keys).GetRange(0, 3);
				GuildWars.Pair(guild, rival.GuildUID, DateTime.Now.AddSeconds(-1));
			}
			GuildTests.OpenGuild();
			GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/BtnGroup/GuildBattle");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "BattleGuildWar" && GuildWarWorld.obj != null
				&& PageGuildWarPVPUserInfo.obj != null && PageLoading.obj == null, 30f), GameSession.Screen());
			GameSession.Click("PopupGuildWarPVPUserInfo/Board/UserInfo/BtnDefault");
			GameSession.Click("PopupGuildWarPVPUserInfo/Board/UserInfo/BtnSelect");
			Assert.True(GameSession.RunUntil(() => PageGuildWarPVPUserInfo.obj == null, 5f), GameSession.Screen());
			JGuildWarUser own = Info.GuildWarManager.ownUser;
			Assert.Equal(3, own.m_listUnitInfo.Count);
			Assert.Equal(guild < rival.GuildUID ? 1 : 2, own.m_byTeam);
			Assert.Contains("button PagePlayGuildWar/UI/Skills/Recovery", GameSession.Screen());
			Assert.DoesNotContain("PagePlayGuildWar/UI/Skills/Meteo", GameSession.Screen());

			using (RivalPlayer bob = new RivalPlayer(rival))
			{
				// The rival walks from his camp to the tile diagonal to the player's: not in sight.
				bob.Enter();
				JDict.EGuildWarTeam near = (JDict.EGuildWarTeam)own.m_byTeam;
				byte cx = own.m_byPosX, cy = own.m_byPosY, step = (byte)(near == JDict.EGuildWarTeam.eRed ? 1 : -1);
				byte mx = (byte)(cx + step), my = (byte)(cy + step);
				bob.Move(bob.User.m_byPosX, (byte)(bob.User.m_byPosY - step));
				bob.Move(mx, my);
				Assert.Empty(GuildWarWorld.obj.listGuildWarEnemyUnit);

				// One step across: the rival's piece is next to the player's and shows.
				GameSession.Click(TilePath((byte)(cx + step), cy));
				bob.Until(() => Info.GuildWarManager.ownUser.m_byPosX == cx + step
					&& GuildWarWorld.obj.listGuildWarEnemyUnit.Exists(u => u.IsCompareUID(rival.UID) && u.IsComparePos(mx, my)));

				// Auto on and off again while the piece waits for its move: once it may move, it stays.
				System.Diagnostics.Stopwatch cool = System.Diagnostics.Stopwatch.StartNew();
				GameSession.Click("PagePlayGuildWar/UI/Auto");
				Assert.True(GuildWarPathFinder.isAuto);
				GameSession.Click("PagePlayGuildWar/UI/Auto");
				bob.Until(() => cool.Elapsed.TotalSeconds > 5.5 && Info.GuildWarManager.ownUser.m_nCoolTime == 0, 300f);
				GameSession.Wait(1f);
				Assert.Contains("text PagePlayGuildWar/UI/State = \"Idle\"", GameSession.Screen());
				Assert.False(Info.GuildWarManager.isSendMove);
				Assert.Equal(cx + step, Info.GuildWarManager.ownUser.m_byPosX);

				// Auto on: the piece steps by itself onto the rival's tile (the clash it saw there), and
				// the fight runs in Auto, refusing its own Auto button; the rival gives up once it runs.
				GameSession.Click("PagePlayGuildWar/UI/Auto");
				bob.Until(() => PageGuildWarPVPEnemyInfo.obj != null && bob.Enemy != null);
				Assert.Contains("text PopupGuildWarPVPEnemyInfo/Board/PVPUserInfo/Name = \"" + rival.Nick + "\"", GameSession.Screen());
				Assert.Equal(Info.jAccountInfo.m_nAccountUID, bob.Enemy.m_nAccountUID);
				bob.Until(() => World.single != null && World.single.m_eWorldType == World.Type.GuildWarPVP
					&& FenviDex.JGuildClient.Obj.isAllLoading && PageLoading.obj == null, 60f);
				bob.Until(() => PageBattleTitle.obj == null);
				GameSession.Click("PagePlayDungeon/ClipRD/Auto");
				Assert.Contains("SystemMessage/Frame/Text = \"UI1935\"", GameSession.Screen());
				Assert.True(World.single.is_auto);
				bob.GiveUp();
				Assert.False(bob.Won);
				bob.Until(() => SceneManager.GetActiveScene().name == "BattleGuildWar" && GuildWarWorld.obj != null && PageLoading.obj == null
					&& PageBattleTitle.obj == null, 60f);
				Assert.Contains(Info.jAccountInfo.m_strNick + " > " + rival.Nick, GameSession.Screen());
				own = Info.GuildWarManager.ownUser;
				Assert.Equal(new[] { mx, my }, new[] { own.m_byPosX, own.m_byPosY });
				Assert.Equal(own.m_byTeam, Info.GuildWarManager.m_dicMap[mx][my].m_byTeam);
				Assert.All(own.m_listUnitInfo, u => Assert.Equal(0.5f, u.m_fHP));
				Assert.Equal(2, Info.GuildWarManager.own_guild.score - 10);
				GameSession.Click("PagePlayGuildWar/UI/Auto");
				Assert.False(GuildWarPathFinder.isAuto);

				// The soldier's recovery: his units back to full HP, the skill cooling down.
				GameSession.Click("PagePlayGuildWar/UI/Skills/Recovery");
				bob.Until(() => own.m_listUnitInfo.TrueForAll(u => u.m_fHP == 1f));
				Assert.Contains("text PagePlayGuildWar/UI/Skills/Recovery/Cool/Text", GameSession.Screen());

				// The status board: each team's member with his fights and tiles.
				GameSession.Click("PagePlayGuildWar/UI/BtnStatus");
				string mine = own.m_byTeam == 1 ? "Red" : "Blue", theirs = own.m_byTeam == 1 ? "Blue" : "Red";
				bob.Until(() => GameSession.Screen().Contains("text PopupGuildWarStatusBoard/Board/" + theirs + "/ScrollGroup/ScrollRect/Elt0/Lose = \"1\""));
				Assert.Contains("text PopupGuildWarStatusBoard/Board/" + mine + "/ScrollGroup/ScrollRect/Elt0/Win = \"1\"", GameSession.Screen());
				GameSession.Click("PopupGuildWarStatusBoard/Board/BtnClose");

				// The war's time is up: the result for both, its details, the rewards by mail.
				lock (Accounts.Sync)
				{
					GuildWars.Of(guild).EndAt = DateTime.Now;
					GuildWars.Of(rival.GuildUID).EndAt = DateTime.Now;
				}
				bob.Until(() => Info.GuildWarManager.isFinish && PageBattleTitle.obj != null && bob.Result != null);
				Assert.Equal((byte)EGWarResult.eWin, Info.GuildWarManager.GetFinishInfo().byResult);
				Assert.Equal((byte)EGWarResult.eLose, bob.Result);
				bob.Until(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand1"), 30f);
				GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand1");
				bob.Until(() => PageGuildWarDetailResult.obj != null);
				Assert.Contains("text PopupGuildWarDetailResult/Board/" + theirs + "/ScrollGroup/ScrollRect/Elt0/Nick = \"" + rival.Nick + "\"", GameSession.Screen());
				lock (Accounts.Sync)
				{
					Assert.Equal(JDict.EGWarstate.eFinishWar, GuildWars.Of(guild).State);
					Assert.Equal(1000, Popups.ServerAccount.Posts.FindLast(p => p.m_byPostTitle == (byte)JDict.EPostTitle.GUILD_WAR).m_listPostRewardInfo[0].m_nRewardValue);
					Assert.Equal(500, rival.Posts.FindLast(p => p.m_byPostTitle == (byte)JDict.EPostTitle.GUILD_WAR).m_listPostRewardInfo[0].m_nRewardValue);
				}
			}
		}
		finally
		{
			GuildWarPathFinder.isAuto = false;
			BackToGate();
		}
	}

	// The commander on the map: he has no piece; a tap selects a tile and the skill buttons of his
	// job cast on it (GWarBattleSkillCast_REQ): the knockback pushes the rival's lone piece back to
	// his camp, the magic eye shows the piece on the commander's map and holds it (its step is
	// refused), the meteo kills it (the kill in the history), the ping marks the tile on the minimap.
	[Fact]
	public void TheCommanderCastsKnockbackMagicEyeMeteoAndPingOnTheTileHeSelects()
	{
		Account rival = ReadyForWar();
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		SetWarParty();
		lock (Accounts.Sync)
		{
			Popups.ServerAccount.GWarJob = (byte)JDict.EGWarJob.eCommander;
			rival.GWarTeam = new List<long>(rival.Data.m_dictUnit.Keys).GetRange(0, 3);
			GuildWars.Pair(Popups.ServerAccount.GuildUID, rival.GuildUID, DateTime.Now.AddSeconds(-1));
		}
		GuildTests.BackToGate();
		GuildTests.OpenGuild();
		try
		{
			GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/BtnGroup/GuildBattle");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "BattleGuildWar" && GuildWarWorld.obj != null
				&& PageLoading.obj == null && Info.GuildWarManager.ownUser != null, 30f), GameSession.Screen());
			Assert.Null(PageGuildWarPVPUserInfo.obj);
			Assert.Equal(1, Info.GuildWarManager.ownUser.m_byTeam);
			Assert.Contains("button PagePlayGuildWar/UI/Skills/Meteo", GameSession.Screen());
			Assert.DoesNotContain("PagePlayGuildWar/UI/Skills/Recovery", GameSession.Screen());
			const string Skills = "PagePlayGuildWar/UI/Skills/";

			using (RivalPlayer bob = new RivalPlayer(rival))
			{
				bob.Enter();
				bob.Move(3, 2);
				GameSession.Click(TilePath(3, 2));
				Assert.Equal(new byte[] { 3, 2 }, new[] { Info.GuildWarManager.selectTile.m_byPosX, Info.GuildWarManager.selectTile.m_byPosY });

				GameSession.Click(Skills + "KnockBack");
				bob.Until(() => bob.User.m_byPosY == 3);
				bob.Move(3, 2);

				GameSession.Click(Skills + "Detect");
				bob.Until(() => GuildWarWorld.obj.listGuildWarEnemyUnit.Exists(u => u.IsCompareUID(rival.UID) && u.IsComparePos(3, 2)));
				bob.Move(2, 2, true);

				GameSession.Click(Skills + "Meteo");
				bob.Until(() => bob.User.m_byState == 3 && GameSession.Screen().Contains(Info.jAccountInfo.m_strNick + " > " + rival.Nick));
				Assert.Empty(GuildWarWorld.obj.listGuildWarEnemyUnit);

				GameSession.Click(Skills + "Ping");
				bob.Until(() => PagePlayGuildWar.obj.rtMiniMap.FindChild("Ping") != null);
			}
		}
		finally
		{
			BackToGate();
		}
	}
}

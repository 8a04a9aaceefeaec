using System;
using System.Collections.Generic;
using FenviDex;
using JClass;
using JEvtSys;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "guild raid": the guild page's raid button (PageGuildInfo.MoveGuildRaid, GuildRaidList_REQ)
// -> scene "SelectZone" in raid mode (PageSelectZone: raids, levels, plays left); the officer
// opens the raid tapped (GuildRaidOpen_REQ); a stage on the map -> PopupGuildRaidDunInfo -> the party
// (PopupSetParty, GuildRaidDun_REQ) -> PopupGuildRaidJoinUser (members who lend a team) ->
// GuildRaidStart_REQ -> scene "Battle" -> GuildRaidFinish_REQ -> PopupBattleTitle -> back to the
// map; after the four dungeons the boss (World.Type.GuildRaid, its HP kept between fights; at a
// fight's damage cap or time limit it rolls away, World.LeaveRaidBoss, and the damage meter's
// shares are the title's damage board); the reward of a dead boss (GuildRaidRewardList_REQ,
// GuildRaidRewardReceipt_REQ); the raid's time left (the "less than 5 minutes" question of a later
// stage).
[CleanLog]
public class GuildRaidTests
{
	const string Map = "PageSelectZone/FrameZone/ZoneIcon/";

	/// <summary>A request of another account straight to the game server; its reply must be OK.</summary>
	static JEvent Send(Account a, EEventID id, Action<JEventBuff> write)
	{
		JEvent req = new JEvent(id);
		write(req.Write());
		JEvent ack = GameClient.Request(Ports.Game, req, a.UID, (short)a.Data.m_sAuthCode);
		Assert.Equal(JError.eFRET_OK, ack.m_eRetValue);
		return ack;
	}

	/// <summary>Another player (made on the server) who leaves his guild, joins this one and lends the raids his first three units.</summary>
	static Account Member(string name, int guildUID)
	{
		Account o;
		lock (Accounts.Sync)
		{
			o = Accounts.Login(name + "@guildraid", 1);
			o.Data.m_strNick = name;
			Guild.Leave(o);
		}
		Send(o, EEventID.eGuildJoinReq_REQ, w => w.Put(guildUID));
		List<long> units = new List<long>(o.Data.m_dictUnit.Keys);
		JArenaTeamInfo team = new JArenaTeamInfo { m_nUnitUID1 = units[0], m_nUnitUID2 = units[1], m_nUnitUID3 = units[2] };
		Send(o, EEventID.eGuildRaidTeamSet_REQ, w => w.Put(team));
		return o;
	}

	/// <summary>A member plays the raid's next stage and wins it (dungeon idx, or the boss: -1 with the damage rate).</summary>
	static void Play(Account o, long raid, short idx, float damage)
	{
		Send(o, EEventID.eGuildRaidStart_REQ, w => w.Put(raid).Put(new List<int>()).Put((short)-1));
		Send(o, EEventID.eGuildRaidFinish_REQ, w => w.Put(raid).Put(damage).Put(idx).Put(true).Put((byte)3));
	}

	/// <summary>
	/// Taps the stage on the map, its party (the account's units), picks the first member who lends
	/// a team and starts; fights on auto until the result is up.
	/// </summary>
	static void Fight(string stage, World.Type world)
	{
		StartFight(stage, world);
		Assert.True(GameSession.RunUntil(() => PageBattleTitle.obj != null
			&& GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), 240f),
			"The fight did not end. Last screen:\n" + GameSession.Screen());
	}

	/// <summary>The fight of Fight up to its start on auto.</summary>
	static void StartFight(string stage, World.Type world)
	{
		GameSession.Click(Map + stage);
		GameSession.Click("PopupGuildRaidDunInfo/Board/BtnSetParty");
		// The raid has more than 5 minutes left: no question before the party.
		Assert.Null(PageMsgBox.obj);
		Party(3);
		GameSession.Click("PopupSetParty/Board/BtnStart");

		Adventure.Expect(() => PageGuildRaidJoinUser.obj != null, "PopupGuildRaidJoinUser");
		string row = "PopupGuildRaidJoinUser/Board/Right/ScrollGroup/ScrollRect/Elt0";
		Assert.Contains("text " + row + "/Nick = \"<color='#ffdd00'>Lv.1</color> Lender\"", GameSession.Screen());
		GameSession.Click(row);
		Assert.Contains("Party1/Title/Nick = \"<color='#ffdd00'>Lv.1</color> Lender\"", GameSession.Screen());
		GameSession.Click("PopupGuildRaidJoinUser/Board/BtnStart");

		Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.mainHero != null
			&& World.single.heroes != null && PageLoading.obj == null && !World.single.IsStarting(), "the battle");
		Assert.Equal(world, World.single.m_eWorldType);
		Adventure.SetAuto();
	}

	/// <summary>Fills the open party popup up to count units.</summary>
	static void Party(int count)
	{
		Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		SetPartyInven inven = PageSetParty.obj.uiInven;
		for (int i = 0; i < inven.listInvenSlot.Count && Info.partyList.GetPartyCount() < count; i++)
			if (!Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
		for (int n = 0; n < 10 && Info.partyList.GetPartyCount() > count; n++)
			GameSession.Click("PopupSetParty/Board/PartyInfo/PartySlot" + (Info.partyList.GetPartyCount() - 1));
	}

	/// <summary>From the gate (or the guild page) to the map of raid 1 (its lock, or its stages once open).</summary>
	static void EnterRaid(bool fromGate = true)
	{
		if (fromGate)
			GuildTests.OpenGuild();
		GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/BtnGroup/GuildRaid");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null && PageLoading.obj == null, "the raid map");
		GameSession.Wait(1f);
		// No Open before a raid is tapped (GuildRaidOpen reads the raid tapped).
		Assert.DoesNotContain("BtnOpen", GameSession.Screen());
		GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
		GameSession.Wait(1f);
	}

	/// <summary>The player leaves his guild and founds one of his own (name and a tick, which is returned).</summary>
	static string FoundGuild(string name)
	{
		GuildTests.LeaveGuild();
		GuildTests.OpenGuild();
		string tick = (Environment.TickCount % 10000).ToString();
		GameSession.Click("PageGuildInfo/Board/BoardFreelancer/InfoPanel/BtnCreate");
		GameSession.Type("PopupGuildCreate/Board/Input", name + tick);
		GameSession.Click("PopupGuildCreate/Board/BtnCreate");
		Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
		if (PageGuildNotice.obj != null)
			GameSession.Click("PopupGuildNotice/Board/BtnClose");
		return tick;
	}

	/// <summary>From the guild page, the master opens raid 1: its map covers the level, not open, under the lock with the Open, which the opening takes away.</summary>
	static long OpenRaid()
	{
		EnterRaid(false);
		GameSession.Click("PageSelectZone/SketchMap/BlackPanel/BtnOpen");
		GameSession.Click("MsgBox/Board/BtnYes");
		Adventure.Expect(() => PageSelectZone.listOpenRaidInfo.Count == 1, "the opened raid");
		GameSession.Wait(4f);	// the lock's animation
		Assert.DoesNotContain("BtnOpen", GameSession.Screen());
		return PageSelectZone.playGuildRaidUID;
	}

	/// <summary>The result's button asks for the raid list again, which brings the map back.</summary>
	static void BackToMap()
	{
		GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null && PageLoading.obj == null, "the raid map");
		GameSession.Wait(1f);
	}

	[Fact]
	public void ARaidIsOpenedFoughtToTheBossAndItsRewardTaken()
	{
		// The player founds a guild of his own; two members lend their teams.
		string tick = FoundGuild("Raid");
		Account lender = Member("Lender", Info.myGuild.guildUID), second = Member("Second" + tick, Info.myGuild.guildUID);
		try
		{
			// Raid 1 at level 1 (free to open), opened by the master: its 4 dungeons and the boss.
			long raid = OpenRaid();
			Assert.Contains("text PageSelectZone/GroupRaid/RemainCnt/Text = \"2 / 2\"", GameSession.Screen());
			string screen = GameSession.Screen();
			string[] stages = { "4002", "4003", "4004", "4005", "4001" };
			for (int i = 0; i < stages.Length; i++)
				Assert.Contains("text " + Map + "Nomal0" + (i + 1) + "/Name = \"DUN_NAME_" + stages[i] + "\"", screen);

			// A stage whose dungeon before it is not cleared is locked.
			GameSession.Click(Map + "Nomal02");
			Assert.Contains("SystemMessage/Frame/Text = \"" + STR.Get("UI0139") + "\"", GameSession.Screen());

			// The first dungeon, with Lender's team along: won, it has no clear left.
			Fight("Nomal01", World.Type.Battle);
			Assert.Equal(4002, Info.curSelectedDunID);
			// Meanwhile the members clear the other three dungeons.
			Play(lender, raid, 1, 0f);
			Play(lender, raid, 2, 0f);
			Play(second, raid, 3, 0f);
			BackToMap();
			Assert.Contains("text PageSelectZone/GroupRaid/RemainCnt/Text = \"1 / 2\"", GameSession.Screen());
			Assert.Equal(4, PageSelectZone.GetProgressRaidDunIdx());

			// The boss: one fight takes at most 0.9 x OnePlayMaxBossDmgRate (1) of its HP, and the
			// boss keeps the rest for the next fight.
			Fight("Nomal05", World.Type.GuildRaid);
			Assert.Equal(2, Info.raidUsers.Count);
			BackToMap();
			Assert.Equal(0.1f, PageSelectZone.curGuildRaidRemainHP, 3);
			GameSession.Click(Map + "Nomal05");
			Assert.Contains("text PopupGuildRaidDunInfo/Board/Gauge/Text = \"10.00%\"", GameSession.Screen());
			GameSession.Click("PopupGuildRaidDunInfo/Board/BtnClose");
			// The record: the player's boss damage in 1/10000 of its HP.
			GameSession.Click("PageSelectZone/GroupRaid/BtnRecord");
			Adventure.Expect(() => PageList.obj != null, "the record");
			string record = GameSession.Screen();
			Assert.Contains("text PopupList/Board/Scroll/Content/ListElt0/Nick = \"" + GameSession.Nick + "\"", record);
			Assert.Contains("text PopupList/Board/Scroll/Content/ListElt0/Value = \"9000\"", record);
			Popups.CloseAll();

			// No play is left: one more is bought for GuildRaidPlayChargeCubic (10) cubic.
			Assert.Contains("text PageSelectZone/GroupRaid/RemainCnt/Text = \"0 / 2\"", GameSession.Screen());
			Popups.AtLeastCubic(10);
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PageSelectZone/GroupRaid/RemainCnt/BtnBuy");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => Info.jAccountInfo.m_nCubic == cubic - 10, "the bought play");
			Assert.Contains("text PageSelectZone/GroupRaid/RemainCnt/Text = \"1 / 2\"", GameSession.Screen());

			// The second member finishes the boss: every member gets the raid's reward to take,
			// RewardDonatePt 10 x MaxRewardRatio 1 / 100, rounded up, x 100 guild war points.
			Play(second, raid, -1, 1f);
			int points = Info.jAccountInfo.m_nGuildWarPoint;
			GameSession.Click("PageSelectZone/GroupRaid/BtnReward");
			Adventure.Expect(() => PageList.obj != null, "the rewards");
			GameSession.Click("PopupList/Board/Scroll/Content/GuildRaidRewardElt0/BtnReward");
			Adventure.Expect(() => Info.jAccountInfo.m_nGuildWarPoint == points + 100, "the reward");
			Assert.NotNull(PageMultipleReward.obj);
			lock (Accounts.Sync)
				Assert.Equal(points + 100, Popups.ServerAccount.Data.m_nGuildWarPoint);
			Popups.CloseAll();

			// The raid again, opened with 4 minutes (DunProgressTime) to go; Lender clears its first
			// dungeon. The next stage asks whether to go on with less than 5 minutes left; yes opens
			// the party, which takes a full team only.
			Adventure.BackToGate();
			EnterRaid();
			Dictionary<string, string> row = Sheets.Find("GuildRaid", "RaidID", "1");
			string time = row["DunProgressTime"];
			try
			{
				row["DunProgressTime"] = "4";
				GameSession.Click("PageSelectZone/SketchMap/BlackPanel/BtnOpen");
				GameSession.Click("MsgBox/Board/BtnYes");
				Adventure.Expect(() => PageSelectZone.playGuildRaidUID != -1 && PageSelectZone.playGuildRaidUID != raid, "the raid opened again");
			}
			finally
			{
				row["DunProgressTime"] = time;
			}
			Play(lender, PageSelectZone.playGuildRaidUID, 0, 0f);
			Adventure.BackToGate();
			EnterRaid();
			GameSession.Click(Map + "Nomal02");
			Assert.InRange(RemainTime.Get(RemainTime.EType.eGuildRaidProgressTime), 1, 240);
			GameSession.Click("PopupGuildRaidDunInfo/Board/BtnSetParty");
			Assert.Contains("MsgBox/Board/Inner/Text = \"" + STR.Get("UI1826", "5") + "\"", GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			Party(2);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Assert.Contains("MsgBox/Board/Inner/Text = \"" + STR.Get("UI1347", "3") + "\"", GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			Party(3);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => PageGuildRaidJoinUser.obj != null, "PopupGuildRaidJoinUser");
		}
		finally
		{
			Popups.CloseAll();
			Adventure.BackToGate();
		}
	}

	[Fact]
	public void TheBossLeavesAtTheTimeLimitAndTheFightIsReportedWithItsDamage()
	{
		string tick = FoundGuild("Limit");
		Account lender = Member("Lender", Info.myGuild.guildUID), second = Member("Second" + tick, Info.myGuild.guildUID);
		JDict.JDictGuildRaidLvInfo lv = Info.Raid.GetGuildRaidLvInfo(1);
		float limit = Info.Statics.m_fLimitTime_GuildRaid, hpRatio = lv.m_fMaxHPRatio;
		try
		{
			// The raid's level is not open: its map offers the Open; back on the list no raid is
			// chosen, and no Open is offered.
			EnterRaid(false);
			Assert.Contains("button PageSelectZone/SketchMap/BlackPanel/BtnOpen\n", GameSession.Screen());
			GameSession.Click("PageSelectZone/BtnBack");
			GameSession.Wait(1f);
			Assert.DoesNotContain("BtnOpen", GameSession.Screen());
			Adventure.BackToGate();
			GuildTests.OpenGuild();
			long raid = OpenRaid();
			Play(lender, raid, 0, 0f);
			Play(lender, raid, 1, 0f);
			Play(second, raid, 2, 0f);
			Play(second, raid, 3, 0f);
			Adventure.BackToGate();
			EnterRaid();

			// A boss of 20 times its HP and 20 s to fight it: the time runs out before the fight
			// takes 0.9 x OnePlayMaxBossDmgRate (1) of its HP. The meter counts the player's hits
			// (Lender's team stands by); at the time limit the boss rolls away, and the fight
			// reports the damage done: the title's damage board (UI1284) shows the meter, and the
			// boss keeps the rest of its HP.
			Info.Statics.m_fLimitTime_GuildRaid = 20f;
			lv.m_fMaxHPRatio = 20f;
			StartFight("Nomal05", World.Type.GuildRaid);
			Adventure.Expect(() => World.single.GetTotalRaidDamageRate() > 0.001f, "a hit on the boss");
			string meter = GameSession.Screen();
			Assert.Contains("text PagePlayDungeon/ClipLU/DmgMeter/Party0/Nick = \"" + GameSession.Nick + "\"", meter);
			Assert.Contains("text PagePlayDungeon/ClipLU/DmgMeter/Party0/Rate = \"100%\"", meter);
			Assert.True(GameSession.RunUntil(() => PageBattleTitle.obj != null
				&& GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand1"), 60f),
				"The fight did not end at its time limit. Last screen:\n" + GameSession.Screen());
			Assert.True(World.single.GetElapsed() >= 20f);
			float rate = World.single.GetTotalRaidDamageRate();
			Assert.InRange(rate, 0.001f, 0.5f);
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand1");
			string board = GameSession.Screen();
			Assert.Contains("text PopupRaidDmgResult/Board/Desc = \"" + STR.Get("UI1807", ((long)World.single.GetTotalRaidDamage()).ToString(), rate.ToString("P2")) + "\"", board);
			Assert.Contains("text PopupRaidDmgResult/Board/Elt1/Nick = \"" + GameSession.Nick + "\"", board);
			Assert.Contains("text PopupRaidDmgResult/Board/Elt1/FrameGauge/Val = \"" + STR.Get("UI1283") + " 100%\"", board);
			GameSession.Click("PopupRaidDmgResult/BtnClose");
			BackToMap();
			Assert.Equal(1f - rate, PageSelectZone.curGuildRaidRemainHP, 3);
		}
		finally
		{
			Info.Statics.m_fLimitTime_GuildRaid = limit;
			lv.m_fMaxHPRatio = hpRatio;
			Popups.CloseAll();
			Adventure.BackToGate();
		}
	}
}

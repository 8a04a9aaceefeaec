using System;
using System.Collections.Generic;
using System.Linq;
using JClass;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "dungeons and battle", the rest: the abyss (gate -> Abyss -> SelectZone in abyss mode ->
// a step's rival (PopupAbyssEnemyInfo) -> party -> AbyssStart_REQ -> battle -> AbyssFinish_REQ;
// or its exploration: AbyssExplore_REQ -> PopupAbyssExploreResult; its shop), the party's guild
// helpers (HelperList_REQ), a boss raid hero's revival (PopupRessurection), the dimension gacha,
// sweeps and entry purchases; chapter 1's star rewards and the account levels that open the elite (5)
// and hell (50) dungeons.
[CleanLog]
public class DungeonExtrasTests
{
	[Fact]
	public void AnAbyssStepIsWonAndTheNextStepShows()
	{
		// At level 50: the step's reward is the row of its band of ten (AccountLv 41); the level is put back afterwards.
		GameSession.EnsureAtGate();
		int exp0 = Info.jAccountInfo.m_nExp, serverExp0;
		Dictionary<JUnitInfo, int> unitExp;
		lock (Server.Accounts.Sync)
		{
			serverExp0 = Popups.ServerAccount.Data.m_nExp;
			// The units at the top level: the rival is another account of level 1-10, whose units an earlier test may have grown (RankingTests' Strong).
			unitExp = Info.jAccountInfo.m_dictUnit.Values.Concat(Popups.ServerAccount.Data.m_dictUnit.Values).ToDictionary(u => u, u => (int)u.m_nUnitExp);
			foreach (JUnitInfo u in unitExp.Keys)
				u.m_nUnitExp = Info.Unit.GetUnitMaxExp(Info.Unit.GetMaxLevel());
		}
		SetAccountExp(Info.Account.GetAccountMaxExp(49), Info.Account.GetAccountMaxExp(49));
		EnterAbyss();
		try
		{
			// The step to beat (an earlier test may have cleared some); a finished run is reset.
			if (CurrentAbyssStep() == 0)
				ResetAbyss();
			byte step = CurrentAbyssStep();
			int gold = Info.jAccountInfo.m_nGold, point = Info.jAccountInfo.m_nAbyssPoint;

			// The abyss's help button shows the abyss help.
			Adventure.Expect(() => GameSession.Buttons().Contains("PageSelectZone/FrameZone/FrameBox/GroupAbyss/BtnHelp"), "the abyss's buttons");
			GameSession.Click("PageSelectZone/FrameZone/FrameBox/GroupAbyss/BtnHelp");
			Adventure.Expect(() => PageHelp.obj != null && GameSession.Screen().Contains("= \"HELP_DESC_" + (int)JDict.EHelpType.eAbyss + "\""), "the abyss help");
			Engine.Execute("key escape");
			Adventure.Expect(() => PageHelp.obj == null, "the abyss map again");
			Dictionary<string, string> reward = AbyssRewards().First(r => Server.Sheets.Int(r, "Step") == step);

			GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Abyss0" + step);
			Adventure.Expect(() => PageAbyssEnemyInfo.obj != null, "PopupAbyssEnemyInfo");
			Assert.Contains("text PopupAbyssEnemyInfo/Board/RewardInfo/GoldVal = \"" + Server.Sheets.Int(reward, "Gold") + "\"", GameSession.Screen());
			GameSession.Click("PopupAbyssEnemyInfo/Board/BtnOK");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			Adventure.StartParty();
			Assert.Equal(World.Type.Abyss, World.single.m_eWorldType);
			Assert.Equal(step, Info.jAbyssInfo.m_byStep);

			// A tag battle against the rival's team; at the time limit the side with more HP wins.
			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the abyss result", 150f);
			Assert.Equal(gold + Server.Sheets.Int(reward, "Gold"), Info.jAccountInfo.m_nGold);

			// Back lists the abyss again: the step is beaten, the next one is open, the points are in.
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null && Info.jAbyssInfo == null, "the abyss map");
			Assert.True(Info.dictOtherAbyssInfo[step].m_bReward);
			Assert.Equal(point + Server.Sheets.Int(reward, "AbyssPoint"), Info.jAccountInfo.m_nAbyssPoint);
			if (step < Info.Abyss.m_dictAbyssSearchInfo.Count)
				Assert.False(Info.dictOtherAbyssInfo[(byte)(step + 1)].m_bReward);

			// The abyss shop lists its wares for abyss points (its pack offer may come over it).
			GameSession.Click("PageSelectZone/FrameZone/FrameBox/GroupAbyss/BtnShop");
			Adventure.Expect(() => PageShop.obj != null && GameSession.Screen().Contains(Popups.ShopElt(1) + "/MoneyInfo/Val"), "the abyss shop");
			Assert.Contains("text PopupShop/Board/MoneyInfo/Val = \"" + Info.jAccountInfo.m_nAbyssPoint + "\"", GameSession.Screen());
			Popups.CloseAll();
		}
		finally
		{
			Adventure.BackToGate();
			SetAccountExp(exp0, serverExp0);
			lock (Server.Accounts.Sync)
				foreach (KeyValuePair<JUnitInfo, int> u in unitExp)
					u.Key.m_nUnitExp = u.Value;
		}
	}

	[Fact]
	public void AnAbyssExplorationClearsTheStepsThePartysScoreReaches()
	{
		EnterAbyss();
		try
		{
			// Exploring starts only from a new run (PageSelectZone.AbyssExplore, the explore button).
			if (Info.dictOtherAbyssInfo.Count > 1 || CurrentAbyssStep() != 1)
				ResetAbyss();
			int gold = Info.jAccountInfo.m_nGold;

			GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Abyss01");
			Adventure.Expect(() => PageAbyssEnemyInfo.obj != null, "PopupAbyssEnemyInfo");
			GameSession.Click("PopupAbyssEnemyInfo/Board/Explore/BtnExplore");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			SetPartyInven inven = PageSetParty.obj.uiInven;
			Adventure.Expect(() => inven.listInvenSlot.Count > 0, "the party's units");
			for (int i = 0; i < inven.listInvenSlot.Count && Info.partyList.GetPartyCount() < 3; i++)
				if (!Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
					GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
			int score = Info.partyList.GetPartyAsList().Sum(uid => Info.Dict.GetUnitBattleScore(Info.GetUnitInfo(uid)));
			byte reach = Info.Reward.GetAbyssExploreStep(Info.accountLv, score);
			Assert.True(reach >= 1 && reach < Info.Abyss.m_dictAbyssSearchInfo.Count, "battle score " + score + " reaches step " + reach);
			GameSession.Click("PopupSetParty/Board/BtnStart");

			// One row per step cleared; those steps are beaten and the next is open.
			Adventure.Expect(() => PageAbyssExploreResult.obj != null && GameSession.Screen().Contains("PopupAbyssExploreResult/Board/Scroll/Content/Elt" + (reach - 1).ToString("000")), "the exploration's result");
			int rewardGold = AbyssRewards().Where(r => Server.Sheets.Int(r, "Step") <= reach).Sum(r => Server.Sheets.Int(r, "Gold"));
			Assert.Equal(gold + rewardGold, Info.jAccountInfo.m_nGold);
			Assert.Contains("text PopupAbyssExploreResult/Board/TotalGold = \"" + rewardGold + "\"", GameSession.Screen());
			Assert.Equal(reach + 1, Info.dictOtherAbyssInfo.Count);
			Assert.Equal(reach + 1, CurrentAbyssStep());
			GameSession.Click("PopupAbyssExploreResult/Board/BtnOK");
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	[Fact]
	public void AGuildMatesLeaderHelpsInADungeonOnceADay()
	{
		// The party's helpers (tab 1) are the leader units of the player's guild mates.
		GuildTests.LeaveGuild();
		Server.Account mate = GuildTests.OtherWithGuild("Mate" + Environment.TickCount % 10000), me;
		lock (Server.Accounts.Sync)
			me = Popups.ServerAccount;
		JEvtSys.JEvent join = new JEvtSys.JEvent(JEvtSys.EEventID.eGuildJoinReq_REQ);
		join.Write().Put(mate.GuildUID);
		Assert.Equal(JEvtSys.JError.eFRET_OK, Server.GameClient.Request(Server.Ports.Game, join, me.UID, (short)me.Data.m_sAuthCode).m_eRetValue);
		long helper = mate.Data.m_dictUnit.Values.First(u => (short)u.m_sUnitID == (short)mate.Data.m_sUnitID).m_nUnitUID;
		try
		{
			// The helper alone (a party takes one unit of an ID) fights the dungeon.
			OpenParty();
			GameSession.Click("PopupSetParty/Board/TabHelper");
			Adventure.Expect(() => Info.dictHelperUnit.ContainsKey(mate.UID) && PageSetParty.obj.uiInven.listInvenSlot.Count == 1, "the helper list");
			GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + PageSetParty.obj.uiInven.listInvenSlot[0].name);
			Assert.True(Info.partyList.IsExist(helper) && Info.partyList.GetPartyCount() == 1);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => World.single != null && World.mainHero != null && PageLoading.obj == null && !World.single.IsStarting(), "the battle");
			Assert.Equal(helper, World.mainHero.unitInfo.m_nUnitUID);
			Adventure.BackToGate();

			// Hired today: listed as used, and a start with him is refused.
			OpenParty();
			GameSession.Click("PopupSetParty/Board/TabHelper");
			Adventure.Expect(() => PageWaiting.obj == null && PageSetParty.obj.uiInven.listInvenSlot.Count == 0, "the used helper");
			Assert.True(Info.partyList.IsExist(helper) && Info.partyList.GetPartyCount() == 1);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Adventure.Expect(() => GameSession.Screen().Contains("eFRET_FAILED"), "the refusal");
			Assert.NotNull(PageSetParty.obj);
			GameSession.Click("PopupSetParty/Board/PartyInfo/PartySlot0");
			Assert.False(Info.partyList.IsExist(helper));
		}
		finally
		{
			Adventure.BackToGate();
			GuildTests.LeaveGuild();
		}
	}

	[Fact]
	public void AFallenRaidHeroIsRevivedForTheCubicItsPopupShows()
	{
		GameSession.EnsureAtGate();
		int cost = Info.Statics.GetRevivalCubic(0), wait = Server.BossServer.BossWaitSeconds;
		Popups.AtLeastCubic(cost);
		Server.BossServer.BossWaitSeconds = 0;
		Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
		try
		{
			if (Info.raidPartyInfo == null || Info.raidPartyInfo.m_nUnitUID3 == -1)
			{
				GameSession.Click("PageRaid/Board/RaidInfo/RaidParty/BtnSetParty");
				Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
				for (int i = 0; i < 3; i++)
					GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/Elt00" + i);
				GameSession.Click("PopupSetParty/Board/BtnStart");
				Adventure.Expect(() => PageSetParty.obj == null && Info.raidPartyInfo.m_nUnitUID3 != -1, "the raid party");
			}
			GameSession.Click("PageRaid/Board/RaidInfo/PanelStart/BtnStart");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.single.heroes != null
				&& PageLoading.obj == null && !World.single.IsStarting(), "the raid", 60f);

			// The main hero falls (as World.DieAllTeam fells a side): the revival popup shows its price.
			World.single.DieAllTeam(true);
			Adventure.Expect(() => PageRessurection.obj != null, "PopupRessurection");
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Wait(1.2f);
			Assert.Contains("text PopupRessurection/Board/Desc = \"" + STR.Get("UI1214", cost.ToString()) + "\"", GameSession.Screen());
			GameSession.Click("PopupRessurection/Board/BtnOK");
			Adventure.Expect(() => PageRessurection.obj == null && World.mainHero != null && World.mainHero.hp > 0, "the revived hero");
			Assert.Equal(cubic - cost, Info.jAccountInfo.m_nCubic);
			lock (Server.Accounts.Sync)
				Assert.Equal(cubic - cost, Popups.ServerAccount.Data.m_nCubic);
		}
		finally
		{
			Server.BossServer.BossWaitSeconds = wait;
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "Raid")
				Lobby.Back();
		}
	}

	/// <summary>From the gate: the party of chapter 1's first dungeon, emptied.</summary>
	static void OpenParty()
	{
		Adventure.OpenZoneMap();
		GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
		GameSession.Wait(1f);
		GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Nomal01");
		Adventure.Expect(() => PageDunInfo.obj != null, "PopupDunInfo");
		GameSession.Click("PopupDunInfo/Board/BtnStart");
		Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		for (int i = 0; i < 3; i++)
			if (Info.partyList.GetPartyAsList(true)[i] != -1 && Info.jAccountInfo.m_dictUnit.ContainsKey(Info.partyList.GetPartyAsList(true)[i]))
				GameSession.Click("PopupSetParty/Board/PartyInfo/PartySlot" + i);
	}

	[Fact]
	public void AnEliteDungeonIsSweptWithABoughtTicketAndItsEntriesAreBoughtBack()
	{
		// Elite dungeons open at account level 5 (PageSelectZone._ChangeDunType): the account gets
		// the exp that ends level 4, on both ends (as ChatTests does on the client).
		// The level is put back afterwards: other contents scale their monsters with it (Heltant).
		GameSession.EnsureAtGate();
		int exp0 = Info.jAccountInfo.m_nExp, serverExp0;
		lock (Server.Accounts.Sync)
			serverExp0 = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).Data.m_nExp;
		if (Info.accountLv < 5)
			SetAccountExp(Info.Account.GetAccountMaxExp(4), Info.Account.GetAccountMaxExp(4));
		const short dunID = 101;
		OpenEliteDungeon();
		try
		{
			// Sweeping needs the dungeon's three stars: won first when missing.
			if (Info.GetDunStar(dunID) < 3)
			{
				WinDungeon();
				OpenEliteDungeon();
			}
			Assert.Equal(3, Info.GetDunStar(dunID));

			// Without a ticket Sweep offers tickets for cubic instead (JDunSweep.Sweep); one is bought.
			int entries = Info.GetRemainDunClearCnt(dunID);
			Popups.AtLeastCubic(100);
			if (Info.GetSweepTicketCount() == 0)
			{
				GameSession.Click("PopupDunInfo/Board/BtnSweep");
				Adventure.Expect(() => PageItemBuy.obj != null, "PopupItemBuy");
				Assert.Equal(entries, Info.GetRemainDunClearCnt(dunID));
				GameSession.Click("PopupItemBuy/Board/BtnBuy");
				Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the purchase box");
				GameSession.Click("MsgBox/Board/BtnYes");
				Adventure.Expect(() => Info.GetSweepTicketCount() > 0 && PageItemBuy.obj == null && PageMsgBox.obj == null, "the ticket");
			}
			int tickets = Info.GetSweepTicketCount(), gold = Info.jAccountInfo.m_nGold;
			short gogi = Info.jAccountInfo.m_sGogi;
			Dictionary<string, string> row = Server.Sheets.Find("Dungeon", "DunID", dunID.ToString());

			// A sweep of one run: a ticket, an entry and the gogi go; the run's gold comes in.
			GameSession.Click("PopupDunInfo/Board/BtnSweep");
			Adventure.Expect(() => PageSweepResult.obj != null && GameSession.Screen().Contains("PopupSweepResult/Board/Inner/ScrollGroup/ScrollRect/"), "the sweep's result");
			Assert.Equal(tickets - 1, Info.GetSweepTicketCount());
			Assert.Equal(entries - 1, Info.GetRemainDunClearCnt(dunID));
			Assert.Equal(gogi - Server.Sheets.Int(row, "Gogi"), Info.jAccountInfo.m_sGogi);
			Assert.Equal(gold + Server.Sheets.Int(row, "Gold"), Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupSweepResult/Board/BtnOK");
			Adventure.Expect(() => PageSweepResult.obj == null && PageDunInfo.obj != null, "PopupDunInfo");

			// Buying entries (cubic, VIPRefreshPrice) gives the dungeon a full day's entries again.
			int cubic = Info.jAccountInfo.m_nCubic;
			int price = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyEliteDunCnt);
			GameSession.Click("PopupDunInfo/Board/BtnBuyCount");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the entry purchase box");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => Info.GetRemainDunClearCnt(dunID) == Info.Statics.m_sEliteClearCount && PageMsgBox.obj == null, "the bought entries");
			Assert.Equal(cubic - price, Info.jAccountInfo.m_nCubic);
			Assert.Equal(Info.Statics.m_sEliteClearCount.ToString(), GameSession.Screen().Split('\n').First(l => l.Contains("PopupDunInfo/Board/BtnSweepMulti/Count")).Split('"')[1]);
			Engine.Execute("key escape");
			GameSession.Wait(0.5f);
		}
		finally
		{
			// The zone map keeps the last tab (Info.curAdvDunType): back to Normal for the next tests.
			if (PageSelectZone.obj != null && PageMgr.onlyRootPage && GameSession.Buttons().Contains("PageSelectZone/FrameZone/Tabs/Normal"))
				GameSession.Click("PageSelectZone/FrameZone/Tabs/Normal");
			Adventure.BackToGate();
			Info.curAdvDunType = JDict.EDunType.eDunNomal;
			SetAccountExp(exp0, serverExp0);
		}
	}

	[Fact]
	public void ChapterOnesThreeStarRewardsAreClaimedAndANewUnitIsDescribed()
	{
		// Chapter 1's normal rewards (xls.Chapter) come at a third, two thirds and all of its 6 stars:
		// 1000 gold, unit 5, unit 4. A unit new to the account is shown in PopupUnitDescription
		// (PageMultipleReward), which places its picture by its TalkBoxUnit row.
		List<JChapterRewardinfo> had = new List<JChapterRewardinfo>(Info.jAccountInfo.m_listChapterReward);
		Adventure.OpenZoneMap();
		try
		{
			for (int dun = 1; dun <= 2; dun++)
			{
				GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
				GameSession.Wait(1f);
				if (Info.GetDunStar((short)dun) == 3)
					continue;
				GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Nomal0" + dun);
				Adventure.Expect(() => PageDunInfo.obj != null, "PopupDunInfo");
				WinDungeon();
			}
			GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
			GameSession.Wait(1f);
			for (byte i = 1; i <= 3; i++)
			{
				if (Info.jAccountInfo.m_listChapterReward.Exists(r => r.m_sChapter == 1 && r.m_byDunType == 1 && r.m_byRewardIndex == i))
					continue;
				short unit = (short)Server.Sheets.Int(Server.Sheets.Find("Chapter", "ChapterID", "1"), "NorID" + i);
				bool isNew = i > 1 && !Info.jAccountInfo.m_dictUnit.Values.Any(u => u.m_sUnitID == unit);
				GameSession.Click("PageSelectZone/FrameZone/FrameBox/ChapterProgress/RewardElt00" + i + "/BoxImage");
				Adventure.Expect(() => PageMultipleReward.obj != null, "the chapter reward");
				if (isNew)
				{
					Adventure.Expect(() => PageUnitDescription.obj != null, "PopupUnitDescription");
					Assert.Contains("PopupUnitDescription/Board/Name = \"UNIT_NAME_" + unit + "\"", GameSession.Screen());
					GameSession.Click("PopupUnitDescription/Board/BtnClose");
				}
				CloseReward(() => PageSelectZone.obj != null);
			}
			Assert.Equal(3, Info.jAccountInfo.m_listChapterReward.Count(r => r.m_sChapter == 1 && r.m_byDunType == 1));
			Assert.Contains(Info.jAccountInfo.m_dictUnit.Values, u => u.m_sUnitID == 4);
		}
		finally
		{
			// BattleTests claims the first reward: the rewards claimed here are put back on both ends.
			Adventure.BackToGate();
			PutBackChapterRewards(had);
		}
	}

	[Fact]
	public void TheEliteChaptersLastRewardBringsTheAccountToLevel50WhereTheHellStagesOpen()
	{
		// Elite dungeons open at account level 5, hell ones at 50 (PageSelectZone._ChangeDunType):
		// the account gets the exp that ends level 4 (the book to 5, item 27, is ItemsTests'), wins
		// elite 1-1, and its chapter's last elite reward, the level-up book to 50 (item 28), is used
		// from the bag. The level and the rewards are put back afterwards.
		GameSession.EnsureAtGate();
		int exp0 = Info.jAccountInfo.m_nExp, serverExp0;
		lock (Server.Accounts.Sync)
			serverExp0 = Popups.ServerAccount.Data.m_nExp;
		List<JChapterRewardinfo> had = new List<JChapterRewardinfo>(Info.jAccountInfo.m_listChapterReward);
		if (Info.accountLv < 5)
			SetAccountExp(Info.Account.GetAccountMaxExp(4), Info.Account.GetAccountMaxExp(4));
		try
		{
			OpenEliteDungeon();
			if (Info.GetDunStar(101) < 3)
			{
				WinDungeon();
				OpenEliteDungeon();
			}
			GameSession.Click("PopupDunInfo/Board/BtnClose");
			Adventure.Expect(() => PageDunInfo.obj == null, "the zone map");

			// Below 50 the Hell tab refuses.
			GameSession.Click("PageSelectZone/FrameZone/Tabs/Hell");
			Adventure.Expect(() => GameSession.Screen().Contains("SystemMessage/Frame/Text = \"" + STR.Get("UI0138", "50") + "\""), "the Hell tab's refusal", 3f);
			Assert.Equal(JDict.EDunType.eDunElite, PageSelectZone.obj.dunType);

			GameSession.Click("PageSelectZone/FrameZone/FrameBox/ChapterProgress/RewardElt003/BoxImage");
			Adventure.Expect(() => PageMultipleReward.obj != null && Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, 28) == 1, "the book");
			CloseReward(() => PageSelectZone.obj != null);
			GameSession.Click("PageSelectZone/FrameZone/Tabs/Normal");
			Adventure.BackToGate();

			Popups.Open("TopBar/Menu/Bag", () => PageInven.obj != null);
			string cells = "PopupInven/Right/ItemList/ScrollGroup/ScrollRect/Elt";
			for (int i = 0; GameSession.Buttons().Contains(cells + i) && !GameSession.Screen().Contains("Info/Name = \"CONSUME_NAME_28\""); i++)
				GameSession.Click(cells + i);
			GameSession.Click("PopupInven/Left/SelectedItem/BtnUse");
			Adventure.Expect(() => PageLevelUp.obj != null, "PopupLevelUp");
			Assert.Contains("PopupLevelUp/Board/CurLv = \"Lv.50\"", GameSession.Screen());
			lock (Server.Accounts.Sync)
				Assert.Equal(50, Server.BattleRewards.Level("AccountLevel", Popups.ServerAccount.Data.m_nExp));
			Popups.CloseAll();

			// Hell 1-1 is entered.
			Adventure.OpenZoneMap();
			GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
			GameSession.Wait(1f);
			GameSession.Click("PageSelectZone/FrameZone/Tabs/Hell");
			GameSession.Wait(1f);
			GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Hell01");
			Adventure.Expect(() => PageDunInfo.obj != null, "PopupDunInfo of the hell dungeon");
			GameSession.Click("PopupDunInfo/Board/BtnStart");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			Adventure.StartParty();
			Assert.Equal(201, Info.curSelectedDunID);
			// Fought to the result: the reply's cubic is the account's total (InsertMoney stores it).
			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the hell result", 180f);
			lock (Server.Accounts.Sync)
				Assert.Equal(Popups.ServerAccount.Data.m_nCubic, Info.jAccountInfo.m_nCubic);
		}
		finally
		{
			Adventure.BackToGate();
			Info.curAdvDunType = JDict.EDunType.eDunNomal;
			SetAccountExp(exp0, serverExp0);
			PutBackChapterRewards(had);
		}
	}

	/// <summary>The account's chapter rewards as they were (the stand-in's and the client's).</summary>
	static void PutBackChapterRewards(List<JChapterRewardinfo> had)
	{
		Predicate<JChapterRewardinfo> added = r => !had.Exists(h => h.m_sChapter == r.m_sChapter && h.m_byDunType == r.m_byDunType && h.m_byRewardIndex == r.m_byRewardIndex);
		lock (Server.Accounts.Sync)
			Popups.ServerAccount.Data.m_listChapterReward.RemoveAll(added);
		Info.jAccountInfo.m_listChapterReward.RemoveAll(added);
	}

	/// <summary>In the open PopupDunInfo: the dungeon is fought on auto with the party and won, back to the zone map.</summary>
	static void WinDungeon()
	{
		short gogi = (short)Server.Sheets.Int(Server.Sheets.Find("Dungeon", "DunID", Info.curSelectedDunID.ToString()), "Gogi");
		lock (Server.Accounts.Sync)
			if (Popups.ServerAccount.Data.m_sGogi < gogi)
				Popups.ServerAccount.Data.m_sGogi = Info.jAccountInfo.m_sGogi = gogi;
		GameSession.Click("PopupDunInfo/Board/BtnStart");
		Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		Adventure.StartParty();
		Adventure.SetAuto();
		Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the result", 180f);
		GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null, "SelectZone");
		GameSession.Wait(1f);
	}

	static void SetAccountExp(int exp, int serverExp)
	{
		lock (Server.Accounts.Sync)
			Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).Data.m_nExp = serverExp;
		Info.jAccountInfo.m_nExp = exp;
	}

	/// <summary>From the gate (or the zone map): chapter 1, the Elite tab, its first dungeon's PopupDunInfo.</summary>
	static void OpenEliteDungeon()
	{
		if (PageSelectZone.obj == null)
			Adventure.OpenZoneMap();
		GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
		GameSession.Wait(1f);
		GameSession.Click("PageSelectZone/FrameZone/Tabs/Elite");
		GameSession.Wait(1f);
		GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Elite01");
		Adventure.Expect(() => PageDunInfo.obj != null, "PopupDunInfo of the elite dungeon");
	}

	[Fact]
	public void ADimensionGoldPullIsFreeWhileItsTimerIsOutThenPaidAndAnOwnedUnitComesAsPieces()
	{
		Lobby.Enter("RandomBox", "Dimension", () => PageDimension.obj != null);
		try
		{
			GameSession.Wait(1f);
			int cost = Info.Reward.m_dictDimensionInfo[1].m_nPrice;
			// The free gold pull (its timer is out while the day's free pulls last): no gold goes.
			if (GameSession.Screen().Contains("text PageDimension/Gold/Purchase1/Price = \"" + STR.Get("UI0727") + "\""))
			{
				int free = Info.remainFreeGoldGacha, gold0 = Info.jAccountInfo.m_nGold;
				GameSession.Click("PageDimension/Gold/Purchase1");
				Adventure.Expect(() => PageMultipleReward.obj != null, "the free draw's reward");
				Assert.Equal(gold0, Info.jAccountInfo.m_nGold);
				Assert.Equal(free - 1, Info.remainFreeGoldGacha);
				CloseReward();
			}

			// Then the free timer runs: the pull takes a gold gacha ticket when there is one (the shop
			// sells them; more than one would open the ticket popup), else the row's gold. Its box (2)
			// draws one of the units 1..3, which the account owns: it comes as the pieces a unit of
			// its grade returns.
			int tickets = Info.GetGachaTicketCount(1);
			Assert.True(tickets <= 1, tickets + " gold gacha tickets");
			Assert.Contains("text PageDimension/Gold/Purchase1/Price = \"" + (tickets > 0 ? "X " + tickets : cost.ToString()) + "\"", GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold, units = Info.jAccountInfo.m_dictUnit.Count;
			int pieces = Info.jAccountInfo.m_dictUnitPiece.Values.Sum(p => p.m_nUnitPieceCnt);
			Assert.True(gold >= cost, "gold " + gold);
			GameSession.Click("PageDimension/Gold/Purchase1");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the draw's reward");
			Assert.Equal(tickets > 0 ? gold : gold - cost, Info.jAccountInfo.m_nGold);
			Assert.Equal(0, Info.GetGachaTicketCount(1));
			Assert.Equal(units, Info.jAccountInfo.m_dictUnit.Count);
			Assert.Equal(pieces + Server.Sheets.Int(Server.Sheets.Find("UnitGrade", "Grade", "1"), "CreateUnitReturnCnt"),
				Info.jAccountInfo.m_dictUnitPiece.Values.Sum(p => p.m_nUnitPieceCnt));
			CloseReward();
		}
		finally
		{
			if (SceneManager.GetActiveScene().name == "Dimension")
				Lobby.Back();
		}
	}

	[Fact]
	public void TheTowerRankListsTheSeasonsClimbersAndTheRecordsTheFloorsPlayed()
	{
		GameSession.EnsureAtGate();
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
		GameSession.Click("Lobby/Tower");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "Tower" && PageTower.obj != null, "the tower");
		try
		{
			GameSession.Wait(1f);
			// The season's ranking (Tower_Rank_REQ): a row per account that scored, the player's among them once it has.
			int score = PageTower.infoToday.m_jSeasonoinfo.m_nTotalScore;
			GameSession.Click("PageTower/Board/BtnRank");
			Adventure.Expect(() => PageTowerRank.obj != null, "PopupTowerRank");
			GameSession.Wait(0.5f);
			string screen = GameSession.Screen();
			if (score > 0)
				Assert.Contains("/Score = \"" + score + "\"", screen.Substring(screen.IndexOf("PopupTowerRank/Board/Scroll/List")));
			GameSession.Click("PopupTowerRank/Board/BtnClose");
			Adventure.Expect(() => PageTowerRank.obj == null, "the tower");

			// The records (Tower_My_All_Record_REQ): each floor played with its best score, and the floor to try next.
			GameSession.Click("PageTower/Board/BtnOtherFloor");
			Adventure.Expect(() => PageTowerRecordList.obj != null, "PopupTowerRecordList");
			GameSession.Wait(0.5f);
			int rows;
			byte next = (byte)(PageTower.infoToday.m_byTodayTopFloor + 1);
			lock (Server.Accounts.Sync)
			{
				List<JTowerFloorMyInfo> played = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).TowerFloors.Values.Where(f => f.m_jTopScore.m_nTotalScore > 0).ToList();
				rows = played.Count + (played.Any(f => f.m_byFloor == next) ? 0 : 1);
			}
			Assert.Equal(Math.Min(10, rows), PageTowerRecordList.obj.rtRecordList.childCount);
			GameSession.Click("PopupTowerRecordList/Board/BtnClose");
			Adventure.Expect(() => PageTowerRecordList.obj == null, "the tower");
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	/// <summary>Taps the reward list's OK (once a second: it takes taps once its rewards are shown) until it is gone and back holds (default: the draw's dice are gone).</summary>
	static void CloseReward(Func<bool> back = null)
	{
		float since = 0f;
		Adventure.Expect(() =>
		{
			if ((since += GameSession.FRAME) >= 1f && (PageMultipleReward.obj != null || PageAdvertise.obj != null))
			{
				since = 0f;
				// A pack offer (ChargePeriodPackOpen_ACK, e.g. at the fifth unit) may come over it.
				Engine.Execute(PageAdvertise.obj != null ? "click PopupAdvertisePack/Board/BtnClose" : "click PopupMultipleReward/Board/BtnClose");
			}
			return PageMultipleReward.obj == null && PageAdvertise.obj == null && (back != null ? back() : PageDimension.obj != null && !PageDimension.obj.canNotEscape);
		}, "the page under the reward");
	}

	static void EnterAbyss()
	{
		Lobby.Enter("Abyss", "SelectZone", () => PageSelectZone.obj != null && Info.zoneType == Info.EZoneType.eAbyss);
		GameSession.Wait(1f);
	}

	/// <summary>The RewardAbyss rows of the account level's band of ten.</summary>
	static IEnumerable<Dictionary<string, string>> AbyssRewards()
	{
		return Server.Sheets.Rows("RewardAbyss").Where(r => Info.accountLv >= Server.Sheets.Int(r, "AccountLv") && Info.accountLv < Server.Sheets.Int(r, "AccountLv") + 10);
	}

	/// <summary>The first shown step not beaten yet (0 when the run is over).</summary>
	static byte CurrentAbyssStep()
	{
		foreach (JAbyssInfo info in Info.dictOtherAbyssInfo.Values.OrderBy(i => i.m_byStep))
			if (!info.m_bReward)
				return info.m_byStep;
		return 0;
	}

	/// <summary>The abyss map's reset (one a day): a new run from step 1.</summary>
	static void ResetAbyss()
	{
		byte resets = Info.abyssResetCnt;
		Assert.True(resets > 0, "no abyss reset left");
		GameSession.Click("PageSelectZone/FrameZone/FrameBox/GroupAbyss/BtnReset");
		Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the reset box");
		GameSession.Click("MsgBox/Board/BtnYes");
		Adventure.Expect(() => Info.abyssResetCnt == resets - 1 && PageSelectZone.obj != null && PageMgr.onlyRootPage, "the reset abyss");
		GameSession.Wait(1f);
		Assert.Equal(1, CurrentAbyssStep());
	}
}

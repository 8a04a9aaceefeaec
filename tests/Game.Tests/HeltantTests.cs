using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "Heltant defence": the gate's Heltant building -> HeltantDefList_REQ -> scene "HeltantDefence"
// (PageHeltantDefence: the areas of HeltantDefArea as HeltantDefZone, the player on the ally base 1)
// -> a zone -> PopupHeltantDefDunInfo -> Battle (PopupSetParty, party HeltantDef) ->
// HeltantDefStart_REQ -> the attack: dungeon 6001 in scene "Battle" (field FieldForest) ->
// HeltantDefFinish_REQ -> the title -> the map again. The last defender of enemy area 2 beaten makes
// it the players' and its conquer reward waits in the reward list (HeltantDefRewardReceipt_REQ).
// Once out of protection, an own area comes under attack (state OCCUPY): the player moves onto it
// (HeltantDefMove_REQ) and fights the defence battle (World type HeltantDef, field FieldForestDef).
[CleanLog]
public class HeltantTests
{
	[Fact]
	public void AnAttackWonConquersTheAreaAndItsRewardIsReceived()
	{
		GameSession.EnsureAtGate();
		Fresh();
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		try
		{
			Assert.Equal(1, PageHeltantDefence.jMyInfo.m_sCurAreaIdx);
			Assert.Contains("text PageHeltantDefence/Info/PlayCnt = \"Plays 3/3\"", GameSession.Screen());

			Attack(2);
			BackToMap();
			Assert.True(Area(2).m_bUserArea);
			Assert.True(Area(2).m_bReward);
			Assert.Contains("text PageHeltantDefence/Info/PlayCnt = \"Plays 2/3\"", GameSession.Screen());
			Assert.Contains("text PageHeltantDefence/Info/Rank = \"Rank 1\"", GameSession.Screen());

			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PageHeltantDefence/BtnReward");
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupList/Board/Scroll/Content/ListElt0/BtnReceive"), "the reward list");
			GameSession.Click("PopupList/Board/Scroll/Content/ListElt0/BtnReceive");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the reward");
			Assert.Equal(gold + 1000, Info.jAccountInfo.m_nGold);
			Adventure.Expect(() => PageList.obj == null, "the emptied list closing");
		}
		finally
		{
			Back();
		}
	}

	[Fact]
	public void AConqueredAreaUnderAttackIsDefendedInTheDefenceBattle()
	{
		GameSession.EnsureAtGate();
		Fresh();
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		try
		{
			Attack(2);
			// Its protection (ProtectTime) over: the enemy base next to it attacks.
			lock (Server.Accounts.Sync)
				Server.HeltantDef.Map[2].ProtectEnd = DateTime.Now;
			BackToMap();
			Assert.Equal((byte)PageHeltantDefence.eHELTANT_DEF_AREA_STATE.OCCUPY, Area(2).m_byAreaState);
			Assert.Equal(3, Area(2).m_sAttackAreaIdx);
			Assert.True(PageHeltantDefence.obj.FindZoneElt(2).transform.Find("Occupy").gameObject.activeSelf);

			GameSession.Click("PageHeltantDefence/World/Zones/DefZone_2");
			Adventure.Expect(() => PageHeltantDefDunInfo.obj != null, "PopupHeltantDefDunInfo");
			GameSession.Click("PopupHeltantDefDunInfo/BtnMove");
			Adventure.Expect(() => PageHeltantDefence.jMyInfo.m_sCurAreaIdx == 2 && !PageHeltantDefence.obj.CheckMoving(), "the move to area 2");

			Fight(2);
			Assert.Equal(World.Type.HeltantDef, World.single.m_eWorldType);
			// A tag portrait moves the camera to its hero (World.isHeltantDefTagBtn), skipping the energy check.
			UnitBattle next = World.single.heroes[2];
			World.mainHero.SetSkillEnergy(0);
			Engine.Execute("press PagePlayDungeon/ClipLD/Tag/Hero2");
			GameSession.Wait(0.3f);
			Engine.Execute("release PagePlayDungeon/ClipLD/Tag/Hero2");
			Assert.Same(next, World.mainHero);
			Assert.Same(next.transform, World.cam.target);
			Adventure.SetAuto();
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the defence's title", 200f);
			BackToMap();
			Assert.Equal(0, Area(2).m_byAreaState);
			Assert.True(Area(2).m_bUserArea);
		}
		finally
		{
			Back();
		}
	}

	/// <summary>
	/// With no plays left, Battle offers a play for HelDefCooltimeInitCubic cubic
	/// (HeltantDefCooltimeInit_REQ); bought, the play is there and Battle opens the party.
	/// </summary>
	[Fact]
	public void WithNoPlaysLeftAPlayIsBoughtWithCubic()
	{
		GameSession.EnsureAtGate();
		Fresh();
		int cubic;
		lock (Server.Accounts.Sync)
		{
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			a.HDCurArea = 1;
			a.HDPlays = 0;
			a.HDRecoveryStart = DateTime.Now;
			a.Data.m_nCubic = Math.Max(a.Data.m_nCubic, 10);
			cubic = Info.jAccountInfo.m_nCubic = a.Data.m_nCubic;
		}
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		try
		{
			Assert.Contains("text PageHeltantDefence/Info/PlayCnt = \"Plays 0/3\"", GameSession.Screen());
			GameSession.Click("PageHeltantDefence/World/Zones/DefZone_2");
			Adventure.Expect(() => PageHeltantDefDunInfo.obj != null, "PopupHeltantDefDunInfo");
			GameSession.Click("PopupHeltantDefDunInfo/BtnBattle");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the play's price");
			Assert.Null(PageSetParty.obj);
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageHeltantDefence.jMyInfo.m_sPlayRemainCnt == 1, "the bought play");
			Assert.Equal(cubic - Info.Statics.m_nHelDefCooltimeInitCubic, Info.jAccountInfo.m_nCubic);
			Assert.Contains("text PageHeltantDefence/Info/PlayCnt = \"Plays 1/3\"", GameSession.Screen());

			GameSession.Click("PopupHeltantDefDunInfo/BtnBattle");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		}
		finally
		{
			Back();
		}
	}

	/// <summary>
	/// The map's Auto (PopupHeltantDefAuto, one run, confirmed) attacks enemy area 2 from the base and
	/// wins it; the area attacked once its protection is over, the next auto run moves onto it and
	/// defends it. Each run ends in the auto battle's result.
	/// </summary>
	[Fact]
	public void TheAutoBattleAttacksAnAreaThenMovesOntoItToDefendIt()
	{
		GameSession.EnsureAtGate();
		Fresh();
		SaveParty();
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		try
		{
			StartAuto();
			// The attack fights by the battle's own auto setting (only a defence turns it on for the run).
			Adventure.Expect(() => World.single != null && World.single.m_eWorldType == World.Type.Battle && World.mainHero != null
				&& PageLoading.obj == null && !World.single.IsStarting(), "the auto attack");
			Adventure.SetAuto();
			AutoResult();
			Assert.True(Area(2).m_bUserArea);
			Assert.Equal(1, PageHeltantDefence.jMyInfo.m_sCurAreaIdx);

			lock (Server.Accounts.Sync)
				Server.HeltantDef.Map[2].ProtectEnd = DateTime.Now;
			Lobby.Back();
			Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
			Assert.Equal((byte)PageHeltantDefence.eHELTANT_DEF_AREA_STATE.OCCUPY, Area(2).m_byAreaState);
			StartAuto();
			Adventure.Expect(() => World.single != null && World.single.m_eWorldType == World.Type.HeltantDef, "the auto defence", 60f);
			Assert.Equal(2, PageHeltantDefence.jMyInfo.m_sCurAreaIdx);
			AutoResult();
			Assert.Equal(0, Area(2).m_byAreaState);
		}
		finally
		{
			Info.autoBattleInfo.Init();
			Back();
		}
	}

	/// <summary>With only the enemies' main base left to take (it cannot be attacked), the auto battle fights nothing.</summary>
	[Fact]
	public void TheAutoBattleStopsWhenOnlyTheEnemyBaseIsLeft()
	{
		GameSession.EnsureAtGate();
		Fresh();
		SaveParty();
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		lock (Server.Accounts.Sync)
		{
			Server.HeltantDef.Map[2].Info.m_bUserArea = true;
			Server.HeltantDef.Map[2].ProtectEnd = DateTime.Now.AddHours(1);
		}
		Lobby.Back();
		Lobby.Enter("HeltantDef", "HeltantDefence", () => PageHeltantDefence.obj != null);
		try
		{
			StartAuto();
			Adventure.Expect(() => GameSession.Screen().Contains("text MsgBox/Board/Inner/Text = \"No more purchases today\""), "the auto battle's stop");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageAutoBattleResult.obj != null, "the auto battle's result");
			Assert.Contains("text PopupAutoBattleResult/Board/NoInfo = \"No battle was fought\"", GameSession.Screen());
			Assert.Equal(1, PageHeltantDefence.jMyInfo.m_sCurAreaIdx);
		}
		finally
		{
			Info.autoBattleInfo.Init();
			Back();
		}
	}

	/// <summary>The map's Auto -> PopupHeltantDefAuto (it offers the plays left; down to one run) -> Start -> the confirm box's Yes.</summary>
	static void StartAuto()
	{
		GameSession.Click("PageHeltantDefence/BtnAuto");
		Adventure.Expect(() => PageHeltantDefAuto.obj != null, "PopupHeltantDefAuto");
		for (int i = PageHeltantDefence.remainPlay; i > 1; i--)
			GameSession.Click("PopupHeltantDefAuto/Board/Gauge/BtnMinus");
		GameSession.Click("PopupHeltantDefAuto/Board/BtnStart");
		Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the confirm box");
		GameSession.Click("MsgBox/Board/BtnYes");
	}

	/// <summary>The run won and done, back on the map: the count's end box -> the auto battle's result with the run -> closed.</summary>
	static void AutoResult()
	{
		Adventure.Expect(() => GameSession.Screen().Contains("text MsgBox/Board/Inner/Text = \"UI1817\""), "the count done", 400f);
		GameSession.Click("MsgBox/Board/BtnYes");
		Adventure.Expect(() => PageAutoBattleResult.obj != null, "the auto battle's result");
		Assert.Contains("PopupAutoBattleResult/Board/Scroll/Content/Elt000", GameSession.Screen());
		GameSession.Click("PopupAutoBattleResult/Board/BtnClose");
		Adventure.Expect(() => PageAutoBattleResult.obj == null && PageMgr.onlyRootPage, "the map");
	}

	/// <summary>The Heltant party a player has saved (the auto battle starts with it): the first three units.</summary>
	static void SaveParty()
	{
		Info.partyList.SetCurPartyType(PartyType.HeltantDef);
		int i = 0;
		foreach (long uid in Info.jAccountInfo.m_dictUnit.Keys)
			if (i < 3)
				Info.partyList.Set(i++, uid);
		Info.partyList.SaveToPlayerPrefs();
	}

	/// <summary>A new map on the server and a new start for the player (base, full plays).</summary>
	static void Fresh()
	{
		lock (Server.Accounts.Sync)
		{
			Server.HeltantDef.Map = null;
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			a.HDCurArea = -1;
			a.HDRewards.Clear();
			a.HDRewarded.Clear();
		}
	}

	static JClass.JHeltantDefAreaInfo Area(short idx)
	{
		return PageHeltantDefence.listAreaInfo.Find(x => x.m_sAreaIdx == idx);
	}

	/// <summary>On the map: a zone -> its info -> Battle -> a party -> Start; returns when the battle's units are placed.</summary>
	static void Fight(short idx)
	{
		GameSession.Click("PageHeltantDefence/World/Zones/DefZone_" + idx);
		Adventure.Expect(() => PageHeltantDefDunInfo.obj != null, "PopupHeltantDefDunInfo");
		GameSession.Click("PopupHeltantDefDunInfo/BtnBattle");
		Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		Adventure.StartParty();
	}

	/// <summary>Attacks enemy area idx and wins (auto); returns at the title.</summary>
	static void Attack(short idx)
	{
		Fight(idx);
		Assert.Equal(World.Type.Battle, World.single.m_eWorldType);
		Adventure.SetAuto();
		Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the attack's title", 200f);
	}

	/// <summary>The title's Back: HeltantDefList_REQ loads the map again.</summary>
	static void BackToMap()
	{
		GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "HeltantDefence" && PageHeltantDefence.obj != null
			&& PageLoading.obj == null && PageChangeScene.obj == null, "the map again");
		GameSession.Wait(1f);
	}

	static void Back()
	{
		if (SceneManager.GetActiveScene().name == "HeltantDefence")
			Lobby.Back();
		else
			Adventure.BackToGate();
	}
}

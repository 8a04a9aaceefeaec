using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "dungeons and battle": gate -> Adventure (scene SelectZone) -> chapter -> dungeon 1
// (PopupDunInfo) -> party (PopupSetParty) -> DunAdvStart_REQ -> scene "Battle" (World, units, AI,
// hits, buffs) -> DunAdvFinish_REQ -> PopupBattleTitle -> back to SelectZone and the gate.
[CleanLog]
public class BattleTests
{
	[Fact]
	public void AdventureDungeonIsFoughtOnAutoAndItsRewardsAreShown()
	{
		Adventure.StartDungeon1();
		try
		{
			int gold = Info.jAccountInfo.m_nGold;
			Dictionary<string, string> row = Server.Sheets.Find("Dungeon", "DunID", "1");

			Adventure.SetAuto();
			Assert.True(GameSession.RunUntil(() => PageBattleTitle.obj != null && Info.jAccountInfo.m_nGold != gold, 180f),
				"The dungeon did not end with a reward. Last screen:\n" + GameSession.Screen());

			// Every monster fell; the clear is recorded with its stars and the dungeon's gold.
			foreach (UnitBattle u in World.listAllUnit)
				if (u != null && !u.friendly)
					Assert.Equal(UnitBattle.State.Die, u.state);
			Assert.True(Info.GetDunStar(1) > 0);
			Assert.Equal(gold + Server.Sheets.Int(row, "Gold"), Info.jAccountInfo.m_nGold);
			Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the result's button");
			Assert.Contains("text PopupBattleTitle/PageBattleTitle/RwdClipGold/Amount = \"+" + Server.Sheets.Int(row, "Gold") + "\"", GameSession.Screen());

			// The result's button goes back to the zone map, where dungeon 2 is now open.
			GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null, 30f));
			Assert.True(Info.CheckPlayableDungeon(2));

			// The chapter's first star reward (a third of its stars) is claimed from the progress gauge.
			gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PageSelectZone/FrameZone/FrameBox/ChapterProgress/RewardElt001/BoxImage");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the chapter reward");
			Assert.Equal(gold + 1000, Info.jAccountInfo.m_nGold);
			Assert.Single(Info.jAccountInfo.m_listChapterReward);
			Engine.Execute("key escape");
			GameSession.Wait(0.5f);
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	[Fact]
	public void AHitKeyDamagesTheTargetAndPutsTheSkillsBuffOnIt()
	{
		// An effect's "hit" key runs EventKey -> World.EventHit between two units of a
		// running battle. A monster's skill hit (monster_skill0_hit: inc_buff 0 = skill 1001's
		// magic effect 3, EltType 16 -0.1 for 5 s) lands on the hero: HP falls and the buff is on.
		Adventure.StartDungeon1();
		try
		{
			// Auto walks the hero into the first zone, whose monsters then join the fight.
			Adventure.SetAuto();
			UnitBattle monster = null;
			Assert.True(GameSession.RunUntil(() => (monster = World.single.listEnemyZone.Find(u => u.state != UnitBattle.State.Die)) != null, 60f),
				"No monster joined the fight");

			// The brains stop so that only this key hits; the hero stands 1 m before the monster.
			World.enableUnitBrain = false;
			UnitBattle hero = World.mainHero;
			float hp = hero.hp;
			float elt = hero.buffVal[16];
			for (int i = 0; i < 5 && hero.hp == hp; i++)	// a dodge ("MISS") leaves HP as it was
			{
				GameSession.Wait(0.5f);
				hero.transform.localPosition = monster.transform.localPosition + monster.transform.forward;
				EffectSys.Effect effect = EffectSys.EffManager.single.Add("monster_skill0_hit", monster.transform);
				effect.aniCreated = UnitBase.AniCat.SelSkill00;
				GameSession.Wait(0.3f);
			}

			Assert.True(hero.hp < hp, "hp " + hero.hp + " of " + hp);
			Assert.Contains(World.single.TryGetUnitBuffForIcon(hero), b => (short)b.info.m_sID == 3);
			Assert.Equal(elt - 0.1f, hero.buffVal[16], 3);

			// Where a mode raises HP (a ratio of 1.5), a heal takes half of the raise.
			World.single.battletype_hpRatio = (UtilSys.JFloat)1.5f;
			Assert.Equal(1.25f, World.single.GetAdditionalHPRatio(true));
			World.single.battletype_hpRatio = (UtilSys.JFloat)1f;
		}
		finally
		{
			World.enableUnitBrain = true;
			Adventure.BackToGate();
		}
	}

	[Fact]
	public void WithAutoOffThePadMovesTheHeroAndATagPortraitTagsInItsHeroCheckingTheSkillEnergy()
	{
		// The pad (Moving, 200 180 from the screen's bottom-left) takes a finger
		// within 21% of the screen height of its centre (PagePlayMoving.UpdateMoving); the portraits
		// Hero1 and Hero2 press TagToA (6) and TagToB (7), and the action buttons theirs, through their
		// SkillEnergyChecker; a tag costs SkillEnergyTag.
		Adventure.StartDungeon1();
		try
		{
			Adventure.SetAuto(false);
			float x = World.mainHero.transform.position.x;
			Engine.Execute("touch 300 180 2");
			GameSession.Wait(2f);
			Assert.True(World.mainHero.transform.position.x > x + 1f, "hero x " + x + " -> " + World.mainHero.transform.position.x);

			float cost = Info.Statics.m_fSkillEnergyTag;
			foreach (int n in new[] { 1, 2 })
			{
				UnitBattle to = World.single.heroes[n];
				float energy = World.mainHero.GetCurSkillEnergy();
				Engine.Execute("press PagePlayDungeon/ClipLD/Tag/Hero" + n);
				GameSession.Wait(0.3f);
				Engine.Execute("release PagePlayDungeon/ClipLD/Tag/Hero" + n);
				Adventure.Expect(() => World.mainHero == to, "the tag to hero " + n, 3f);
				Assert.Equal(energy - cost, World.mainHero.GetCurSkillEnergy());
				GameSession.Wait(2f);
			}

			// Too little energy: the tag and SkillA are refused, each with UI0404; the main portrait is no tag button.
			UnitBattle hero = World.mainHero;
			hero.SetSkillEnergy((byte)(cost - 1));
			Engine.Execute("press PagePlayDungeon/ClipLD/Tag/Hero1");
			GameSession.Wait(0.3f);
			Engine.Execute("release PagePlayDungeon/ClipLD/Tag/Hero1");
			Assert.Contains("SystemMessage/Frame/Text = \"UI0404\"", GameSession.Screen());
			GameSession.Wait(1f);
			Assert.Same(hero, World.mainHero);
			Assert.Equal(cost - 1, hero.GetCurSkillEnergy());
			Assert.Equal(Color.grey, PagePlayDungeon.obj.imgPortrait[1].color);
			Assert.Equal(Color.white, PagePlayDungeon.obj.imgPortrait[0].color);
			Adventure.Expect(() => !GameSession.Screen().Contains("SystemMessage"), "the message gone", 10f);
			GameSession.Click("PagePlayDungeon/ClipRD/Buttons/SkillA");
			Assert.Contains("SystemMessage/Frame/Text = \"UI0404\"", GameSession.Screen());
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}

[CleanLog]
public class TutorialBattleTests
{
	[Fact]
	public void TheTutorialBattleFightsWithItsOwnHeroesAndItsExitGoesToTheGate()
	{
		// A login whose tutorial is not done offers battle 8001 in this box
		// (JNetClient.CheckTutorialAndEnterContentsGate); the session's account has it done
		// (Accounts.SkipTutorial), so the test opens the same box and taps yes.
		GameSession.EnsureAtGate();
		PageMsgBox box = PageMgr.AddMsgBox();
		box.SetTitle("UI0000");
		box.SetText("UI1095");
		box.SetBtnYes(STR.Get("UI0128"), "start_tutorial_battle");
		box.SetBtnNo(STR.Get("UI1096"), "enter_contents_gate");
		GameSession.Wait(0.5f);
		GameSession.Click("MsgBox/Board/BtnYes");
		try
		{
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.single.heroes != null
				&& World.mainHero != null && PageLoading.obj == null, "the tutorial battle");
			Assert.True(World.single.isTutorial);
			Assert.Equal(new short[] { 1, 5, 2 }, Array.ConvertAll(World.single.heroes, h => (short)h.info.m_sUnitID));
			Assert.False(World.single.is_auto);

			// Its menu asks to leave; yes reports the tutorial finished, which enters the gate.
			Adventure.Expect(() => !World.single.IsStarting() && GameSession.Buttons().Contains("PagePlayDungeon/ClipRU/BtnMenu"), "the battle's menu");
			GameSession.Click("PagePlayDungeon/ClipRU/BtnMenu");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the leave box");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => GameSession.AtGate, "the gate");
		}
		finally
		{
			Adventure.BackToGate();
		}
	}
}

/// <summary>The adventure content as a player goes through it (shared by the battle and replay tests).</summary>
public static class Adventure
{
	/// <summary>From the gate: Adventure building -> chapter 1 -> dungeon 1 -> a party of the account's first three units -> Start; returns when the battle's units are placed.</summary>
	public static void StartDungeon1()
	{
		OpenZoneMap();
		GameSession.Click("PageSelectZone/FrameChapter/List/Contents/Elt001");
		GameSession.Wait(1f);
		GameSession.Click("PageSelectZone/FrameZone/ZoneIcon/Nomal01");
		Expect(() => PageDunInfo.obj != null, "PopupDunInfo");
		GameSession.Click("PopupDunInfo/Board/BtnStart");
		Expect(() => PageSetParty.obj != null, "PopupSetParty");

		StartParty();
	}

	/// <summary>In the open PopupSetParty: taps units into the party until it has three (the party is kept between runs, so only units not in it yet), then Start; returns when the battle's units are placed.</summary>
	public static void StartParty()
	{
		SetPartyInven inven = PageSetParty.obj.uiInven;
		Expect(() => inven.listInvenSlot.Count > 0, "the party's units");
		for (int i = 0; i < inven.listInvenSlot.Count && Info.partyList.GetPartyCount() < 3; i++)
			if (!Info.partyList.IsExist(inven.listInvenSlot[i].slotUID))
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + inven.listInvenSlot[i].name);
		GameSession.Click("PopupSetParty/Board/BtnStart");

		Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.mainHero != null
			&& World.single.heroes != null && PageLoading.obj == null && !World.single.IsStarting(), "the battle");
		GameSession.Wait(1f);
	}

	/// <summary>Switches the battle's auto fight on (or off) with its button (the setting is kept between runs, so it may be so already).</summary>
	public static void SetAuto(bool on = true)
	{
		for (int i = 0; i < 3 && World.single.is_auto != on; i++)
			GameSession.Click("PagePlayDungeon/ClipRD/Auto");
		if (World.single.is_auto != on)
			throw new Exception("Auto did not switch " + (on ? "on" : "off") + ". Last screen:\n" + GameSession.Screen());
	}

	/// <summary>From the gate, taps the Adventure building once the lobby camera takes taps, until SelectZone is up.</summary>
	public static void OpenZoneMap()
	{
		GameSession.EnsureAtGate();
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
		GameSession.Click("Lobby/Adventure");
		Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null, "SelectZone");
		GameSession.Wait(1f);
	}

	/// <summary>Leaves a battle (its result button or the escape box) and the zone map, back to the gate.</summary>
	public static void BackToGate()
	{
		World.enableUnitBrain = true;
		for (int i = 0; i < 6 && !GameSession.AtGate; i++)
		{
			if (SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null && PageMgr.onlyRootPage)
				GameSession.Click("PageSelectZone/BtnBack");
			else if (SceneManager.GetActiveScene().name == "Tower" && PageTower.obj != null && PageMgr.onlyRootPage)
				GameSession.Click("PageTower/BtnBack");
			else if (SceneManager.GetActiveScene().name == "GreatMaze" && PageLabyrinth.obj != null && PageMgr.onlyRootPage)
				GameSession.Click("PageLabyrinth/BtnBack");
			else if (PageBattleTitle.obj != null && GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"))
				GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
			else if (World.single != null && PageMgr.obj != null)
				PageMgr.obj.ExcuteCommand("back_scene");
			else
				Engine.Execute("key escape");
			GameSession.RunUntil(() => GameSession.AtGate || (PageMgr.obj != null && PageLoading.obj == null && PageChangeScene.obj == null), 30f);
			GameSession.Wait(1f);
		}
		// The lobby camera zooms out after a return; its buildings take taps once it is done.
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		if (gate != null)
			GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
	}

	public static void Expect(Func<bool> cond, string what, float seconds = 30f)
	{
		if (!GameSession.RunUntil(cond, seconds))
			throw new Exception("Did not reach " + what + ". Last screen:\n" + GameSession.Screen());
	}
}

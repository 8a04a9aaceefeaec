using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "Eternity Forest": the gate's forest -> EternityForestList_REQ -> scene "EternityForest"
// (PageEternityForest: one forest per hero, its bots) -> Start (PopupSetParty, two units) ->
// EternityForestStart_REQ -> an EternityForest battle in scene "Battle" (bots tag in one by one) ->
// EternityForestFinish_REQ -> the title with the grade's gold and points -> the forest list again.
[CleanLog]
public class EternityForestTests
{
	[Fact]
	public void AWonForestGivesItsGradeRewardAndStaysCleared()
	{
		OpenForest();
		try
		{
			JClass.JEternityForestInfo forest = FirstNotWon();
			Assert.NotNull(forest);
			byte num = forest.m_byForestNum;
			Win(num);
		}
		finally
		{
			BackToGate();
		}
	}

	/// <summary>
	/// A grade change (row's BtnGrade -> PopupEternityForestChangeGrade -> the confirm box) adds the
	/// grade's third bot; winning every forest makes the all-clear reward claimable, still after a
	/// trip to the gate (whose TopbarNewCheck resends the alarms), and only once.
	/// </summary>
	[Fact]
	public void AllForestsWonGiveTheAllClearRewardOnce()
	{
		GameSession.EnsureAtGate();
		Heal();
		OpenForest();
		try
		{
			JClass.JEternityForestInfo forest = FirstNotWon();
			Assert.NotNull(forest);
			byte num = forest.m_byForestNum;
			Select(num);
			GameSession.Click("PageEternityForest/Board/Left/Scroll/List/" + Row(num).name + "/BtnGrade");
			Adventure.Expect(() => PageEternityForestChangeGrade.obj != null, "PopupEternityForestChangeGrade");
			GameSession.Click("PopupEternityForestChangeGrade/Board/Grades/Btn2");
			GameSession.Click("PopupEternityForestChangeGrade/Board/BtnOk");
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the grade change's box");
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => PageEternityForestChangeGrade.obj == null && PageEternityForest.dictInfo[num].m_byGrade == 2, "grade 2");
			Assert.Equal(3, PageEternityForest.dictInfo[num].m_dicBotUnitHPInfo.Count);

			while ((forest = FirstNotWon()) != null)
				Win(forest.m_byForestNum);
			Assert.True(AlarmIcon.jAlarm.m_bAlramEternityForestAllReward);

			BackToGate();
			OpenForest();
			Assert.True(PageEternityForest.obj.btnReward.enabled);
			int gold = Info.jAccountInfo.m_nGold, point = Info.jAccountInfo.m_nEternityForestPoint;
			GameSession.Click("PageEternityForest/Board/Left/BtnReward");
			Adventure.Expect(() => PageMultipleReward.obj != null, "the all-clear reward");
			Assert.Equal(gold + Info.Statics.GetEternityForestAllRewardGold(), Info.jAccountInfo.m_nGold);
			Assert.Equal(point + Info.Statics.GetEternityForestAllRewardPoint(), Info.jAccountInfo.m_nEternityForestPoint);
			Assert.False(PageEternityForest.obj.btnReward.enabled);
			GameSession.Wait(1f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Adventure.Expect(() => PageMgr.onlyRootPage, "the forest");

			// Back at the gate and in again, the reward stays taken.
			BackToGate();
			OpenForest();
			Assert.True(PageEternityForest.isGetTotalReward);
			Assert.False(PageEternityForest.obj.btnReward.enabled);
		}
		finally
		{
			BackToGate();
			NewDay();
		}
	}

	/// <summary>
	/// A fight lost on time (the units stand still) offers PopupEternityForestChoice; "save" keeps
	/// the result: the fallen party units are out of the forest's parties for the day.
	/// </summary>
	[Fact]
	public void ALostFightSavedKeepsTheFallenUnitsOut()
	{
		OpenForest();
		try
		{
			JClass.JEternityForestInfo forest = FirstNotWon();
			Assert.NotNull(forest);
			Select(forest.m_byForestNum);
			StartFight();
			// Nobody fights: the auto fight off (the setting is kept between runs), the AI idle.
			Adventure.SetAuto(false);
			World.enableUnitBrain = false;
			long[] party = Info.partyList.GetPartyAsList(false).ToArray();

			Adventure.Expect(() => PageEternityForestChoice.obj != null, "the lost fight's choice", 200f);
			GameSession.Click("PopupEternityForestChoice/Board/BtnSave");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "EternityForest" && PageEternityForest.obj != null
				&& PageLoading.obj == null, "the forest list again");
			Assert.False(PageEternityForest.dictInfo[forest.m_byForestNum].m_bIsVictory);
			foreach (long uid in party)
				Assert.Equal(0f, PageEternityForest.GetHPRate(uid));

			GameSession.Wait(1f);
			GameSession.Click("PageEternityForest/Board/Right/BtnStart");
			Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
			GameSession.Wait(0.5f);
			foreach (long uid in party)
				Assert.False(Info.partyList.IsExist(uid));
		}
		finally
		{
			World.enableUnitBrain = true;
			BackToGate();
			NewDay();
		}
	}

	// ------------------------------------------------------------------ steps

	/// <summary>The server's next forest set (a new day), for the tests after this one.</summary>
	static void NewDay()
	{
		lock (Server.Accounts.Sync)
			Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID).EFDay = DateTime.Today.AddDays(-1);
	}

	static EternityForestElt Row(byte num)
	{
		Transform list = PageEternityForest.obj.rtList;
		for (int i = 0; i < list.childCount; i++)
			if (list.GetChild(i).GetComponent<EternityForestElt>().isCompare(num))
				return list.GetChild(i).GetComponent<EternityForestElt>();
		return null;
	}

	/// <summary>From the gate, taps the forest until its page is up with a forest selected.</summary>
	static void OpenForest()
	{
		GameSession.EnsureAtGate();
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
		GameSession.Click("Lobby/EternityForest");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "EternityForest" && PageEternityForest.obj != null
			&& PageEternityForest.enterInfo != null && PageLoading.obj == null, "the forest");
		GameSession.Wait(1f);
	}

	static JClass.JEternityForestInfo FirstNotWon()
	{
		return PageEternityForest.dictInfo.Values.OrderBy(f => f.m_byForestNum).FirstOrDefault(f => !f.m_bIsVictory);
	}

	/// <summary>In the forest page: selects forest num, fights it with two units on auto and takes the result back to the forest list; checks the grade's reward.</summary>
	static void Win(byte num)
	{
		Select(num);
		int gold = Info.jAccountInfo.m_nGold, point = Info.jAccountInfo.m_nEternityForestPoint;
		JDict.JDictEternityForestInfo grade = Info.EternityForest.GetEternityForestInfo(PageEternityForest.enterGrade);

		StartFight();
		Assert.Equal(grade.m_byUnitCnt, World.single.enemies.Length);

		Adventure.SetAuto();
		Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the forest's result", 180f);
		Assert.Equal(gold + grade.m_listRewardInfo[1].m_nRewardValue, Info.jAccountInfo.m_nGold);
		Assert.Equal(point + grade.m_listRewardInfo[0].m_nRewardValue, Info.jAccountInfo.m_nEternityForestPoint);

		Heal();
		GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "EternityForest" && PageEternityForest.obj != null
			&& PageEternityForest.dictInfo.ContainsKey(num) && PageLoading.obj == null, "the forest list again");
		Assert.True(PageEternityForest.dictInfo[num].m_bIsVictory);
		GameSession.Wait(1f);
	}

	/// <summary>In the forest page: Start, a party of the two units with the most HP left, Start; returns when the battle's units are placed.</summary>
	static void StartFight()
	{
		GameSession.Click("PageEternityForest/Board/Right/BtnStart");
		Adventure.Expect(() => PageSetParty.obj != null, "PopupSetParty");
		SetPartyInven inven = PageSetParty.obj.uiInven;
		Adventure.Expect(() => inven.listInvenSlot.Count > 0, "the party's units");
		// The units' HP carries over between the day's fights: the two with the most HP left go.
		foreach (var slot in inven.listInvenSlot.OrderByDescending(s => PageEternityForest.GetHPRate(s.slotUID)).ToList())
			if (Info.partyList.GetPartyCount() < 2 && !Info.partyList.IsExist(slot.slotUID) && PageEternityForest.GetHPRate(slot.slotUID) > 0f)
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/" + slot.name);
		GameSession.Click("PopupSetParty/Board/BtnStart");
		Adventure.Expect(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null && World.mainHero != null
			&& World.single.enemies != null && PageLoading.obj == null && !World.single.IsStarting(), "the forest's battle");
		Assert.Equal(World.Type.EternityForest, World.single.m_eWorldType);
	}

	/// <summary>The units go into the next forest list at full HP (two units lose the later forests of a day at random otherwise).</summary>
	static void Heal()
	{
		lock (Server.Accounts.Sync)
			Popups.ServerAccount.EFUnitHP?.Clear();
	}

	/// <summary>Taps forest num's row and waits for the curtain to show it.</summary>
	static void Select(byte num)
	{
		GameSession.Click("PageEternityForest/Board/Left/Scroll/List/" + Row(num).name);
		Adventure.Expect(() => PageEternityForest.enterInfo != null && PageEternityForest.enterInfo.m_byForestNum == num, "forest " + num);
		GameSession.Wait(1f);
	}

	static void BackToGate()
	{
		for (int i = 0; i < 4 && !GameSession.AtGate; i++)
		{
			if (SceneManager.GetActiveScene().name == "EternityForest" && PageEternityForest.obj != null && PageMgr.onlyRootPage)
				GameSession.Click("PageEternityForest/BtnBack");
			else
				Adventure.BackToGate();
			GameSession.RunUntil(() => GameSession.AtGate, 30f);
		}
		CameraGate gate = UnityEngine.Object.FindObjectOfType<CameraGate>();
		if (gate != null)
			GameSession.RunUntil(() => gate.CheckContentPointEnable(), 10f);
	}
}

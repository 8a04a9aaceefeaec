using System;
using Server;
using UnityEngine;
using Xunit;

// Job "events and attendance": the gate's Attendance -> PopupAttend -> OnAttend (Attend_REQ), once a
// day; the events a player's actions move (quests, account events, carnival) and the top bar's event
// buttons: Events, Carnival, Attend (return attendance), 7 Days, First Pay, Roulette, Cubic Box.
[CleanLog]
public class EventTests
{
	[Fact]
	public void AttendanceGivesTheDaysRewardOnceADay()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Popups.ServerAccount.AttendDate = DateTime.MinValue;	// not attended today
		Info.jAccountInfo.m_jAttendinfo.m_bIsReward = false;
		Popups.Open("PageGate/Menu/Attend", () => PageAttend.obj != null);
		try
		{
			byte day = Info.jAccountInfo.m_jAttendinfo.m_byAttendDay;
			int gold = Info.jAccountInfo.m_nGold;
			Assert.Contains("PopupAttend/Board/BtnAttend", GameSession.Buttons());
			GameSession.Click("PopupAttend/Board/BtnAttend");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(day + 1, Info.jAccountInfo.m_jAttendinfo.m_byAttendDay);
			if (day < 6)
				Assert.Equal(gold + 1000 * (day + 1), Info.jAccountInfo.m_nGold);
			// The day is taken: the button is off, and the server refuses a second reward even to a
			// client that thinks otherwise.
			Assert.DoesNotContain("PopupAttend/Board/BtnAttend", GameSession.Buttons());
			Popups.CloseAll();
			Info.jAccountInfo.m_jAttendinfo.m_bIsReward = false;
			gold = Info.jAccountInfo.m_nGold;
			Popups.Open("PageGate/Menu/Attend", () => PageAttend.obj != null);
			GameSession.Click("PopupAttend/Board/BtnAttend");
			GameSession.Wait(1.5f);
			Assert.Null(PageMultipleReward.obj);
			Assert.Equal(day + 1, Info.jAccountInfo.m_jAttendinfo.m_byAttendDay);
			Assert.Equal(gold, Info.jAccountInfo.m_nGold);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// A real adventure clear (DunAdvFinish_REQ) moves what it names: daily quest 1 (a dungeon cleared),
	// quest 2 (account Lv2, the clear's exp), the account event's step and carnival day 1 (dungeon 1
	// reached), achievement type 1 (the gogi spent at its start), the roulette points; the quest
	// (PopupQuestList), the event step (TopBar Events -> PopupEventList, whose daily cubic Charge opens the
	// charge shop) and the carnival step (TopBar Carnival -> PopupDailyEventList) are then claimed.
	[Fact]
	public void AnAdventureClearMovesAQuestAnEventStepAndACarnivalStepThatAreThenClaimed()
	{
		GameSession.EnsureAtGate();
		int exp = Info.jAccountInfo.m_nExp, serverExp, gogiSpent, points;
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Quests = null;
			a.Events = null;
			a.Carnival = null;
			a.AchieveCounts.TryGetValue(1, out gogiSpent);
			points = a.RoulettePoint;
			serverExp = a.Data.m_nExp;
			a.Data.m_nExp = Info.jAccountInfo.m_nExp = 95;	// level 1 ends at 100; dungeon 1 gives 6
		}
		const string QUESTS = "PopupQuestList/Board/List/ScrollGroup/ScrollRect/";
		const string STEP = "PopupEventList/Board/Desc/ScrollGroup/ScrollRect/EventInnerList/Elt0";
		const string DAY = "PopupDailyEventList/Board/EventList/ScrollGroup/ScrollRect/Elt0";
		try
		{
			Adventure.StartDungeon1();
			try
			{
				int gold = Info.jAccountInfo.m_nGold;
				Adventure.SetAuto();
				Assert.True(GameSession.RunUntil(() => PageBattleTitle.obj != null && Info.jAccountInfo.m_nGold != gold, 180f), GameSession.Screen());
				lock (Accounts.Sync)
				{
					Account a = Popups.ServerAccount;
					Assert.Equal(2, a.Quests[2].m_byStep);
					Assert.Equal(gogiSpent + 6, a.AchieveCounts[1]);
					Assert.Equal(points + 100, a.RoulettePoint);
				}
			}
			finally
			{
				Adventure.BackToGate();
			}

			Popups.Open("PageGate/Menu/Quest", () => GameSession.Screen().Contains("text " + QUESTS + "Elt0/Title = \"QUEST_NAME_1\""));
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(QUESTS + "Elt0/BtnReward"), 5f), GameSession.Screen());
			int gold0 = Info.jAccountInfo.m_nGold;
			GameSession.Click(QUESTS + "Elt0/BtnReward");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nGold == gold0 + 1000, 10f));

			Popups.Open("TopBar/Event/Events", () => PageEventList.obj != null);
			GameSession.Click("PopupEventList/Board/Desc/DailyCubic/Daily1/BtnCharge");
			Assert.True(GameSession.RunUntil(() => PageVIP.obj != null, 10f));
			Engine.Execute("key escape");
			GameSession.Wait(0.5f);
			GameSession.Click("PopupEventList/Board/EventList/ScrollGroup/ScrollRect/Elt1");
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(STEP + "/BtnReward"), 10f), GameSession.Screen());
			// Opening the unread event marks it read.
			Assert.True(GameSession.RunUntil(() => { lock (Accounts.Sync) return Popups.ServerAccount.Events[1].m_bRead; }, 5f));
			gold0 = Info.jAccountInfo.m_nGold;
			GameSession.Click(STEP + "/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold0 + 1000, Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.DoesNotContain(STEP + "/BtnReward", GameSession.Buttons());

			Popups.Open("TopBar/Event/Carnival", () => PageDailyEventList.obj != null);
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(DAY + "/BtnReward"), 5f), GameSession.Screen());
			gold0 = Info.jAccountInfo.m_nGold;
			GameSession.Click(DAY + "/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold0 + 500, Info.jAccountInfo.m_nGold);
		}
		finally
		{
			Popups.CloseAll();
			// Later tests scale their battles by the account level: back to the level before.
			lock (Accounts.Sync)
				Popups.ServerAccount.Data.m_nExp = serverExp;
			Info.jAccountInfo.m_nExp = exp;
		}
	}

	// The gate's Lucky Event -> LuckyEventGet_REQ -> PopupLuckyEvent; Start -> RollLuckyEvent_REQ: the
	// step's MinCubic is staked, the win (up to MaxCubic) spins onto the digits, the step goes on.
	[Fact]
	public void LuckyEventRollsTheStepOnceForItsStake()
	{
		GameSession.EnsureAtGate();
		JDict.JDictLuckyEventInfo step1 = Info.LuckyEvent.GetEventInfo(1);
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.LuckyDate = DateTime.Today;
			a.LuckyStep = 1;
			a.Data.m_nCubic = Info.jAccountInfo.m_nCubic = 1000;
		}
		Popups.Open("PageGate/Menu/Lucky", () => PageLuckyEvent.obj != null);
		try
		{
			Assert.Contains("PopupLuckyEvent/Board/BtnStart", GameSession.Buttons());
			GameSession.Click("PopupLuckyEvent/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nCubic != 1000, 10f));
			int win = Info.jAccountInfo.m_nCubic - 1000 + step1.m_nCubicMin;
			Assert.InRange(win, step1.m_nCubicMin + 1, step1.m_nCubicMax);
			lock (Accounts.Sync)
				Assert.Equal(2, Popups.ServerAccount.LuckyStep);
			// The digits stop on the win, then the page shows the next step.
			Assert.True(GameSession.RunUntil(() => !PageLuckyEvent.obj.objBlocker.activeSelf, 20f));
			string shown = "";
			for (int i = PageLuckyEvent.obj.txtNums.Length - 1; i >= 0; i--)
				shown += PageLuckyEvent.obj.txtNums[i].text;
			Assert.Equal(win, int.Parse(shown));
			Assert.Equal(2, Info.byLuckyCurStep);

			// The step is taken: a roll of it again is refused and costs nothing.
			int cubic = Info.jAccountInfo.m_nCubic;
			Type net = typeof(Info).Assembly.GetType("FenviDex.JNetClient");	// internal: called by name
			net.GetMethod("RollLuckEvent").Invoke(net.GetProperty("Obj").GetValue(null), new object[] { Info.nLuckyEventUID, (byte)1 });
			GameSession.Wait(1.5f);
			Assert.Equal(cubic, Info.jAccountInfo.m_nCubic);
			lock (Accounts.Sync)
				Assert.Equal(cubic, Popups.ServerAccount.Data.m_nCubic);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// A growth pack (the charge list's ChargeCubic_7, also offered after a level-up) -> PopupEventGrowthPack:
	// the cubic paid at once, then each step of quest 30; Buy -> ChargeGrowthPackStart_REQ -> the store
	// answers unpaid: the pack stays unbought.
	[Fact]
	public void GrowthPackShowsItsRewardsAndStaysUnboughtWhenTheStoreDoesNotPay()
	{
		Popups.Open("TopBar/Menu/Cash", () => PageVIP.obj != null);
		try
		{
			const string LIST = "PopupEventGrowthPack/Board/List/ScrollGroup/ScrollRect/";
			GameSession.Click("PopupVIP/Board/ChargePanel/List/Elt01/BtnCharge");
			Assert.NotNull(PageEventGrowthPack.obj);
			string screen = GameSession.Screen();
			Assert.Contains("text " + LIST + "Elt0/Reward = \"1000\"", screen);
			Assert.Contains("text " + LIST + "Elt2/Reward = \"500\"", screen);
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PopupEventGrowthPack/Board/BtnBuy");
			GameSession.Click("MsgBox/Board/BtnYes");	// a guest is asked first
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Purchase cancelled."), 10f));
			Assert.Null(PageWaiting.obj);
			Assert.False(Info.jAccountInfo.m_bChargeGrowthPack);
			Assert.Equal(cubic, Info.jAccountInfo.m_nCubic);
			lock (Accounts.Sync)
				Assert.False(Popups.ServerAccount.Data.m_bChargeGrowthPack);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// The top bar's Carnival -> PopupDailyEventList: on the run's first day day 2 stays locked and the
	// completion reward (Completion Reward -> PopupCarnivalReward -> GetReward) is refused until the last
	// day is over; then the reward of the share of steps achieved is taken once (recipt_carnival_evt_reward).
	[Fact]
	public void CarnivalCompletionRewardIsTakenOnceAfterItsLastDay()
	{
		GameSession.EnsureAtGate();
		DateTime since;
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			since = a.Since;
			a.Carnival = null;
			Events.Progress(a, 4, 1);	// day 1's step (dungeon 1 reached): half the steps
		}
		const string STEP = "PopupDailyEventList/Board/EventList/ScrollGroup/ScrollRect/Elt0";
		try
		{
			Popups.Open("TopBar/Event/Carnival", () => PageDailyEventList.obj != null);
			GameSession.Click("PopupDailyEventList/Board/TabVertical/Tab2");
			GameSession.Wait(0.5f);
			Assert.Contains("text " + STEP + "/Title/Text = \"CARNIVAL_DESC_1\"", GameSession.Screen());
			GameSession.Click("PopupDailyEventList/Board/BtnViewReward");
			Assert.True(GameSession.RunUntil(() => PageCarnivalReward.obj != null, 5f));
			Assert.Contains("text PopupCarnivalReward/Board/Info/FrameGauge/Val = \"1 / 2\"", GameSession.Screen());
			GameSession.Click("PopupCarnivalReward/Board/BtnReward");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("/Frame/Text = \"UI0967\""), 5f));

			lock (Accounts.Sync)
			{
				Account a = Popups.ServerAccount;
				a.Since = DateTime.Now.AddDays(-2);	// the run began two days ago: both days are over
				a.Carnival = null;
				Events.Progress(a, 4, 1);
			}
			Popups.Open("TopBar/Event/Carnival", () => PageDailyEventList.obj != null);
			GameSession.Click("PopupDailyEventList/Board/TabVertical/Tab2");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text " + STEP + "/Title/Text = \"CARNIVAL_DESC_2\""), 5f));
			GameSession.Click("PopupDailyEventList/Board/BtnViewReward");
			Assert.True(GameSession.RunUntil(() => PageCarnivalReward.obj != null, 5f));
			Assert.Contains("text PopupCarnivalReward/Board/Info/CurVal/Value = \"50 <color=#ff6600>(50%)</color>\"", GameSession.Screen());
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PopupCarnivalReward/Board/BtnReward");
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nCubic == cubic + 50, 10f), GameSession.Screen());
			Assert.DoesNotContain("PopupCarnivalReward/Board/BtnReward", GameSession.Buttons());
			// Taken: the server gives none of the completion rewards again.
			lock (Accounts.Sync)
				Assert.DoesNotContain(Events.Carnival(Popups.ServerAccount).m_listEventInfo, e => e.m_byEventType == (byte)EEventType.eEvtRelayAllClear && e.m_bAchieve);
		}
		finally
		{
			Popups.CloseAll();
			lock (Accounts.Sync)
				Popups.ServerAccount.Since = since;
		}
	}

	// The top bar's Roulette -> RouletteAccountPoint_REQ -> PopupRoulette; a clockwise stroke over the wheel
	// spins it for RouletteCost points (RoulettePull_REQ): it stops on the box reward won, which is the
	// account's; with too few points the wheel does not spin.
	[Fact]
	public void ARouletteSpinCostsItsPointsAndStopsOnTheRewardWon()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Popups.ServerAccount.RoulettePoint = 150;
		Popups.Open("TopBar/Event/Roulette", () => PageRoulette.obj != null);
		try
		{
			Assert.Contains("text PopupRoulette/Board/Point/Text = \"150\"", GameSession.Screen());
			Engine.Execute("drag PopupRoulette/Board/SpinArea 120 -120 0.5");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 20f), GameSession.Screen());
			Assert.Contains("text PopupRoulette/Board/Point/Text = \"50\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(50, Popups.ServerAccount.RoulettePoint);
			GameSession.Wait(0.5f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj == null, 5f));
			Engine.Execute("drag PopupRoulette/Board/SpinArea 120 -120 0.5");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("/Frame/Text = \"UI2142\""), 5f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(50, Popups.ServerAccount.RoulettePoint);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// Cubic spent (a gold purchase) counts for achievement type 2 and fills the micro-charge gauge: the top bar's Cubic Box ->
	// MicroChargeEventGet_REQ -> PopupEventBuyCubicRepeat; a full gauge opens one box
	// (RollMicroChargeEvent_REQ), and no more than the cubic spent allows.
	[Fact]
	public void CubicSpentFillsTheBoxGaugeThatOpensOneBoxPerCost()
	{
		GameSession.EnsureAtGate();
		int spent;
		lock (Accounts.Sync)
		{
			Popups.ServerAccount.MicroAccrue = 0;
			Popups.ServerAccount.MicroTimes = 0;
			Popups.ServerAccount.AchieveCounts.TryGetValue(2, out spent);
		}
		Popups.AtLeastCubic(10);
		Popups.Open("TopBar/Money/Gold", () => PageBuyGold.obj != null);
		int cubic = Info.jAccountInfo.m_nCubic;
		GameSession.Click("PopupBuyGold/Board/GoldInfo/BtnBuy");
		Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nCubic == cubic - 10, 10f), GameSession.Screen());
		lock (Accounts.Sync)
			Assert.Equal(spent + 10, Popups.ServerAccount.AchieveCounts[2]);	// achievement type 2: cubic spent
		Popups.Open("TopBar/Event/BuyCubicRepeat", () => PageEventBuyCubicRepeat.obj != null);
		try
		{
			Assert.Contains("text PopupEventBuyCubicRepeat/Board/FrameGauge/CurCubic = \"10 / 10\"", GameSession.Screen());
			GameSession.Click("PopupEventBuyCubicRepeat/Board/BtnReward");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("CurCubic = \"0 / 10\""), 10f), GameSession.Screen());
			Assert.Contains("PopupEventBuyCubicRepeat/Board/BtnCharge", GameSession.Buttons());
			lock (Accounts.Sync)
				Assert.Equal(1, Popups.ServerAccount.MicroTimes);
			// The gauge is spent: another box is refused.
			PageEventBuyCubicRepeat.obj.OnOpen();
			GameSession.Wait(1f);
			lock (Accounts.Sync)
				Assert.Equal(1, Popups.ServerAccount.MicroTimes);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// A player back after 20 days away (the login after it): his return run begins (reward type 1), the
	// top bar's Attend opens PopupAttendReturn, whose day 1 (xls.AttendReturn) is taken once; the login
	// is a day of connection: the seven-day event's day 2 (top bar 7 Days -> PopupEventAccrueConnect) is
	// taken. The first pay offer (top bar First Pay -> PopupEventFirstPay) opens the charge shop.
	[Fact]
	public void AReturningPlayerTakesTheReturnAttendanceAndTheSevenDaysStep()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Popups.ServerAccount.LastLogin = DateTime.Now.AddDays(-20);
		Engine.Reset();
		GameSession.EnsureAtGate();
		const string DAYS = "PopupEventAccrueConnect/Board/Desc/ScrollGroup/ScrollRect/EventInnerList/";
		try
		{
			Assert.True(Info.jAccountInfo.m_nReturnRemainSec > 0);
			Assert.Equal(1, Info.jAccountInfo.m_byReturnRewardType);
			Popups.Open("TopBar/Event/Attend", () => PageAttendReturn.obj != null);
			int cubic = Info.jAccountInfo.m_nCubic;
			GameSession.Click("PopupAttendReturn/Board/BtnAttend");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(cubic + 10, Info.jAccountInfo.m_nCubic);
			Assert.Equal(1, Info.jAccountInfo.m_jReturnAttendinfo.m_byAttendDay);
			Popups.CloseAll();
			Popups.Open("TopBar/Event/Attend", () => PageAttendReturn.obj != null);
			Assert.DoesNotContain("PopupAttendReturn/Board/BtnAttend", GameSession.Buttons());

			Popups.Open("TopBar/Event/AccrueConnect", () => PageEventList.obj != null);
			Assert.Contains("text " + DAYS + "Elt1/Title/Text = \"ACCRUE_DESC_2\"", GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click(DAYS + "Elt1/BtnReward");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nGold == gold + 2000, 10f), GameSession.Screen());
			Assert.DoesNotContain(DAYS + "Elt2/BtnReward", GameSession.Buttons());

			Popups.Open("TopBar/Event/FirstPay", () => PageEventFirstPay.obj != null);
			GameSession.Click("PopupEventFirstPay/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageVIP.obj != null, 10f));
		}
		finally
		{
			Popups.CloseAll();
			lock (Accounts.Sync)
				Popups.ServerAccount.ReturnStart = DateTime.MinValue;
			Info.jAccountInfo.m_nReturnRemainSec = 0;
		}
	}

	// After the level-up popup of every fifth level (PageLevelUp.sendPeriodPack) PageMgr asks for the
	// period packs of that level (ChargePeriodPackOpen_REQ); the answer comes back (no failure shown).
	[Fact]
	public void TheLevelUpsPeriodPackRequestIsAnswered()
	{
		GameSession.EnsureAtGate();
		PageLevelUp.sendPeriodPack = true;
		GameSession.Wait(1f);
		Assert.False(PageLevelUp.sendPeriodPack);
		Assert.DoesNotContain("eFRET_FAILED", GameSession.Screen());
	}
}

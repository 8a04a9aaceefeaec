using System;
using Server;
using Xunit;

// Job "events and attendance": the gate's Attendance -> PopupAttend -> OnAttend (Attend_REQ), once a
// day; the gate's Events -> EventList_REQ -> PopupEventList: the daily cubic row, the account events
// (EventRead_REQ) and a step's reward (EventRewardRecipt_REQ).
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

	[Fact]
	public void EventListShowsTheAccountEventAndGivesAnAchievedStepsReward()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Events = null;
			Events.Progress(a, 1, 1);	// the event's goal (1) reached, as its job would report it
		}
		const string ROW = "PopupEventList/Board/EventList/ScrollGroup/ScrollRect/Elt1";
		const string STEP = "PopupEventList/Board/Desc/ScrollGroup/ScrollRect/EventInnerList/Elt0";
		Popups.Open("PageGate/Menu/Events", () => PageEventList.obj != null);
		try
		{
			// The daily cubic row comes first and is shown; the account event follows.
			Assert.Contains("text PopupEventList/Board/Desc/Title/Text = \"UI0877\"", GameSession.Screen());
			Assert.Contains("text " + ROW + "/Title = \"EVENT_TAB_1\"", GameSession.Screen());
			GameSession.Click(ROW);
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(STEP + "/BtnReward"), 10f), GameSession.Screen());
			// Opening the unread event marks it read.
			Assert.True(GameSession.RunUntil(() => { lock (Accounts.Sync) return Popups.ServerAccount.Events[1].m_bRead; }, 5f));

			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click(STEP + "/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold + 1000, Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.DoesNotContain(STEP + "/BtnReward", GameSession.Buttons());
		}
		finally
		{
			Popups.CloseAll();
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

	// The gate's Carnival -> EventCarnival_REQ -> PopupDailyEventList: day 1 of the run is open (its step,
	// achieved, gives its reward: EventRewardRecipt_REQ), day 2 stays locked until the next day.
	[Fact]
	public void CarnivalOpensTheRunsFirstDayAndGivesItsAchievedStepsReward()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Carnival = null;
			Events.Progress(a, 4, 1);	// both days' steps (type 4) go to 1: day 1's goal (1) is reached
		}
		const string STEP = "PopupDailyEventList/Board/EventList/ScrollGroup/ScrollRect/Elt0";
		Popups.Open("PageGate/Menu/Carnival", () => PageDailyEventList.obj != null);
		try
		{
			Assert.Contains("text PopupDailyEventList/Board/TabVertical/Tab1/Title = \"CARNIVAL_TAB_1\"", GameSession.Screen());
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(STEP + "/BtnReward"), 5f), GameSession.Screen());
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click(STEP + "/BtnReward");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold + 500, Info.jAccountInfo.m_nGold);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.DoesNotContain(STEP + "/BtnReward", GameSession.Buttons());
			// Day 2 is not open on the run's first day: its tab keeps day 1's steps on screen.
			GameSession.Click("PopupDailyEventList/Board/TabVertical/Tab2");
			GameSession.Wait(0.5f);
			Assert.Contains("text " + STEP + "/Title/Text = \"CARNIVAL_DESC_1\"", GameSession.Screen());
			Assert.DoesNotContain("CARNIVAL_DESC_2", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}

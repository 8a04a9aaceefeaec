using System;
using Server;
using Xunit;

// Job "events and attendance": the gate's Attendance -> PopupAttend -> OnAttend (Attend_REQ), once a
// day; the gate's Events -> EventList_REQ -> PopupEventList: the daily cubic row, the account events
// (EventRead_REQ) and a step's reward (EventRewardRecipt_REQ).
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
}

// Stand-in for the game server: attendance and the account events of the event list (events and attendance job).
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The day of the last attendance reward (the day's reward is taken at most once).</summary>
		public DateTime AttendDate = DateTime.MinValue;
		public DateTime ReturnAttendDate = DateTime.MinValue;
		/// <summary>The account events (xls.Event groups) by group id, started at the player's first look.</summary>
		public Dictionary<short, JEventAccountInfo> Events;
	}

	/// <summary>
	/// Attendance: one reward a day, day n of the month's run taking row AttendCnt = n of
	/// xls.Attend (doubled from the row's DoubleVIP step on). Account events: each group of
	/// xls.Event (Release, not a carnival day event) runs ProgressPeriod days from the player's
	/// first look; a step is achieved when its progress reaches GoalValue1 (the count the event
	/// list shows). Progress is reported by the handlers of the jobs the event types name
	/// (JDict.ELocalEvent: dungeon clears, units gained ...) through Events.Progress.
	/// </summary>
	public static class Events
	{
		/// <summary>At login: a new day makes the day's attendance reward available again (JAttendInfo starts "taken").</summary>
		public static void NewDay(Account a)
		{
			JAttendInfo att = a.Data.m_jAttendinfo;
			att.m_bIsReward = a.AttendDate.Date == DateTime.Today;
			att.m_sYear = (short)DateTime.Today.Year;
			att.m_sMonth = (short)DateTime.Today.Month;
			att.m_sAttendHero = -1;
			a.Data.m_jReturnAttendinfo.m_bIsReward = a.ReturnAttendDate.Date == DateTime.Today;
		}

		static void AttendReward(Account a, Dictionary<string, string> row, JDropInfo drop, List<JMoneyInfo> money)
		{
			if (row == null)
				return;
			int count = row.Int("RewardCnt");
			int doubleVIP = row.Int("DoubleVIP");
			if (doubleVIP > 0 && a.Data.m_byVIPStep >= doubleVIP)
				count *= 2;
			Rewards.Give(a, (byte)row.Int("RewardType"), (short)row.Int("RewardID"), count, drop, money);
		}

		/// <summary>Attend_REQ -> OnAttend_ACK (JNetClient.5.cs): today's attendance reward.</summary>
		[Handler(EEventID.eAttend_REQ)]
		static JError Attend(Call c)
		{
			JAttendInfo att = c.Data.m_jAttendinfo;
			if (c.Account.AttendDate.Date == DateTime.Today)
				return JError.eFRET_FAILED;
			byte day = (byte)(att.m_byAttendDay + 1);
			Dictionary<string, string> row = Sheets.Find("Attend", "AttendCnt", day.ToString());
			if (row == null)
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			AttendReward(c.Account, row, drop, money);
			att.m_byAttendDay = day;
			att.m_bIsReward = true;
			c.Account.AttendDate = DateTime.Today;

			c.Ack.Put(day).Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>ReturnAttend_REQ -> OnReturnAttend_ACK (JNetClient.7.cs): today's reward of the returning-player attendance (xls.AttendReturn of the account's type).</summary>
		[Handler(EEventID.eReturnAttend_REQ)]
		static JError ReturnAttend(Call c)
		{
			JAttendInfo att = c.Data.m_jReturnAttendinfo;
			if (c.Data.m_nReturnRemainSec <= 0 || c.Account.ReturnAttendDate.Date == DateTime.Today)
				return JError.eFRET_FAILED;
			byte day = (byte)(att.m_byAttendDay + 1);
			Dictionary<string, string> row = null;
			foreach (Dictionary<string, string> r in Sheets.FindAll("AttendReturn", "Type", c.Data.m_byReturnRewardType.ToString()))
				if (r.Int("AttendCnt") == day)
					row = r;
			if (row == null)
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			AttendReward(c.Account, row, drop, money);
			att.m_byAttendDay = day;
			att.m_bIsReward = true;
			c.Account.ReturnAttendDate = DateTime.Today;

			c.Ack.Put(day).Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		// ---- account events ----

		/// <summary>The account's event groups, started (and finished ones dropped) as the table says.</summary>
		static Dictionary<short, JEventAccountInfo> Of(Account a)
		{
			if (a.Events == null)
			{
				a.Events = new Dictionary<short, JEventAccountInfo>();
				int level = Shop.Level(a);
				foreach (Dictionary<string, string> row in Sheets.Rows("Event"))
				{
					if (!row.Bool("Release") || row.Int("CarnivalOpenDay") > 0 || row.Int("LimitLv", 1) > level)
						continue;
					short group = (short)row.Int("GroupID");
					JEventAccountInfo info;
					if (!a.Events.TryGetValue(group, out info))
					{
						info = new JEventAccountInfo();
						info.m_dtStartDate = DateTime.Now;
						info.m_dtFinishDate = DateTime.Now.AddDays(Math.Max(1, row.Int("ProgressPeriod", 1)));
						info.m_byCurStep = 1;
						info.m_bRead = false;
						a.Events[group] = info;
					}
					info.m_listEventInfo.Add(new JEventBaseInfo
					{
						m_sGroupID = group,
						m_byEventType = (byte)row.Int("EventType"),
						m_byStep = (byte)row.Int("Step"),
						m_nValue = 0,
						m_bAchieve = false,
						m_bReward = false,
					});
				}
			}
			List<short> over = new List<short>();
			foreach (KeyValuePair<short, JEventAccountInfo> kv in a.Events)
			{
				kv.Value.m_nFinishReaminTime = (int)(kv.Value.m_dtFinishDate - DateTime.Now).TotalSeconds;
				if (kv.Value.m_nFinishReaminTime <= 0)
					over.Add(kv.Key);
			}
			foreach (short g in over)
				a.Events.Remove(g);
			return a.Events;
		}

		static Dictionary<string, string> Row(short group, byte type, byte step)
		{
			foreach (Dictionary<string, string> row in Sheets.FindAll("Event", "GroupID", group.ToString()))
				if (row.Int("EventType") == type && row.Int("Step") == step)
					return row;
			return null;
		}

		/// <summary>Adds value to every running event step of the type (JDict.ELocalEvent).</summary>
		public static void Progress(Account a, byte eventType, int value)
		{
			foreach (JEventAccountInfo info in Of(a).Values)
				foreach (JEventBaseInfo e in info.m_listEventInfo)
				{
					if (e.m_byEventType != eventType || e.m_bAchieve)
						continue;
					e.m_nValue += value;
					e.m_bAchieve = e.m_nValue >= Row(e.m_sGroupID, e.m_byEventType, e.m_byStep).Int("GoalValue1");
				}
		}

		/// <summary>True while an achieved event step's reward is not taken.</summary>
		public static bool HasReward(Account a)
		{
			foreach (JEventAccountInfo info in Of(a).Values)
				foreach (JEventBaseInfo e in info.m_listEventInfo)
					if (e.m_bAchieve && !e.m_bReward)
						return true;
			return false;
		}

		/// <summary>EventList_REQ -> OnEventList_ACK (JNetClient.5.cs): no game-wide notice events; the account's event groups.</summary>
		[Handler(EEventID.eEventList_REQ)]
		static JError EventList(Call c)
		{
			c.Ack.Put(new List<JEventInfo>()).Put(Of(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>EventRead_REQ -> OnEventRead_ACK (JNetClient.6.cs): the group is read.</summary>
		[Handler(EEventID.eEventRead_REQ)]
		static JError EventRead(Call c)
		{
			short group = 0;
			c.Req.Get(ref group);
			JEventAccountInfo info;
			if (!Of(c.Account).TryGetValue(group, out info))
				return JError.eFRET_FAILED;
			info.m_bRead = true;
			c.Ack.Put(group).Put(true);
			return JError.eFRET_OK;
		}

		/// <summary>EventRewardRecipt_REQ -> OnEventRewardRecipt_ACK (JNetClient.6.cs): an achieved step's rewards (RewardTypeN/IDN/ValueN, SpecialBonusGogi).</summary>
		[Handler(EEventID.eEventRewardRecipt_REQ)]
		static JError EventRewardRecipt(Call c)
		{
			short group = 0;
			byte type = 0, step = 0;
			c.Req.Get(ref group).Get(ref type).Get(ref step);
			JEventAccountInfo info;
			if (!Of(c.Account).TryGetValue(group, out info))
				return JError.eFRET_FAILED;
			JEventBaseInfo e = info.m_listEventInfo.Find(x => x.m_byEventType == type && x.m_byStep == step);
			Dictionary<string, string> row = Row(group, type, step);
			if (e == null || row == null || !e.m_bAchieve || e.m_bReward)
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			for (int i = 1; row.Str("RewardType" + i).Length > 0; i++)
				Rewards.Give(c.Account, (byte)row.Int("RewardType" + i), (short)row.Int("RewardID" + i), row.Int("RewardValue" + i), drop, money);
			Rewards.Give(c.Account, (byte)EMoneyType.eGogi, -1, row.Int("SpecialBonusGogi"), drop, money);
			e.m_bReward = true;

			c.Ack.Put(group).Put(type).Put(step).Put(drop).Put(money);
			return JError.eFRET_OK;
		}
	}
}

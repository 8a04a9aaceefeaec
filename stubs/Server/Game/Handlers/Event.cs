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
		/// <summary>The lucky event's step (xls.LuckyEvent) and the day it belongs to (the steps run once a day).</summary>
		/// <summary>The carnival's steps (xls.Event rows with a CarnivalOpenDay) and its start, at the player's first look.</summary>
		public List<JEventBaseInfo> Carnival;
		public DateTime CarnivalStart;
		public byte LuckyStep = 1;
		public DateTime LuckyDate = DateTime.MinValue;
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
			List<JEventBaseInfo> steps = new List<JEventBaseInfo>();
			foreach (JEventAccountInfo info in Of(a).Values)
				steps.AddRange(info.m_listEventInfo);
			if (Carnival(a) != null)
				steps.AddRange(a.Carnival);
			foreach (JEventBaseInfo e in steps)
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

		/// <summary>EventRewardRecipt_REQ -> OnEventRewardRecipt_ACK (JNetClient.6.cs): an achieved step's (account event or carnival) rewards (RewardTypeN/IDN/ValueN, SpecialBonusGogi).</summary>
		[Handler(EEventID.eEventRewardRecipt_REQ)]
		static JError EventRewardRecipt(Call c)
		{
			short group = 0;
			byte type = 0, step = 0;
			c.Req.Get(ref group).Get(ref type).Get(ref step);
			JEventAccountInfo info;
			List<JEventBaseInfo> steps = Of(c.Account).TryGetValue(group, out info) ? info.m_listEventInfo
				: Carnival(c.Account) != null ? c.Account.Carnival : new List<JEventBaseInfo>();
			JEventBaseInfo e = steps.Find(x => x.m_sGroupID == group && x.m_byEventType == type && x.m_byStep == step);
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

		// ---- lucky event ----

		/// <summary>The one lucky event (the client's Info.nLuckyEventUID), running while xls.LuckyEvent has steps.</summary>
		public const int LUCKY_EVENT_UID = 1;
		static DictLuckyEvent s_lucky;
		static readonly Random s_random = new Random();

		/// <summary>xls.LuckyEvent in the game's own table class, whose RollLuckyEvent draws the win.</summary>
		static DictLuckyEvent Lucky()
		{
			if (s_lucky == null)
			{
				DictLuckyEvent d = new DictLuckyEvent();
				foreach (Dictionary<string, string> row in Sheets.Rows("LuckyEvent"))
				{
					JDictLuckyEventInfo info = new JDictLuckyEventInfo
					{
						m_byStep = (byte)row.Int("Step"),
						m_nCubicMin = row.Int("MinCubic"),
						m_nCubicMax = row.Int("MaxCubic"),
						m_byVIPStep = (byte)row.Int("VipStep"),
						m_nCubicProbility = row.Int("Probility"),
						m_nNoticeCubic = row.Int("NoticeCubic"),
					};
					d.m_dictLuckyEvent[info.m_byStep] = info;
				}
				s_lucky = d;
			}
			return s_lucky;
		}

		/// <summary>The lucky event UID the top bar check reports: -1 when the table has no step.</summary>
		public static int LuckyUID()
		{
			return Lucky().m_dictLuckyEvent.Count > 0 ? LUCKY_EVENT_UID : -1;
		}

		/// <summary>The account's lucky event state: a new day starts the steps again; the day's end closes the run.</summary>
		public static JLuckyEventInfo LuckyInfo(Account a)
		{
			if (a.LuckyDate.Date != DateTime.Today)
			{
				a.LuckyDate = DateTime.Today;
				a.LuckyStep = 1;
			}
			JLuckyEventInfo info = new JLuckyEventInfo();
			info.m_nLuckyEventUID = LuckyUID();
			info.m_nRemainSec = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
			info.m_byCurStep = a.LuckyStep;
			return info;
		}

		/// <summary>LuckyEventGet_REQ -> OnLuckyEventGet_ACK (JNetClient.7.cs): the event's state; the answer opens PopupLuckyEvent.</summary>
		[Handler(EEventID.eLuckyEventGet_REQ)]
		static JError LuckyEventGet(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			if (uid != LuckyUID())
				return JError.eFRET_FAILED;
			c.Ack.Put(LuckyInfo(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>
		/// RollLuckyEvent_REQ -> OnRollLuckyEvent_ACK (JNetClient.7.cs): the current step's roll. The
		/// player stakes the step's MinCubic (what PageLuckyEvent asks to hold) and wins MinCubic plus
		/// DictLuckyEvent.RollLuckyEvent's draw (up to MaxCubic); the step goes on by one (past the
		/// last step the run is complete). The step's VipStep is required.
		/// </summary>
		[Handler(EEventID.eRollLuckyEvent_REQ)]
		static JError RollLuckyEvent(Call c)
		{
			int uid = 0;
			byte step = 0;
			c.Req.Get(ref uid).Get(ref step);
			JLuckyEventInfo info = LuckyInfo(c.Account);
			JDictLuckyEventInfo row = Lucky().GetEventInfo(step);
			if (uid != info.m_nLuckyEventUID || step != info.m_byCurStep || row == null
				|| c.Data.m_byVIPStep < row.m_byVIPStep || c.Data.m_nCubic < row.m_nCubicMin)
				return JError.eFRET_FAILED;
			int win = row.m_nCubicMin + Lucky().RollLuckyEvent(s_random, step);
			c.Data.m_nCubic += win - row.m_nCubicMin;
			c.Account.LuckyStep = (byte)(step + 1);
			info.m_byCurStep = c.Account.LuckyStep;

			c.Ack.Put((byte)0).Put(win).Put(c.Data.m_nCubic).Put(info);
			return JError.eFRET_OK;
		}

		// ---- carnival ----

		/// <summary>
		/// The carnival (PopupDailyEventList): the first xls.Event group whose rows have a
		/// CarnivalOpenDay, started at the player's first look; day n of its run opens the rows of
		/// CarnivalOpenDay n; it ends (rewards included) after the group's ProgressPeriod days. Null
		/// when the table has no carnival or the account's run is over.
		/// </summary>
		public static JEventCarnivalInfo Carnival(Account a)
		{
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			int lastDay = 0;
			foreach (Dictionary<string, string> row in Sheets.Rows("Event"))
				if (row.Bool("Release") && row.Int("CarnivalOpenDay") > 0 && (rows.Count == 0 || row.Int("GroupID") == rows[0].Int("GroupID")))
				{
					rows.Add(row);
					lastDay = Math.Max(lastDay, row.Int("CarnivalOpenDay"));
				}
			if (rows.Count == 0)
				return null;
			if (a.Carnival == null)
			{
				a.CarnivalStart = DateTime.Now;
				a.Carnival = new List<JEventBaseInfo>();
				foreach (Dictionary<string, string> row in rows)
					a.Carnival.Add(new JEventBaseInfo
					{
						m_sGroupID = (short)row.Int("GroupID"),
						m_byEventType = (byte)row.Int("EventType"),
						m_byStep = (byte)row.Int("Step"),
					});
			}
			JEventCarnivalInfo info = new JEventCarnivalInfo();
			info.m_listEventInfo = a.Carnival;
			info.m_byLastDay = (byte)Math.Min(lastDay, (DateTime.Today - a.CarnivalStart.Date).Days + 1);
			info.m_nFinishReaminTime = (int)(a.CarnivalStart.AddDays(Math.Max(1, rows[0].Int("ProgressPeriod", 1))) - DateTime.Now).TotalSeconds;
			info.m_nReceiptRemainTime = info.m_nFinishReaminTime;
			return info.m_nFinishReaminTime > 0 ? info : null;
		}

		/// <summary>True while an achieved carnival step's reward is not taken.</summary>
		public static bool HasCarnivalReward(Account a)
		{
			return Carnival(a) != null && a.Carnival.Exists(e => e.m_bAchieve && !e.m_bReward);
		}

		/// <summary>EventCarnival_REQ -> OnEventCarnival_ACK (JNetClient.6.cs): the carnival; the answer opens PopupDailyEventList.</summary>
		[Handler(EEventID.eEventCarnival_REQ)]
		static JError EventCarnival(Call c)
		{
			JEventCarnivalInfo info = Carnival(c.Account);
			if (info == null)
				return JError.eFRET_FAILED;
			c.Ack.Put(info);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: attendance and the account events of the event list.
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
		/// <summary>When the account was first seen and last logged in; the start of its return run; the days it logged in on.</summary>
		public DateTime Since, LastLogin, ReturnStart = DateTime.MinValue;
		public int ConnectDays;
		/// <summary>The micro-charge event: its start (first look), the cubic spent since the account began, the boxes opened.</summary>
		public DateTime MicroStart;
		public int MicroAccrue, MicroTimes;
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
		/// <summary>
		/// Days a new account counts as made and last seen before its first login (setting AWAY_DAYS,
		/// default 0): the in-memory accounts have no history, so a returning player or a carnival
		/// in its later days is played with it.
		/// </summary>
		public static int AwayDays = Convert.ToInt32(Environment.GetEnvironmentVariable("AWAY_DAYS") ?? "0");

		/// <summary>
		/// At login: a new day makes the day's attendance reward available again (JAttendInfo starts
		/// "taken") and counts a day of connection (achievement eGame_connect_acc_count, the seven-day
		/// steps); a player away AttendReturnUserRequireDay1 (2, 3) days or more starts a return run
		/// of reward type 1 (2, 3) lasting AttendReturnLimitDay days (xls.StaticInfo).
		/// </summary>
		public static void NewDay(Call c)
		{
			Account a = c.Account;
			if (a.Since == default(DateTime))
				a.Since = a.LastLogin = DateTime.Now.AddDays(-AwayDays);
			int away = (int)(DateTime.Now - a.LastLogin).TotalDays;
			if (away >= Units.Static("AttendReturnUserRequireDay1", 15))
			{
				a.ReturnStart = DateTime.Now;
				a.ReturnAttendDate = DateTime.MinValue;
				a.Data.m_jReturnAttendinfo.m_byAttendDay = 0;
				a.Data.m_byReturnRewardType = (byte)(away >= Units.Static("AttendReturnUserRequireDay3", 60) ? 3 : away >= Units.Static("AttendReturnUserRequireDay2", 30) ? 2 : 1);
			}
			a.Data.m_nReturnRemainSec = Math.Max(0, (int)(a.ReturnStart.AddDays(Units.Static("AttendReturnLimitDay", 35)) - DateTime.Now).TotalSeconds);
			if (a.ConnectDays == 0 || a.LastLogin < Ranking.DayStart)
			{
				a.ConnectDays++;
				Quests.Achieve(c, (short)EAchieveType.eGame_connect_acc_count, 1);
				Progress(a, (byte)ELocalEvent.eSevenDay, row => a.ConnectDays >= row.Int("GoalValue1") ? 1 : 0);
			}
			a.LastLogin = DateTime.Now;

			JAttendInfo att = a.Data.m_jAttendinfo;
			att.m_bIsReward = a.AttendDate == Ranking.DayStart;
			att.m_sYear = (short)DateTime.Today.Year;
			att.m_sMonth = (short)DateTime.Today.Month;
			att.m_sAttendHero = -1;
			a.Data.m_jReturnAttendinfo.m_bIsReward = a.ReturnAttendDate == Ranking.DayStart;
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

		/// <summary>Attend_REQ -> OnAttend_ACK (JNetClient.MineShopAcks.cs): today's attendance reward.</summary>
		[Handler(EEventID.eAttend_REQ)]
		static JError Attend(Call c)
		{
			JAttendInfo att = c.Data.m_jAttendinfo;
			if (c.Account.AttendDate == Ranking.DayStart)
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
			c.Account.AttendDate = Ranking.DayStart;

			c.Ack.Put(day).Put(drop).Put(money);
			return JError.eFRET_OK;
		}

		/// <summary>ReturnAttend_REQ -> OnReturnAttend_ACK (JNetClient.TowerAcks.cs): today's reward of the returning-player attendance (xls.AttendReturn of the account's type).</summary>
		[Handler(EEventID.eReturnAttend_REQ)]
		static JError ReturnAttend(Call c)
		{
			JAttendInfo att = c.Data.m_jReturnAttendinfo;
			if (c.Data.m_nReturnRemainSec <= 0 || c.Account.ReturnAttendDate == Ranking.DayStart)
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
			c.Account.ReturnAttendDate = Ranking.DayStart;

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

		/// <summary>A value reached for every running event step of the type (JDict.ELocalEvent): a dungeon, a league, a count.</summary>
		public static void Progress(Account a, byte eventType, int value)
		{
			Progress(a, eventType, row => value);
		}

		/// <summary>
		/// The value each running step of the type (account event or carnival) has reached, from its
		/// row; a step keeps its highest. It is achieved at its goal: GoalValue1 (what
		/// EventListInnerElt shows), 1 for the types done at once (an elite boss or a unit defeated,
		/// a notice, a day of the seven).
		/// </summary>
		public static void Progress(Account a, byte eventType, Func<Dictionary<string, string>, int> value)
		{
			List<JEventBaseInfo> steps = new List<JEventBaseInfo>();
			foreach (JEventAccountInfo info in Of(a).Values)
				steps.AddRange(info.m_listEventInfo);
			if (Carnival(a) != null)
				steps.AddRange(a.Carnival);
			bool once = eventType <= (byte)ELocalEvent.eUnitDefeat || eventType == (byte)ELocalEvent.eLocalNotice || eventType == (byte)ELocalEvent.eSevenDay;
			foreach (JEventBaseInfo e in steps)
			{
				if (e.m_byEventType != eventType || e.m_bAchieve)
					continue;
				Dictionary<string, string> row = Row(e.m_sGroupID, e.m_byEventType, e.m_byStep);
				e.m_nValue = Math.Max(e.m_nValue, value(row));
				e.m_bAchieve = e.m_nValue >= (once ? 1 : row.Int("GoalValue1"));
			}
		}

		/// <summary>The seven-day connection group (PageEventList.ACCRUE_CONNECT_GROUP_ID), opened from its own top bar button.</summary>
		public const short ACCRUE_CONNECT_GROUP = 6;

		/// <summary>True while an achieved event step's reward is not taken (of the seven-day group, or of the others).</summary>
		public static bool HasReward(Account a, bool accrueConnect = false)
		{
			foreach (KeyValuePair<short, JEventAccountInfo> kv in Of(a))
				foreach (JEventBaseInfo e in kv.Value.m_listEventInfo)
					if ((kv.Key == ACCRUE_CONNECT_GROUP) == accrueConnect && e.m_bAchieve && !e.m_bReward)
						return true;
			return false;
		}

		/// <summary>True while the seven-day group runs.</summary>
		public static bool AccrueConnectOpen(Account a)
		{
			return Of(a).ContainsKey(ACCRUE_CONNECT_GROUP);
		}

		/// <summary>True when every account event but the seven-day one was read.</summary>
		public static bool AllRead(Account a)
		{
			foreach (KeyValuePair<short, JEventAccountInfo> kv in Of(a))
				if (kv.Key != ACCRUE_CONNECT_GROUP && !kv.Value.m_bRead)
					return false;
			return true;
		}

		/// <summary>EventList_REQ -> OnEventList_ACK (JNetClient.MineShopAcks.cs): no game-wide notice events; the account's event groups.</summary>
		[Handler(EEventID.eEventList_REQ)]
		static JError EventList(Call c)
		{
			c.Ack.Put(new List<JEventInfo>()).Put(Of(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>EventRead_REQ -> OnEventRead_ACK (JNetClient.ChargeBossAcks.cs): the group is read.</summary>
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

		/// <summary>EventRewardRecipt_REQ -> OnEventRewardRecipt_ACK (JNetClient.ChargeBossAcks.cs): an achieved step's (account event or carnival) rewards (RewardTypeN/IDN/ValueN, SpecialBonusGogi).</summary>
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
			if (a.LuckyDate != Ranking.DayStart)
			{
				a.LuckyDate = Ranking.DayStart;
				a.LuckyStep = 1;
			}
			JLuckyEventInfo info = new JLuckyEventInfo();
			info.m_nLuckyEventUID = LuckyUID();
			info.m_nRemainSec = Dimension.SecondsToMidnight() - 1;
			info.m_byCurStep = a.LuckyStep;
			return info;
		}

		/// <summary>LuckyEventGet_REQ -> OnLuckyEventGet_ACK (JNetClient.TowerAcks.cs): the event's state; the answer opens PopupLuckyEvent.</summary>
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
		/// RollLuckyEvent_REQ -> OnRollLuckyEvent_ACK (JNetClient.TowerAcks.cs): the current step's roll. The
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
		/// CarnivalOpenDay, started when the account was first seen; day n of its run opens the rows
		/// of CarnivalOpenDay n; it ends (rewards included) after the group's ProgressPeriod days. Null
		/// when the table has no carnival or the account's run is over. Its completion reward
		/// (EEventType.eEvtRelayAllClear rows, PopupCarnivalReward) can be taken once the last day is
		/// over (the receipt time): the last such row whose GoalValue2 is below the percentage of the
		/// other steps achieved, one of them only.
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
				a.CarnivalStart = a.Since;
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
			info.m_nReceiptRemainTime = (int)(a.CarnivalStart.Date.AddDays(lastDay) - DateTime.Now).TotalSeconds;
			List<JEventBaseInfo> steps = a.Carnival.FindAll(e => e.m_byEventType != (byte)EEventType.eEvtRelayAllClear);
			int percent = (int)(steps.FindAll(e => e.m_bAchieve || e.m_bReward).Count * 100f / Math.Max(1, steps.Count));
			List<JEventBaseInfo> all = a.Carnival.FindAll(e => e.m_byEventType == (byte)EEventType.eEvtRelayAllClear);
			JEventBaseInfo best = all.FindLast(e => Row(e.m_sGroupID, e.m_byEventType, e.m_byStep).Int("GoalValue2") < percent);
			foreach (JEventBaseInfo e in all)
				e.m_bAchieve = e == best && info.m_nReceiptRemainTime <= 0 && !all.Exists(x => x.m_bReward);
			return info.m_nFinishReaminTime > 0 ? info : null;
		}

		/// <summary>True while an achieved carnival step's reward is not taken.</summary>
		public static bool HasCarnivalReward(Account a)
		{
			return Carnival(a) != null && a.Carnival.Exists(e => e.m_bAchieve && !e.m_bReward);
		}

		/// <summary>EventCarnival_REQ -> OnEventCarnival_ACK (JNetClient.ChargeBossAcks.cs): the carnival; the answer opens PopupDailyEventList.</summary>
		[Handler(EEventID.eEventCarnival_REQ)]
		static JError EventCarnival(Call c)
		{
			JEventCarnivalInfo info = Carnival(c.Account);
			if (info == null)
				return JError.eFRET_FAILED;
			c.Ack.Put(info);
			return JError.eFRET_OK;
		}

		// ---- roulette ----

		/// <summary>RouletteAccountPoint_REQ -> OnRouletteAccountPoint_ACK (JNetClient.ForestFriendAcks.cs): the account's roulette points; the answer opens PopupRoulette.</summary>
		[Handler(EEventID.eRouletteAccountPoint_REQ)]
		static JError RouletteAccountPoint(Call c)
		{
			c.Ack.Put(c.Account.RoulettePoint);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// RoulettePull_REQ -> OnRoulettePull_ACK: a spin costs RouletteCost points and gives one
		/// pull of the RouletteRandomBoxID box (xls.StaticInfo), whose rewards are the wheel's slots.
		/// </summary>
		[Handler(EEventID.eRoulettePull_REQ)]
		static JError RoulettePull(Call c)
		{
			int cost = Units.Static("RouletteCost", 100);
			if (c.Account.RoulettePoint < cost)
				return JError.eFRET_FAILED;
			c.Account.RoulettePoint -= cost;
			JDropInfo drop = new JDropInfo();
			BattleRewards.OpenRandomBox(c.Account, (short)Units.Static("RouletteRandomBoxID", 549), drop, null);
			c.Ack.Put(c.Account.RoulettePoint).Put(drop);
			return JError.eFRET_OK;
		}

		// ---- micro-charge (buy cubic repeat) ----

		/// <summary>
		/// The micro-charge event (PopupEventBuyCubicRepeat) of xls.MicroChargeEvent: it runs Days
		/// days from the player's first look; each Cost of cubic spent opens one RandomBoxID box,
		/// whose rewards are its products; every tenth box is a jackpot (twice the box) with
		/// JackpotProb percent. Null when the table has none or the run is over.
		/// </summary>
		static JMicroChargeEventInfo MicroCharge(Account a)
		{
			Dictionary<string, string> row = Sheets.Find("MicroChargeEvent", "EventUID", "1");
			if (row == null)
				return null;
			if (a.MicroStart == default(DateTime))
			{
				a.MicroStart = DateTime.Now;
				a.MicroAccrue = 0;
			}
			JMicroChargeEventInfo info = new JMicroChargeEventInfo
			{
				m_nEventUID = row.Int("EventUID"),
				m_nRemainSec = (int)(a.MicroStart.AddDays(row.Int("Days", 1)) - DateTime.Now).TotalSeconds,
				m_fJackpotProb = row.Int("JackpotProb") / 100f,
				m_nCost = Math.Max(1, row.Int("Cost")),
				m_nTimes = a.MicroTimes,
				m_nAccrueCubic = a.MicroAccrue,
			};
			Dictionary<string, string> box = Sheets.Find("RandomBox", "RandomBoxID", row.Str("RandomBoxID"));
			for (int n = 1; box != null && box.Str("RewardType_" + n).Length > 0; n++)
				info.m_listProduct.Add(new JMicroChargeProductInfo { m_byProductType = (byte)box.Int("RewardType_" + n), m_sProductID = (short)box.Int("RewardID_" + n), m_nProductValue = box.Int("MaxCnt_" + n, 1) });
			return info.m_nRemainSec > 0 ? info : null;
		}

		/// <summary>The running micro-charge event's UID for the top bar check, else -1.</summary>
		public static int MicroChargeUID(Account a)
		{
			JMicroChargeEventInfo info = MicroCharge(a);
			return info != null ? info.m_nEventUID : -1;
		}

		/// <summary>MicroChargeEventGet_REQ (int uid) -> OnMicroChargeEventGet_ACK (JNetClient.ForestFriendAcks.cs): the event; the answer opens PopupEventBuyCubicRepeat.</summary>
		[Handler(EEventID.eMicroChargeEventGet_REQ)]
		static JError MicroChargeEventGet(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JMicroChargeEventInfo info = MicroCharge(c.Account);
			if (info == null || info.m_nEventUID != uid)
				return JError.eFRET_FAILED;
			c.Ack.Put(info);
			return JError.eFRET_OK;
		}

		/// <summary>RollMicroChargeEvent_REQ (int uid) -> OnRollMicroChargeEvent_ACK: one box of the cubic spent (see MicroCharge).</summary>
		[Handler(EEventID.eRollMicroChargeEvent_REQ)]
		static JError RollMicroChargeEvent(Call c)
		{
			int uid = 0;
			c.Req.Get(ref uid);
			JMicroChargeEventInfo info = MicroCharge(c.Account);
			if (info == null || info.m_nEventUID != uid || info.m_nRemainTimes < 1)
				return JError.eFRET_FAILED;
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			short box = (short)Sheets.Find("MicroChargeEvent", "EventUID", "1").Int("RandomBoxID");
			bool jackpot = info.m_nTimes % 10 == 9 && s_random.NextDouble() < info.m_fJackpotProb;
			for (int i = jackpot ? 2 : 1; i > 0; i--)
				BattleRewards.OpenRandomBox(c.Account, box, drop, money);
			info.m_nTimes = ++c.Account.MicroTimes;
			c.Ack.Put(info).Put(drop).Put(money);
			return JError.eFRET_OK;
		}
	}
}

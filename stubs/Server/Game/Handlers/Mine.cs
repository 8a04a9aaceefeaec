// Stand-in for the game server: dwarven mine (gathering and robbing) requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The account's gathering teams by mine UID.</summary>
		public Dictionary<long, Mine.Team> MineTeams = new Dictionary<long, Mine.Team>();
		/// <summary>Robberies of this account's mines and by it, newest last (PopupGatherRobHistory).</summary>
		public List<JMineRobHistory> MineHistory = new List<JMineRobHistory>();
		/// <summary>The team the last MineRobSearch found (null = none; UID 0 = a bot's).</summary>
		public Mine.Team MineRobTarget;
		/// <summary>When the next mine candle comes back (one per CandleMinutes while below the maximum).</summary>
		public DateTime MineCandleAt;
	}

	/// <summary>
	/// Rules: a team of up to three units gathers gold (type 0) or exp potions (type 1, consume item
	/// MineExpItemID) from the time it is set; each MineGoldRecTime / MineExpRecTime minutes add
	/// battle score x MineGoldRecRate / MineExpRecRate, up to 12 hours of gain (DictMgrCommon
	/// Mine_GainPerHour / Mine_MaxGain). A harvest pays the points and the cubic of the whole hours
	/// gathered (xls.MineGatherRewardCubic, capped at its last hour) and starts the team again. A
	/// unit's battle score here is level x 10 x grade + 4 per skill level (the server's rule; the
	/// client only shows it). Robbing: a search costs the account level's gold
	/// (xls.MineRobSearchCost) and finds another account's gathering team with points (else a bot
	/// team); the attack takes 2 candles; a won attack takes MineRobRate of the target's points. The
	/// robbed account's history gets the fight (its candle comes back when it defended).
	/// </summary>
	public static class Mine
	{
		public class Team
		{
			public JMineGatherInfo Info = new JMineGatherInfo();
			public DateTime Start = DateTime.Now;
			/// <summary>The owner (null for a bot's team).</summary>
			public Account Owner;
			public List<JUnitInfo> Units = new List<JUnitInfo>();
		}

		public const int RobCandles = 2;
		public const short MaxCandles = 10;		// Info.MAX_CANDLE_COUNT
		public const int CandleMinutes = 60;	// Info.sVIPCandleRecTime
		const int MaxHours = 12;

		static readonly Dictionary<long, List<byte>> s_replays = new Dictionary<long, List<byte>>();
		static readonly Dictionary<long, DateTime> s_robTimes = new Dictionary<long, DateTime>();
		static long s_nextUID = 1;

		static float StaticF(string type, float def)
		{
			Dictionary<string, string> row = Sheets.Find("StaticInfo", "Type", type);
			float v;
			if (row != null && float.TryParse(row.Str("Value"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
				return v;
			return def;
		}

		public static int UnitScore(JUnitInfo u)
		{
			int score = Units.UnitLevel(u.m_nUnitExp) * 10 * Math.Max(1, (int)(byte)u.m_byUnitGrade);
			foreach (UtilSys.JByte lv in u.m_listSkillLv)
				score += 4 * (byte)lv;
			return score;
		}

		/// <summary>The points a team holds now (int part of ticks x score x rate, at most 12 hours' worth).</summary>
		public static int Points(Team t, DateTime now)
		{
			bool exp = t.Info.m_byType == 1;
			int recMin = Math.Max(1, Units.Static(exp ? "MineExpRecTime" : "MineGoldRecTime", 30));
			float rate = StaticF(exp ? "MineExpRecRate" : "MineGoldRecRate", exp ? 0.01f : 1.5f);
			double minutes = Math.Max(0, (now - t.Start).TotalMinutes);
			float perTick = t.Info.m_nTotalBattleScore * rate;
			float max = t.Info.m_nTotalBattleScore * (60 / recMin) * rate * MaxHours;
			return (int)Math.Min(max, Math.Floor(minutes / recMin) * perTick);
		}

		static void Refresh(Team t)
		{
			t.Info.m_nGetPoint = Points(t, DateTime.Now) - Taken(t);
			if (t.Info.m_nGetPoint < 0)
				t.Info.m_nGetPoint = 0;
		}

		// Points already robbed from a team since it started.
		static readonly Dictionary<Team, int> s_taken = new Dictionary<Team, int>();
		static int Taken(Team t)
		{
			int n;
			return s_taken.TryGetValue(t, out n) ? n : 0;
		}

		/// <summary>Candles come back one per CandleMinutes up to MaxCandles.</summary>
		static void RefreshCandles(Account a)
		{
			JAccountInfo d = a.Data;
			DateTime now = DateTime.Now;
			if (d.m_sCandleCnt >= MaxCandles || a.MineCandleAt == default(DateTime))
			{
				a.MineCandleAt = now.AddMinutes(CandleMinutes);
				return;
			}
			while (d.m_sCandleCnt < MaxCandles && now >= a.MineCandleAt)
			{
				d.m_sCandleCnt++;
				a.MineCandleAt = a.MineCandleAt.AddMinutes(CandleMinutes);
			}
		}

		/// <summary>At login: the candles brought up to now and the seconds to the next one (m_nCandleRemainSec, which the client counts down).</summary>
		public static void CandleTimer(Account a)
		{
			RefreshCandles(a);
			a.Data.m_nCandleRemainSec = Math.Max(0, (int)(a.MineCandleAt - DateTime.Now).TotalSeconds);
		}

		static Dictionary<long, JMineGatherInfo> State(Account a)
		{
			Dictionary<long, JMineGatherInfo> dict = new Dictionary<long, JMineGatherInfo>();
			foreach (Team t in a.MineTeams.Values)
			{
				Refresh(t);
				dict[t.Info.m_nMineUID] = t.Info;
			}
			return dict;
		}

		static bool CandleWaiting(Account a)
		{
			foreach (JMineRobHistory h in a.MineHistory)
				if (h.m_bWin && !h.m_bIsGetCandle)
					return true;
			return false;
		}

		/// <summary>MineGatherStateGet_REQ -> OnMineGatherStateGet_ACK (JNetClient.ArenaGuildAcks.cs): the teams and whether a defended robbery's candle waits.</summary>
		[Handler(EEventID.eMineGatherStateGet_REQ)]
		static JError MineGatherStateGet(Call c)
		{
			RefreshCandles(c.Account);
			c.Ack.Put(State(c.Account)).Put(CandleWaiting(c.Account));
			return JError.eFRET_OK;
		}

		/// <summary>
		/// MineGatherChangeUnit_REQ (mine UID or -1 for a new team, type, the three seats' unit UIDs) ->
		/// OnMineGatherChangeUnit_ACK: the team as it starts gathering now. A new team needs a free
		/// mine (StaticInfo MineInitCount); a unit may gather in one team only.
		/// </summary>
		[Handler(EEventID.eMineGatherChangeUnit_REQ)]
		static JError MineGatherChangeUnit(Call c)
		{
			long mineUID = -1;
			byte type = 0;
			List<long> units = new List<long>();
			c.Req.Get(ref mineUID).Get(ref type).Get(ref units);

			Account a = c.Account;
			Team t;
			if (mineUID == -1)
			{
				if (a.MineTeams.Count >= Units.Static("MineInitCount", 1))
					return JError.eFRET_FAILED;
				t = new Team { Owner = a };
				t.Info.m_nMineUID = s_nextUID++;
			}
			else if (!a.MineTeams.TryGetValue(mineUID, out t))
				return JError.eFRET_FAILED;

			// The client sends its three party seats, -1 for an empty one (PartyList.GetPartyAsList(true)),
			// and shows the team's seats from this list as it is.
			if (units.Count > 3 || !units.Exists(x => x != -1))
				return JError.eFRET_FAILED;
			t.Units.Clear();
			int score = 0;
			foreach (long uid in units)
			{
				if (uid == -1)
					continue;
				JUnitInfo u;
				if (!c.Data.m_dictUnit.TryGetValue(uid, out u))
					return JError.eFRET_FAILED;
				foreach (Team other in a.MineTeams.Values)
					if (other != t && other.Info.m_listUnitUID.Contains(uid))
						return JError.eFRET_FAILED;
				t.Units.Add(u);
				score += UnitScore(u);
			}

			t.Info.m_listUnitUID = new List<long>(units);
			t.Info.m_byType = type;
			t.Info.m_nTotalBattleScore = score;
			t.Info.m_nGetPoint = 0;
			t.Start = DateTime.Now;
			s_taken.Remove(t);
			a.MineTeams[t.Info.m_nMineUID] = t;

			c.Ack.Put(t.Info);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// MineGatherHarvest_REQ (mine UID) -> OnMineGatherHarvest_ACK: mine UID, points paid, gold
		/// total, the exp potions added (UID -1 = gold was paid), cubic paid, cubic total.
		/// </summary>
		[Handler(EEventID.eMineGatherHarvest_REQ)]
		static JError MineGatherHarvest(Call c)
		{
			long mineUID = -1;
			c.Req.Get(ref mineUID);

			Account a = c.Account;
			Team t;
			if (!a.MineTeams.TryGetValue(mineUID, out t))
				return JError.eFRET_FAILED;
			Refresh(t);
			int points = t.Info.m_nGetPoint;
			if (points <= 0)
				return JError.eFRET_FAILED;

			JConsumeItemInfo item = new JConsumeItemInfo();
			JDropInfo drop = new JDropInfo();
			if (t.Info.m_byType == 0)
				Rewards.Give(a, (byte)EMoneyType.eGold, -1, points, drop, null);
			else
			{
				Rewards.Give(a, (byte)EMoneyType.eConsumeItem, (short)Units.Static("MineExpItemID", 2), points, drop, null);
				item = drop.m_listConsumeItemInfo[0];
			}

			int cubic = GatherCubic((int)(DateTime.Now - t.Start).TotalHours);
			Rewards.Give(a, (byte)EMoneyType.eCubic, -1, cubic, drop, null);

			t.Start = DateTime.Now;
			t.Info.m_nGetPoint = 0;
			s_taken.Remove(t);

			c.Ack.Put(mineUID).Put(points).Put(c.Data.m_nGold).Put(item).Put(cubic).Put(c.Data.m_nCubic);
			Progress.Play(c, JClass.EContentType.eMine, JDict.EQuestGoalType.eDaily_mine_harvest_count);
			return JError.eFRET_OK;
		}

		/// <summary>DictMine.GetGatherRewardCubic: the row of the whole hours gathered, capped at the last hour listed.</summary>
		static int GatherCubic(int hours)
		{
			if (hours <= 0)
				return 0;
			int maxHour = MaxHours;
			foreach (Dictionary<string, string> row in Sheets.Rows("MineGatherRewardCubic"))
				maxHour = Math.Max(maxHour, row.Int("TimeHour"));
			hours = Math.Min(hours, maxHour);
			Dictionary<string, string> r = Sheets.Find("MineGatherRewardCubic", "TimeHour", hours.ToString());
			return r != null ? r.Int("RewardCubic") : 0;
		}

		static int SearchCost(Account a)
		{
			Dictionary<string, string> row = Sheets.Find("MineRobSearchCost", "Lv", Units.AccountLevel(a).ToString());
			return row != null ? row.Int("Cost") : 0;
		}

		/// <summary>A bot's team of the heroes 1, 2, 3 at the searcher's level, holding half a day's gold (unit UIDs -2..-4: -1 is an empty seat).</summary>
		static Team Bot(Account a)
		{
			Team t = new Team();
			t.Info.m_nMineUID = 0;
			t.Info.m_byType = 0;
			int exp = Units.TotalExp("UnitLevel", Units.AccountLevel(a) - 1);
			for (short id = 1; id <= 3; id++)
			{
				JUnitInfo u = new JUnitInfo { m_nUnitUID = -1 - id, m_sUnitID = id, m_nUnitExp = exp };
				u.m_listSkillLv.Add((byte)1);
				t.Units.Add(u);
				t.Info.m_listUnitUID.Add(u.m_nUnitUID);
				t.Info.m_nTotalBattleScore += UnitScore(u);
			}
			t.Start = DateTime.Now.AddHours(-MaxHours / 2);
			Refresh(t);
			return t;
		}

		/// <summary>
		/// MineRobSearch_REQ -> OnMineRobSearch_ACK: the target team, its units, the gold total
		/// after the search cost, the target's nick.
		/// </summary>
		[Handler(EEventID.eMineRobSearch_REQ)]
		static JError MineRobSearch(Call c)
		{
			Account a = c.Account;
			int cost = SearchCost(a);
			if (c.Data.m_nGold < cost)
				return JError.eFRET_FAILED;
			c.Data.m_nGold -= cost;

			Team target = null;
			foreach (Account o in Accounts.All)
			{
				if (o == a)
					continue;
				foreach (Team t in o.MineTeams.Values)
				{
					Refresh(t);
					if (t.Info.m_nGetPoint > 0 && (target == null || t.Info.m_nGetPoint > target.Info.m_nGetPoint))
						target = t;
				}
			}
			if (target == null)
				target = Bot(a);
			a.MineRobTarget = target;

			List<JUnitMinInfo> units = new List<JUnitMinInfo>();
			foreach (JUnitInfo u in target.Units)
				units.Add(new JUnitMinInfo { m_nUnitUID = u.m_nUnitUID, m_sUnitID = u.m_sUnitID, m_nUnitExp = u.m_nUnitExp, m_byUnitGrade = u.m_byUnitGrade, m_byUpgStep = u.m_byUpgStep, m_byAwakenGrade = u.m_byAwakenGrade });
			string nick = target.Owner != null ? target.Owner.Nick : "Bot";
			c.Ack.Put(target.Info).Put(units).Put(c.Data.m_nGold).Put(nick);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// MineRobStart_REQ -> OnMineRobStart_ACK: the target's mine UID, its units, the candles left
		/// (2 taken), the target's guild skill, account skills, unit scores and spirits.
		/// </summary>
		[Handler(EEventID.eMineRobStart_REQ)]
		static JError MineRobStart(Call c)
		{
			Account a = c.Account;
			Team target = a.MineRobTarget;
			if (target == null)
				return JError.eFRET_FAILED;
			RefreshCandles(a);
			if (c.Data.m_sCandleCnt < RobCandles)
				return JError.eFRET_FAILED;
			c.Data.m_sCandleCnt -= RobCandles;

			JAccountInfo o = target.Owner != null ? target.Owner.Data : null;
			Dictionary<short, float> scores = new Dictionary<short, float>();
			foreach (JUnitInfo u in target.Units)
				scores[u.m_sUnitID] = UnitScore(u);
			c.Ack.Put(target.Info.m_nMineUID).Put(target.Units).Put(c.Data.m_sCandleCnt)
				.Put(o != null ? o.m_jGuildSkillInfo : new JGuildSkillInfo())
				.Put(o != null ? o.m_dictAccountSkill : new Dictionary<UtilSys.JShort, UtilSys.JByte>())
				.Put(scores)
				.Put(new Dictionary<long, JSpiritInfo>());
			return JError.eFRET_OK;
		}

		/// <summary>
		/// MineRobFinish_REQ (won, replay) -> OnMineRobFinish_ACK: won, points taken, the new gold
		/// total (the client stores this third field as gold), the exp potions taken (ID -1 = gold),
		/// candles, cubic (none), cubic total. The target's history gets the fight and its replay.
		/// </summary>
		[Handler(EEventID.eMineRobFinish_REQ)]
		static JError MineRobFinish(Call c)
		{
			bool win = false;
			List<byte> replay = new List<byte>();
			c.Req.Get(ref win).Get(ref replay);

			Account a = c.Account;
			Team target = a.MineRobTarget;
			if (target == null)
				return JError.eFRET_FAILED;
			a.MineRobTarget = null;

			int taken = 0;
			JConsumeItemInfo item = new JConsumeItemInfo();
			if (win)
			{
				Refresh(target);
				taken = (int)Math.Ceiling(target.Info.m_nGetPoint * StaticF("MineRobRate", 0.1f));
				JDropInfo drop = new JDropInfo();
				if (target.Info.m_byType == 0)
					Rewards.Give(a, (byte)EMoneyType.eGold, -1, taken, drop, null);
				else if (taken > 0)
				{
					Rewards.Give(a, (byte)EMoneyType.eConsumeItem, (short)Units.Static("MineExpItemID", 2), taken, drop, null);
					item = drop.m_listConsumeItemInfo[0];
				}
				s_taken[target] = Taken(target) + taken;
				Refresh(target);
			}

			if (target.Owner != null)
			{
				JMineRobHistory h = new JMineRobHistory();
				h.m_nUID = s_nextUID++;
				h.m_strNick = a.Nick;
				h.m_sUnitID = c.Data.m_sUnitID;
				h.m_byType = target.Info.m_byType;
				h.m_nGetPoint = taken;
				h.m_bWin = !win;
				h.m_nLastRegTime = 0;
				h.m_bIsReplay = replay.Count > 0;
				target.Owner.MineHistory.Add(h);
				s_robTimes[h.m_nUID] = DateTime.Now;
				if (replay.Count > 0)
					s_replays[h.m_nUID] = replay;
			}

			c.Ack.Put(win).Put(taken).Put(c.Data.m_nGold).Put(item).Put(c.Data.m_sCandleCnt).Put(0).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}

		/// <summary>MineRobHistoryGet_REQ -> OnMineRobHistoryGet_ACK: the robberies of the account's mines (hours since each in m_nLastRegTime).</summary>
		[Handler(EEventID.eMineRobHistoryGet_REQ)]
		static JError MineRobHistoryGet(Call c)
		{
			foreach (JMineRobHistory h in c.Account.MineHistory)
			{
				DateTime at;
				if (s_robTimes.TryGetValue(h.m_nUID, out at))
					h.m_nLastRegTime = (int)(DateTime.Now - at).TotalHours;
			}
			c.Ack.Put(c.Account.MineHistory);
			return JError.eFRET_OK;
		}

		/// <summary>MineRobCandleGet_REQ (history UID) -> OnMineRobCandleGet_ACK: the history UID and the candles after one comes back for a defended robbery.</summary>
		[Handler(EEventID.eMineRobCandleGet_REQ)]
		static JError MineRobCandleGet(Call c)
		{
			long uid = -1;
			c.Req.Get(ref uid);
			JMineRobHistory h = c.Account.MineHistory.Find(x => x.m_nUID == uid);
			if (h == null || !h.m_bWin || h.m_bIsGetCandle)
				return JError.eFRET_FAILED;
			h.m_bIsGetCandle = true;
			if (c.Data.m_sCandleCnt < MaxCandles)
				c.Data.m_sCandleCnt++;
			c.Ack.Put(uid).Put(c.Data.m_sCandleCnt);
			return JError.eFRET_OK;
		}

		/// <summary>MineRobReplayGet_REQ (history UID) -> OnMineRobReplayGet_ACK: the fight's battle log.</summary>
		[Handler(EEventID.eMineRobReplayGet_REQ)]
		static JError MineRobReplayGet(Call c)
		{
			long uid = -1;
			c.Req.Get(ref uid);
			List<byte> replay;
			if (!s_replays.TryGetValue(uid, out replay))
				return JError.eFRET_FAILED;
			c.Ack.Put(replay);
			return JError.eFRET_OK;
		}
	}
}

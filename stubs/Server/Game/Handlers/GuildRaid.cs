// Stand-in for the game server: guild raid requests (the battles run in the client).
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The units the player lends the guild raids (GuildRaidTeamSet_REQ).</summary>
		public JArenaTeamInfo GuildRaidHelperTeam = new JArenaTeamInfo();
		/// <summary>Guild raid plays used and bought, by raid UID (for the day of GuildRaidDay).</summary>
		public Dictionary<long, short> GuildRaidPlayed = new Dictionary<long, short>(), GuildRaidBought = new Dictionary<long, short>();
		public DateTime GuildRaidDay;
		/// <summary>Cleared raids whose reward the player has not taken yet.</summary>
		public List<JGuildRaidRewardInfo> GuildRaidRewards = new List<JGuildRaidRewardInfo>();
	}

	/// <summary>
	/// Guild raids: an officer opens a raid (GuildRaid row) at a level (GuildRaidLevel, the guild's
	/// level at least LimitGuildLv) for OpenDonatePt x MaxOpenRatio guild points. Its dungeons
	/// (DunID1..4, each cleared PlayCnt1.. x MaxDunCntRatio times, at least once) are played in
	/// order, then the boss (BossDunID), whose HP (a rate, 1 = full; the client reads it as 0..1)
	/// each fight lowers by the damage rate reported; a start plays the first dungeon not yet
	/// cleared, else the boss. Each member has GuildRaidDailyPlay plays a day per
	/// raid and may buy more (GetGuildRaidPlayCntBuyCubic cubic). When the boss dies every member
	/// gets the raid's reward to take: ceil(RewardDonatePt x MaxRewardRatio / 100) x 100 guild war
	/// points. Members lend a team (GuildRaidTeamSet) that others take along as helpers. A raid's
	/// time (DunProgressTime minutes from its opening) is sent as the seconds left.
	/// </summary>
	static class GuildRaid
	{
		class Raid
		{
			public JGuildRaidInfo Info;
			public List<short> Clears = new List<short>();
			public Dictionary<int, float> Damage = new Dictionary<int, float>();
			public Dictionary<int, short> DunClears = new Dictionary<int, short>();
			/// <summary>The end of the raid's time (its opening plus DunProgressTime minutes).</summary>
			public DateTime EndsAt;
		}

		static readonly Dictionary<int, List<Raid>> s_raids = new Dictionary<int, List<Raid>>();
		static long s_nextUID = 1;

		static List<Raid> RaidsOf(Account a)
		{
			List<Raid> list;
			if (!s_raids.TryGetValue(a.GuildUID, out list))
				s_raids[a.GuildUID] = list = new List<Raid>();
			return list;
		}

		static Raid Find(Account a, long uid)
		{
			return Guild.Of(a) == null ? null : RaidsOf(a).Find(r => r.Info.m_nGuildRaidUID == uid);
		}

		static Dictionary<string, string> RaidRow(short id)
		{
			return Sheets.Find("GuildRaid", "RaidID", id.ToString());
		}

		static Dictionary<string, string> LvRow(short lv)
		{
			return Sheets.Find("GuildRaidLevel", "Lv", lv.ToString());
		}

		static float Ratio(Dictionary<string, string> row, string column)
		{
			float f;
			return float.TryParse(row.Str(column, "1"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : 1f;
		}

		static void Daily(Account a)
		{
			if (a.GuildRaidDay == Ranking.DayStart)
				return;
			a.GuildRaidDay = Ranking.DayStart;
			a.GuildRaidPlayed.Clear();
			a.GuildRaidBought.Clear();
		}

		static short DailyPlays { get { return (short)Arena.Static("GuildRaidDailyPlay", 2); } }

		/// <summary>The raid as one member sees it: plays left and bought today.</summary>
		static JGuildRaidInfo View(Account a, Raid r)
		{
			Daily(a);
			JGuildRaidInfo v = r.Info;
			long uid = v.m_nGuildRaidUID;
			short played, bought;
			a.GuildRaidPlayed.TryGetValue(uid, out played);
			a.GuildRaidBought.TryGetValue(uid, out bought);
			v.m_sPlayCnt = (short)Math.Max(0, DailyPlays + bought - played);
			v.m_sBuyCnt = bought;
			v.m_sClearCnt1 = r.Clears.Count > 0 ? r.Clears[0] : (short)0;
			v.m_sClearCnt2 = r.Clears.Count > 1 ? r.Clears[1] : (short)0;
			v.m_sClearCnt3 = r.Clears.Count > 2 ? r.Clears[2] : (short)0;
			v.m_sClearCnt4 = r.Clears.Count > 3 ? r.Clears[3] : (short)0;
			v.m_nInitRemainTime = Math.Max(0, (int)(r.EndsAt - DateTime.Now).TotalSeconds);
			return v;
		}

		/// <summary>GuildRaidList_REQ -> the player's helper team, the guild's raids in progress, whether a reward waits.</summary>
		[Handler(EEventID.eGuildRaidList_REQ)]
		static JError GuildRaidList(Call c)
		{
			if (Guild.Of(c.Account) == null)
				return JError.eFRET_FAILED;
			List<JGuildRaidInfo> open = new List<JGuildRaidInfo>();
			foreach (Raid r in RaidsOf(c.Account))
				if (r.Info.m_fRemainHP > 0)
					open.Add(View(c.Account, r));
			c.Ack.Put(c.Account.GuildRaidHelperTeam).Put(open).Put(c.Account.GuildRaidRewards.Count > 0);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidTeamSet_REQ (team) -> the team stored.</summary>
		[Handler(EEventID.eGuildRaidTeamSet_REQ)]
		static JError GuildRaidTeamSet(Call c)
		{
			JArenaTeamInfo team = new JArenaTeamInfo();
			c.Req.Get(ref team);
			c.Account.GuildRaidHelperTeam = team;
			c.Ack.Put(team);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidOpen_REQ (raid ID, level) -> the raid opened, the guild points left.</summary>
		[Handler(EEventID.eGuildRaidOpen_REQ)]
		static JError GuildRaidOpen(Call c)
		{
			short id = 0, lv = 0;
			c.Req.Get(ref id).Get(ref lv);
			JGuildInfo g = Guild.Of(c.Account);
			JGuildUserInfo me;
			Dictionary<string, string> row = RaidRow(id), lvRow = LvRow(lv);
			if (g == null || row == null || lvRow == null || !g.m_dictGuildUserInfo.TryGetValue(c.Account.UID, out me)
				|| (me.m_byGrade != Guild.Master && me.m_byGrade != Guild.SubMaster) || g.m_byGuildLv < lvRow.Int("LimitGuildLv")
				|| RaidsOf(c.Account).Exists(r => r.Info.m_sGuildRaidID == id && r.Info.m_sGuildRaidLv == lv && r.Info.m_fRemainHP > 0))
				return JError.eFRET_FAILED;
			int cost = (int)(row.Int("OpenDonatePt") * Ratio(lvRow, "MaxOpenRatio"));
			if (g.m_nDonatePoint < cost)
				return JError.eFRET_FAILED;
			g.m_nDonatePoint -= cost;

			Raid raid = new Raid();
			raid.Info = new JGuildRaidInfo { m_nGuildRaidUID = s_nextUID++, m_sGuildRaidID = id, m_sGuildRaidLv = lv, m_fRemainHP = 1f };
			raid.EndsAt = DateTime.Now.AddMinutes(row.Int("DunProgressTime"));
			for (int n = 1; row.Str("DunID" + n).Length > 0 && row.Int("DunID" + n) > 0; n++)
				raid.Clears.Add((short)Math.Max(1, (int)(row.Int("PlayCnt" + n, 1) * Ratio(lvRow, "MaxDunCntRatio"))));
			RaidsOf(c.Account).Add(raid);
			c.Ack.Put(View(c.Account, raid)).Put(g.m_nDonatePoint);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidDun_REQ (raid UID) -> the members who lend a team, as helpers to pick from.</summary>
		[Handler(EEventID.eGuildRaidDun_REQ)]
		static JError GuildRaidDun(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			if (Find(c.Account, uid) == null)
				return JError.eFRET_FAILED;
			List<JGuildRaidHelperInfo> list = new List<JGuildRaidHelperInfo>();
			foreach (int member in Guild.Of(c.Account).m_dictGuildUserInfo.Keys)
			{
				Account o = Accounts.Get(member);
				if (o == null || o == c.Account)
					continue;
				JGuildRaidHelperInfo h = new JGuildRaidHelperInfo { m_nAccountUID = o.UID, m_strNick = o.Nick, m_nAccountExp = o.Data.m_nExp };
				foreach (JUnitInfo u in TeamUnits(o))
					h.m_listUnitMinInfo.Add(new JUnitMinInfo { m_nUnitUID = u.m_nUnitUID, m_sUnitID = u.m_sUnitID, m_nUnitExp = u.m_nUnitExp, m_byUnitGrade = u.m_byUnitGrade, m_byUpgStep = u.m_byUpgStep, m_byAwakenGrade = u.m_byAwakenGrade });
				if (h.m_listUnitMinInfo.Count > 0)
					list.Add(h);
			}
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		static List<JUnitInfo> TeamUnits(Account a)
		{
			List<JUnitInfo> list = new List<JUnitInfo>();
			foreach (long uid in new[] { a.GuildRaidHelperTeam.m_nUnitUID1, a.GuildRaidHelperTeam.m_nUnitUID2, a.GuildRaidHelperTeam.m_nUnitUID3 })
			{
				JUnitInfo u;
				if (a.Data.m_dictUnit.TryGetValue(uid, out u))
					list.Add(u);
			}
			return list;
		}

		/// <summary>
		/// GuildRaidStart_REQ (raid UID, helper account UIDs (-1 none), dungeon index) -> the helpers
		/// (with their lent units), the stage that starts: the first dungeon not yet cleared, else
		/// the boss (-1). A start takes one of the player's plays.
		/// </summary>
		[Handler(EEventID.eGuildRaidStart_REQ)]
		static JError GuildRaidStart(Call c)
		{
			long uid = 0;
			List<int> helpers = new List<int>();
			short dunIdx = 0;
			c.Req.Get(ref uid).Get(ref helpers).Get(ref dunIdx);
			Raid r = Find(c.Account, uid);
			if (r == null || r.Info.m_fRemainHP <= 0 || View(c.Account, r).m_sPlayCnt <= 0)
				return JError.eFRET_FAILED;
			short played;
			c.Account.GuildRaidPlayed.TryGetValue(uid, out played);
			c.Account.GuildRaidPlayed[uid] = (short)(played + 1);

			List<JGuildRaidUserInfo> users = new List<JGuildRaidUserInfo>();
			foreach (int h in helpers)
			{
				Account o = h == -1 ? null : Accounts.Get(h);
				if (o == null || o.GuildUID != c.Account.GuildUID)
					continue;
				JGuildRaidUserInfo info = new JGuildRaidUserInfo { m_nAccountUID = o.UID, m_strNick = o.Nick, m_sAccountLv = (short)BattleRewards.Level("AccountLevel", o.Data.m_nExp) };
				info.m_listUnitList = TeamUnits(o);
				info.m_jGuildSkillInfo = o.Data.m_jGuildSkillInfo;
				info.m_dictAccountSkill = o.Data.m_dictAccountSkill;
				users.Add(info);
			}
			short start = (short)r.Clears.FindIndex(n => n > 0);
			c.Ack.Put(users).Put(start);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GuildRaidFinish_REQ (raid UID, damage rate, stage, success, stars) -> boss dead, the stage,
		/// success, stars. A won dungeon counts one clear; a boss fight takes its damage rate of the
		/// boss HP. The boss's death gives every member the raid's reward to take.
		/// </summary>
		[Handler(EEventID.eGuildRaidFinish_REQ)]
		static JError GuildRaidFinish(Call c)
		{
			long uid = 0;
			float rate = 0;
			short dunIdx = 0;
			bool success = false;
			byte star = 0;
			c.Req.Get(ref uid).Get(ref rate).Get(ref dunIdx).Get(ref success).Get(ref star);
			Raid r = Find(c.Account, uid);
			if (r == null)
				return JError.eFRET_FAILED;
			bool bossDie = false;
			if (dunIdx >= 0 && dunIdx < r.Clears.Count)
			{
				if (success && r.Clears[dunIdx] > 0)
				{
					r.Clears[dunIdx]--;
					short n;
					r.DunClears.TryGetValue(c.Account.UID, out n);
					r.DunClears[c.Account.UID] = (short)(n + 1);
				}
			}
			else if (dunIdx == -1 && r.Info.m_fRemainHP > 0 && r.Clears.TrueForAll(n => n == 0))
			{
				rate = Math.Max(0f, Math.Min(1f, rate));
				float dmg;
				r.Damage.TryGetValue(c.Account.UID, out dmg);
				r.Damage[c.Account.UID] = dmg + rate;
				r.Info.m_fRemainHP = Math.Max(0f, r.Info.m_fRemainHP - rate);
				bossDie = r.Info.m_fRemainHP <= 0f;
				if (bossDie)
					foreach (int member in Guild.Of(c.Account).m_dictGuildUserInfo.Keys)
					{
						Account o = Accounts.Get(member);
						if (o != null)
							o.GuildRaidRewards.Add(new JGuildRaidRewardInfo { m_nGuildRaidUID = uid, m_sGuildRaidID = r.Info.m_sGuildRaidID, m_sGuildRaidLv = r.Info.m_sGuildRaidLv });
					}
			}
			c.Ack.Put(bossDie).Put(dunIdx).Put(success).Put(star);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidRewardList_REQ -> the cleared raids whose reward waits.</summary>
		[Handler(EEventID.eGuildRaidRewardList_REQ)]
		static JError GuildRaidRewardList(Call c)
		{
			c.Ack.Put(c.Account.GuildRaidRewards);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidRewardReceipt_REQ (raid UID) -> the raid UID, the guild war points after the reward.</summary>
		[Handler(EEventID.eGuildRaidRewardReceipt_REQ)]
		static JError GuildRaidRewardReceipt(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			JGuildRaidRewardInfo reward = c.Account.GuildRaidRewards.Find(x => x.m_nGuildRaidUID == uid);
			Dictionary<string, string> row = reward == null ? null : RaidRow(reward.m_sGuildRaidID);
			Dictionary<string, string> lvRow = reward == null ? null : LvRow(reward.m_sGuildRaidLv);
			if (row == null || lvRow == null)
				return JError.eFRET_FAILED;
			c.Account.GuildRaidRewards.Remove(reward);
			c.Data.m_nGuildWarPoint += (int)Math.Ceiling(row.Int("RewardDonatePt") * Ratio(lvRow, "MaxRewardRatio") / 100f) * 100;
			c.Ack.Put(uid).Put(c.Data.m_nGuildWarPoint);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// GuildRaidUserDamageList_REQ (raid UID) -> each member's plays, boss damage and dungeon
		/// clears. The client shows the damage as a whole number: it is given in 1/10000 of the
		/// boss's HP (the scale JGuildRaidInfo's comment names), e.g. 9000 for a rate of 0.9.
		/// </summary>
		[Handler(EEventID.eGuildRaidUserDamageList_REQ)]
		static JError GuildRaidUserDamageList(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			Raid r = Find(c.Account, uid);
			if (r == null)
				return JError.eFRET_FAILED;
			List<JRaidUserDamageInfo> list = new List<JRaidUserDamageInfo>();
			foreach (int member in Guild.Of(c.Account).m_dictGuildUserInfo.Keys)
			{
				Account o = Accounts.Get(member);
				float dmg;
				short clears, played;
				r.Damage.TryGetValue(member, out dmg);
				r.DunClears.TryGetValue(member, out clears);
				if (o == null)
					continue;
				o.GuildRaidPlayed.TryGetValue(uid, out played);
				if (played == 0 && dmg == 0 && clears == 0)
					continue;
				list.Add(new JRaidUserDamageInfo { m_nAccountUID = member, m_strNick = o.Nick, m_nAccountExp = o.Data.m_nExp, m_sLeaderUnitID = o.Data.m_sUnitID, m_sPlayCnt = played, m_fDamage = dmg * 10000f, m_sDunClearCnt = clears });
			}
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>GuildRaidBuyPlayCnt_REQ (raid UID) -> the raid UID, plays left, plays bought, cubic left; only with no play left.</summary>
		[Handler(EEventID.eGuildRaidBuyPlayCnt_REQ)]
		static JError GuildRaidBuyPlayCnt(Call c)
		{
			long uid = 0;
			c.Req.Get(ref uid);
			Raid r = Find(c.Account, uid);
			if (r == null)
				return JError.eFRET_FAILED;
			JGuildRaidInfo v = View(c.Account, r);
			Dictionary<string, string> rateRow = Sheets.Find("StaticInfo", "Type", "GuildRaidPlayChargeRate");
			float chargeRate = rateRow != null ? Ratio(rateRow, "Value") : 0.5f;
			int cost = (int)(Arena.Static("GuildRaidPlayChargeCubic", 10) * (1f + chargeRate * v.m_sBuyCnt));
			if (v.m_sPlayCnt > 0 || c.Data.m_nCubic < cost)
				return JError.eFRET_FAILED;
			c.Data.m_nCubic -= cost;
			c.Account.GuildRaidBought[uid] = (short)(v.m_sBuyCnt + 1);
			v = View(c.Account, r);
			c.Ack.Put(uid).Put(v.m_sPlayCnt).Put(v.m_sBuyCnt).Put(c.Data.m_nCubic);
			return JError.eFRET_OK;
		}
	}
}

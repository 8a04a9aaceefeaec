// Stand-in for the game server: abyss requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// Plain rules from the abyss sheets: a run climbs the steps of AbyssSearch; each step holds a
	/// rival team of as many units as the step, at most 3 (another account, not a guild mate, whose
	/// level is in the step's MinLv..MaxLv, else a bot of the heroes 1, 2, 3). A step is shown once
	/// the one before it is beaten; its rival's units keep the HP a battle leaves them, and so do the
	/// player's units (a unit at 0 cannot be picked).
	/// Beating a step gives the RewardAbyss row of its step and the account's level band
	/// (AccountLv..AccountLv+9): Gold and AbyssPoint (times the VIP step's AbyssRewardRate, its
	/// extra rounded up as PageAbyssEnemyInfo shows it) and one pull of RandomBoxID. At the first
	/// step a party may explore instead: it clears, without battles, every step in order whose
	/// ExploreBattleScore (of the highest AccountLv row not above the account's level) its battle
	/// score reaches. A reset (ResetsADay a stand-in day) starts a new run from step 1 with full HP.
	/// A guild mate's unit hired at a start (Helper.Hire) fights on for the rest of the run.
	/// </summary>
	static class Abyss
	{
		/// <summary>Abyss resets a day (no sheet names a number).</summary>
		public const byte ResetsADay = 1;
		/// <summary>Bot rivals' unit UIDs: far above any account's (Rewards.NewUID).</summary>
		const long BotUnitUID = 9000000000L;
		static long s_nextAbyssUID = 1;
		static readonly Random s_random = new Random();

		/// <summary>AbyssList_REQ -> OnAbyssList_ACK (JNetClient.MineShopAcks.cs): the player's units' HP left, the steps shown, the abyss points, the resets left, no helper, no defence team.</summary>
		[Handler(EEventID.eAbyssList_REQ)]
		static JError AbyssList(Call c)
		{
			Run(c.Account);
			c.Ack.Put(c.Account.AbyssHP)
				.Put(c.Account.AbyssSteps)
				.Put(c.Data.m_nAbyssPoint)
				.Put(c.Account.AbyssResets)
				.Put(c.Account.AbyssHelper ?? new JHelperUnitInfo())
				.Put(false);
			return JError.eFRET_OK;
		}

		/// <summary>AbyssStart_REQ (int helper account, short helper unit) -> OnAbyssStart_ACK (JNetClient.MineShopAcks.cs): the rival of the step to beat; a new helper is hired for the rest of the run (Helper.Hire).</summary>
		[Handler(EEventID.eAbyssStart_REQ)]
		static JError AbyssStart(Call c)
		{
			int helperAccount = 0;
			short helperUnit = 0;
			c.Req.Get(ref helperAccount).Get(ref helperUnit);
			Account a = c.Account;
			JAbyssInfo info = Current(Run(a));
			if (info == null)
				return JError.eFRET_FAILED;
			if (a.AbyssHelper == null || helperAccount != a.AbyssHelperUID)
			{
				bool refused;
				JHelperUnitInfo helper = Helper.Hire(a, helperAccount, helperUnit, out refused);
				if (refused)
					return JError.eFRET_FAILED;
				if (helper != null)
				{
					a.AbyssHelper = helper;
					a.AbyssHelperUID = helperAccount;
				}
			}
			c.Ack.Put(info);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// AbyssFinish_REQ (long abyss UID, the heroes' HP rates, the rivals' HP rates) ->
		/// OnAbyssFinish_ACK (JNetClient.MineShopAcks.cs): the step, the win (all rival units at 0), the gold
		/// total, the drop, the abyss points gained.
		/// </summary>
		[Handler(EEventID.eAbyssFinish_REQ)]
		static JError AbyssFinish(Call c)
		{
			long abyssUID = 0;
			Dictionary<long, float> heroHP = new Dictionary<long, float>(), rivalHP = new Dictionary<long, float>();
			c.Req.Get(ref abyssUID).Get(ref heroHP).Get(ref rivalHP);
			Account a = c.Account;
			JAbyssInfo info = Current(Run(a));
			if (info == null || info.m_nAbyssUID != abyssUID)
				return JError.eFRET_FAILED;

			foreach (KeyValuePair<long, float> hp in heroHP)
				a.AbyssHP[hp.Key] = Math.Max(0f, Math.Min(1f, hp.Value));
			bool win = true;
			foreach (JAbyssUnitInfo u in info.m_listAbyssUnitInfo)
			{
				float hp;
				if (rivalHP.TryGetValue(u.m_jUnitInfo.m_nUnitUID, out hp))
					u.m_fHP = Math.Max(0f, Math.Min(1f, hp));
				win &= u.m_fHP <= 0f;
			}

			JDropInfo drop = new JDropInfo();
			int point = 0;
			if (win)
			{
				JAbyssRewardInfo reward = Beat(a, info.m_byStep);
				drop = reward.m_jDropInfo;
				point = reward.m_nAbyssPoint;
			}
			c.Ack.Put(info.m_byStep).Put(win).Put(c.Data.m_nGold).Put(drop).Put(point);
			Progress.Play(c, JClass.EContentType.eAbyss, JDict.EQuestGoalType.eDaily_abyss_play_count);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// AbyssExplore_REQ (int battle score, List&lt;long&gt; units) -> OnAbyssExplore_ACK
		/// (JNetClient.TowerAcks.cs): only while the first step is the only one shown and not beaten (as
		/// PageSelectZone.AbyssExplore allows it). Reply: the last step cleared (0 = none), the gold
		/// total, all the drops, each step's reward, then the list reply's state.
		/// </summary>
		[Handler(EEventID.eAbyssExplore_REQ)]
		static JError AbyssExplore(Call c)
		{
			int score = 0;
			List<long> units = new List<long>();
			c.Req.Get(ref score).Get(ref units);
			Account a = c.Account;
			Dictionary<byte, JAbyssInfo> steps = Run(a);
			JAbyssInfo first;
			if (steps.Count > 1 || !steps.TryGetValue(1, out first) || first.m_bReward || units.Count == 0)
				return JError.eFRET_FAILED;

			byte cleared = ExploreStep(Shop.Level(a), score);
			JDropInfo all = new JDropInfo();
			List<JAbyssRewardInfo> rewards = new List<JAbyssRewardInfo>();
			for (byte step = 1; step <= cleared; step++)
			{
				JAbyssRewardInfo reward = Beat(a, step);
				rewards.Add(reward);
				all.m_listUnitInfo.AddRange(reward.m_jDropInfo.m_listUnitInfo);
				all.m_listUnitPieceInfo.AddRange(reward.m_jDropInfo.m_listUnitPieceInfo);
				all.m_listItemInfo.AddRange(reward.m_jDropInfo.m_listItemInfo);
				all.m_listItemPieceInfo.AddRange(reward.m_jDropInfo.m_listItemPieceInfo);
				all.m_listConsumeItemInfo.AddRange(reward.m_jDropInfo.m_listConsumeItemInfo);
				all.m_listSpiritStoneInfo.AddRange(reward.m_jDropInfo.m_listSpiritStoneInfo);
			}
			c.Ack.Put(cleared).Put(c.Data.m_nGold).Put(all).Put(rewards).Put(a.AbyssHP).Put(a.AbyssSteps)
				.Put(c.Data.m_nAbyssPoint).Put(a.AbyssResets).Put(a.AbyssHelper ?? new JHelperUnitInfo());
			return JError.eFRET_OK;
		}

		/// <summary>AbyssReset_REQ -> OnAbyssReset_ACK (JNetClient.MineShopAcks.cs): one of today's resets starts a new run; the resets left.</summary>
		[Handler(EEventID.eAbyssReset_REQ)]
		static JError AbyssReset(Call c)
		{
			Account a = c.Account;
			Run(a);
			if (a.AbyssResets <= 0)
				return JError.eFRET_FAILED;
			a.AbyssResets--;
			a.AbyssSteps = null;
			Run(a);
			c.Ack.Put(a.AbyssResets);
			return JError.eFRET_OK;
		}

		/// <summary>The account's run (a new one at step 1, full HP, no helper, when there is none); the resets come back when the stand-in's day turns.</summary>
		static Dictionary<byte, JAbyssInfo> Run(Account a)
		{
			if (a.AbyssDay != Ranking.DayStart)
			{
				a.AbyssDay = Ranking.DayStart;
				a.AbyssResets = ResetsADay;
			}
			if (a.AbyssSteps == null)
			{
				a.AbyssHelper = null;
				a.AbyssHP = new Dictionary<long, float>();
				a.AbyssSteps = new Dictionary<byte, JAbyssInfo>();
				a.AbyssSteps[1] = Rival(a, 1);
			}
			return a.AbyssSteps;
		}

		/// <summary>The step to beat: the first shown step not beaten (null when the run is over).</summary>
		static JAbyssInfo Current(Dictionary<byte, JAbyssInfo> steps)
		{
			JAbyssInfo cur = null;
			foreach (JAbyssInfo info in steps.Values)
				if (!info.m_bReward && (cur == null || info.m_byStep < cur.m_byStep))
					cur = info;
			return cur;
		}

		/// <summary>Marks a step beaten, gives its reward and shows the next step (if the sheet has one).</summary>
		static JAbyssRewardInfo Beat(Account a, byte step)
		{
			JAbyssInfo info;
			if (!a.AbyssSteps.TryGetValue(step, out info))
				a.AbyssSteps[step] = info = Rival(a, step);
			info.m_bReward = true;
			foreach (JAbyssUnitInfo u in info.m_listAbyssUnitInfo)
				u.m_fHP = 0f;

			JAbyssRewardInfo reward = new JAbyssRewardInfo();
			reward.m_byStep = step;
			reward.m_nGold = reward.m_nAbyssPoint = 0;
			Dictionary<string, string> row = RewardRow(Shop.Level(a), step);
			if (row != null)
			{
				float rate = VIPRate(a.Data);
				reward.m_nGold = WithVIP(row.Int("Gold"), rate);
				reward.m_nAbyssPoint = WithVIP(row.Int("AbyssPoint"), rate);
				a.Data.m_nGold += reward.m_nGold;
				a.Data.m_nAbyssPoint += reward.m_nAbyssPoint;
				BattleRewards.OpenRandomBox(a, (short)row.Int("RandomBoxID", -1), reward.m_jDropInfo, null);
			}
			byte next = (byte)(step + 1);
			if (Sheets.Find("AbyssSearch", "Step", next.ToString()) != null && !a.AbyssSteps.ContainsKey(next))
				a.AbyssSteps[next] = Rival(a, next);
			return reward;
		}

		/// <summary>The RewardAbyss row of the step for the account level's band of ten.</summary>
		static Dictionary<string, string> RewardRow(int level, byte step)
		{
			foreach (Dictionary<string, string> row in Sheets.Rows("RewardAbyss"))
				if (row.Int("Step") == step && level >= row.Int("AccountLv") && level < row.Int("AccountLv") + 10)
					return row;
			return null;
		}

		/// <summary>The last step (in order) whose ExploreBattleScore the score reaches, from the rows of the highest AccountLv not above the level (DictReward.GetAbyssExploreStep's rule).</summary>
		static byte ExploreStep(int level, int score)
		{
			int band = -1;
			foreach (Dictionary<string, string> row in Sheets.Rows("RewardAbyss"))
				if (row.Int("AccountLv") <= level)
					band = Math.Max(band, row.Int("AccountLv"));
			byte step = 0;
			foreach (Dictionary<string, string> row in Sheets.Rows("RewardAbyss"))
			{
				if (row.Int("AccountLv") != band)
					continue;
				if (score < row.Int("ExploreBattleScore", int.MaxValue))
					break;
				step = (byte)row.Int("Step");
			}
			return step;
		}

		static float VIPRate(JAccountInfo d)
		{
			Dictionary<string, string> row = Sheets.Find("VIP", "VIPStep", d.m_byVIPStep.ToString());
			float rate;
			if (row == null || !float.TryParse(row.Str("AbyssRewardRate", "1"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rate))
				return 1f;
			return rate;
		}

		static int WithVIP(int value, float rate)
		{
			return rate > 1f && value > 0 ? value + (int)Math.Ceiling(value * (rate - 1f)) : value;
		}

		/// <summary>
		/// The rival of a step: another account of the step's levels with units (its first ones; not a
		/// guild mate, whose leader may fight on the player's side as a helper), else a bot of the
		/// heroes 1, 2, 3; a team of as many units as the step (at most 3: a starting party beats the first).
		/// </summary>
		static JAbyssInfo Rival(Account a, byte step)
		{
			Dictionary<string, string> search = Sheets.Find("AbyssSearch", "Step", step.ToString());
			int min = search != null ? search.Int("MinLv") : 1, max = search != null ? search.Int("MaxLv") : int.MaxValue;
			int size = Math.Min((int)step, 3);
			List<Account> others = new List<Account>();
			foreach (Account o in Accounts.All)
			{
				int lv = Shop.Level(o);
				if (o != a && (a.GuildUID == -1 || o.GuildUID != a.GuildUID) && o.Data.m_dictUnit.Count > 0 && o.Nick.Length > 0 && lv >= min && lv <= max)
					others.Add(o);
			}

			JAbyssInfo info = new JAbyssInfo();
			info.m_nAbyssUID = s_nextAbyssUID++;
			info.m_byStep = step;
			if (others.Count > 0)
			{
				Account o = others[s_random.Next(others.Count)];
				info.m_strNick = o.Nick;
				info.m_nAccountExp = o.Data.m_nExp;
				info.m_sLeaderUnitID = o.Data.m_sUnitID;
				List<long> uids = new List<long>(o.Data.m_dictUnit.Keys);
				uids.Sort();
				for (int i = 0; i < uids.Count && i < size; i++)
					info.m_listAbyssUnitInfo.Add(new JAbyssUnitInfo { m_fHP = 1f, m_jUnitInfo = o.Data.m_dictUnit[uids[i]] });
			}
			else
			{
				info.m_strNick = "Bot" + step;
				info.m_sLeaderUnitID = 1;
				for (short id = 1; id <= size; id++)
					info.m_listAbyssUnitInfo.Add(new JAbyssUnitInfo { m_fHP = 1f, m_jUnitInfo = new JUnitInfo { m_nUnitUID = BotUnitUID + info.m_nAbyssUID * 10 + id, m_sUnitID = id, m_listSkillLv = { (byte)1 } } });
			}
			return info;
		}
	}

	public partial class Account
	{
		/// <summary>The abyss run: the steps shown (Abyss handlers; null before the first list).</summary>
		public Dictionary<byte, JAbyssInfo> AbyssSteps;
		/// <summary>HP left (rate) to the account's units in this abyss run.</summary>
		public Dictionary<long, float> AbyssHP;
		public byte AbyssResets;
		/// <summary>The stand-in day the resets were given for (Ranking.DayStart).</summary>
		public DateTime AbyssDay;
		/// <summary>The helper hired in this run (null: none) and his account.</summary>
		public JHelperUnitInfo AbyssHelper;
		public int AbyssHelperUID;
	}
}

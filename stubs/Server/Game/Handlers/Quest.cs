// Stand-in for the game server: quests and achievements: progress, the completions every reply's header carries, lists and rewards.
using System;
using System.Collections.Generic;
using JClass;
using JDict;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>Quest state by quest id (xls.Quest): step = the step being worked on (from 1), reward step = steps rewarded.</summary>
		public Dictionary<short, JQuestInfo> Quests;
		/// <summary>Achievement progress by achievement type (xls.Achievement AchievementType).</summary>
		public Dictionary<short, int> AchieveCounts = new Dictionary<short, int>();
		/// <summary>Achievements whose reward was taken.</summary>
		public HashSet<short> AchieveRewarded = new HashSet<short>();
	}

	/// <summary>
	/// Quests and achievements. Handlers of other jobs report what the player did through
	/// Progress (a quest goal, EQuestGoalType) and Achieve (an achievement type); a step or tier
	/// reached goes into the reply's header (Call.QuestComplete: quest id -> the step reached;
	/// Call.AchieveComplete: achievement id), which the client shows in QuestAlarm.
	/// Progress types (xls ProgType): 2 = cumulative (the value adds up to GoalValue1 / Value),
	/// otherwise the value is a level reached (done when it reaches GoalValue1 / Value; a goal
	/// of 0 is done by any report).
	/// </summary>
	public static class Quests
	{
		const int CUMUL = 2;

		/// <summary>Every quest of the table, at step 1 with nothing rewarded (made on first use).</summary>
		static Dictionary<short, JQuestInfo> Of(Account a)
		{
			if (a.Quests != null)
				return a.Quests;
			a.Quests = new Dictionary<short, JQuestInfo>();
			foreach (Dictionary<string, string> row in Sheets.Rows("Quest"))
			{
				short id = (short)row.Int("QuestID");
				if (!a.Quests.ContainsKey(id))
					a.Quests[id] = new JQuestInfo { m_sQuestID = id, m_nCurValue = 0, m_byStep = 1, m_byRewardStep = 0 };
			}
			return a.Quests;
		}

		static Dictionary<string, string> StepRow(short questID, int step)
		{
			foreach (Dictionary<string, string> row in Sheets.FindAll("Quest", "QuestID", questID.ToString()))
				if (row.Int("QuestStep", 1) == step)
					return row;
			return null;
		}

		/// <summary>
		/// Reports value for a quest goal: every quest of that goal type moves on; finished steps go
		/// to the reply's header. A dungeon clear count's Value2 names the dungeon kind it counts
		/// (1 any, else kind: 2 normal, 3 elite, 4 hell).
		/// </summary>
		public static void Progress(Call c, EQuestGoalType goal, int value, int kind = 0)
		{
			foreach (JQuestInfo q in Of(c.Account).Values)
			{
				Dictionary<string, string> first = StepRow(q.m_sQuestID, 1);
				if (first == null || first.Int("GoalType") != (int)goal || (kind > 0 && first.Int("Value2") > 1 && first.Int("Value2") != kind))
					continue;
				bool cumul = first.Int("ProgType") == CUMUL;
				q.m_nCurValue = cumul ? q.m_nCurValue + value : Math.Max(q.m_nCurValue, value);
				Dictionary<string, string> row;
				while ((row = StepRow(q.m_sQuestID, q.m_byStep)) != null && q.m_nCurValue >= row.Int("Value1"))
				{
					c.QuestComplete[q.m_sQuestID] = q.m_byStep;
					q.m_byStep++;
					if (cumul)
						q.m_nCurValue = 0;
				}
			}
		}

		/// <summary>Reports value for an achievement type: tiers reached go to the reply's header.</summary>
		public static void Achieve(Call c, short type, int value)
		{
			Account a = c.Account;
			int before;
			a.AchieveCounts.TryGetValue(type, out before);
			a.AchieveCounts[type] = before + value;
			foreach (Dictionary<string, string> row in Sheets.FindAll("Achievement", "AchievementType", type.ToString()))
			{
				int now = row.Int("ProgType") == CUMUL ? before + value : Math.Max(before, value);
				a.AchieveCounts[type] = now;
				int goal = row.Int("Value");
				if (before < goal && now >= goal)
					c.AchieveComplete.Add((short)row.Int("AchievementID"));
			}
		}

		/// <summary>True while a quest (daily or not) has a finished step not rewarded (PageQuestList's rule: step - reward step > 1).</summary>
		public static bool HasReward(Account a, bool daily)
		{
			foreach (JQuestInfo q in Of(a).Values)
			{
				Dictionary<string, string> first = StepRow(q.m_sQuestID, 1);
				if (first != null && first.Bool("IsDailyQuest") == daily && q.m_byStep - q.m_byRewardStep > 1)
					return true;
			}
			return false;
		}

		/// <summary>True while an achievement is reached and not rewarded.</summary>
		public static bool HasAchieveReward(Account a)
		{
			foreach (JAchieveInfo info in AchieveState(a).Values)
				if (info.m_bComplete)
					return true;
			return false;
		}

		/// <summary>QuestList_REQ -> OnQuestList_ACK (JNetClient.MineShopAcks.cs): the daily or the other quests.</summary>
		[Handler(EEventID.eQuestList_REQ)]
		static JError QuestList(Call c)
		{
			bool daily = false;
			c.Req.Get(ref daily);
			Dictionary<short, JQuestInfo> list = new Dictionary<short, JQuestInfo>();
			foreach (JQuestInfo q in Of(c.Account).Values)
				if (StepRow(q.m_sQuestID, 1).Bool("IsDailyQuest") == daily)
					list[q.m_sQuestID] = q;
			c.Ack.Put(list);
			return JError.eFRET_OK;
		}

		/// <summary>QuestReward_REQ -> OnQuestReward_ACK (JNetClient.MineShopAcks.cs): the next finished step's rewards (RewardTypeN/IDN/ValueN).</summary>
		[Handler(EEventID.eQuestReward_REQ)]
		static JError QuestReward(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			JQuestInfo q;
			if (!Of(c.Account).TryGetValue(id, out q) || q.m_byStep - q.m_byRewardStep <= 1)
				return JError.eFRET_FAILED;
			Dictionary<string, string> row = StepRow(id, q.m_byRewardStep + 1);
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			for (int i = 1; row != null && row.Str("RewardType" + i).Length > 0; i++)
				Rewards.Give(c.Account, (byte)row.Int("RewardType" + i), (short)row.Int("RewardID" + i), row.Int("RewardValue" + i), drop, money);
			q.m_byRewardStep++;

			c.Ack.Put(drop).Put(money).Put(false).Put(c.Data.m_sGogi).Put(id);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Each achievement type's current tier (the lowest not rewarded), complete when the type's
		/// count reached its Value; types with every tier rewarded have none.
		/// </summary>
		static Dictionary<short, JAchieveInfo> AchieveState(Account a)
		{
			Dictionary<short, Dictionary<string, string>> tier = new Dictionary<short, Dictionary<string, string>>();
			foreach (Dictionary<string, string> row in Sheets.Rows("Achievement"))
			{
				short id = (short)row.Int("AchievementID");
				short type = (short)row.Int("AchievementType");
				if (a.AchieveRewarded.Contains(id))
					continue;
				Dictionary<string, string> have;
				if (!tier.TryGetValue(type, out have) || row.Int("Value") < have.Int("Value"))
					tier[type] = row;
			}
			Dictionary<short, JAchieveInfo> list = new Dictionary<short, JAchieveInfo>();
			foreach (KeyValuePair<short, Dictionary<string, string>> kv in tier)
			{
				int count;
				a.AchieveCounts.TryGetValue(kv.Key, out count);
				short id = (short)kv.Value.Int("AchievementID");
				list[id] = new JAchieveInfo { m_sAchieveID = id, m_bComplete = count >= kv.Value.Int("Value") };
			}
			return list;
		}

		/// <summary>Types whose every tier was rewarded (JAccountInfo.m_dictAchieveTypeCom).</summary>
		static Dictionary<short, bool> TypesDone(Account a)
		{
			Dictionary<short, bool> done = new Dictionary<short, bool>();
			foreach (Dictionary<string, string> row in Sheets.Rows("Achievement"))
			{
				short type = (short)row.Int("AchievementType");
				bool all;
				if (!done.TryGetValue(type, out all))
					all = true;
				done[type] = all && a.AchieveRewarded.Contains((short)row.Int("AchievementID"));
			}
			return done;
		}

		/// <summary>AchieveList_REQ -> OnAchieveList_ACK (JNetClient.WorldRaidHeltantAcks.cs): finished types, each type's current tier, the counts.</summary>
		[Handler(EEventID.eAchieveList_REQ)]
		static JError AchieveList(Call c)
		{
			Dictionary<short, JAchieveTypeCountInfo> counts = new Dictionary<short, JAchieveTypeCountInfo>();
			foreach (KeyValuePair<short, int> kv in c.Account.AchieveCounts)
				counts[kv.Key] = new JAchieveTypeCountInfo { m_sAchieveType = kv.Key, m_nCurValue = kv.Value };
			c.Ack.Put(TypesDone(c.Account)).Put(AchieveState(c.Account)).Put(counts);
			return JError.eFRET_OK;
		}

		/// <summary>AchieveReward_REQ -> OnAchieveReward_ACK (JNetClient.WorldRaidHeltantAcks.cs): a reached tier's rewards (RewardType1..3).</summary>
		[Handler(EEventID.eAchieveReward_REQ)]
		static JError AchieveReward(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			JAchieveInfo info;
			if (!AchieveState(c.Account).TryGetValue(id, out info) || !info.m_bComplete)
				return JError.eFRET_FAILED;
			Dictionary<string, string> row = Sheets.Find("Achievement", "AchievementID", id.ToString());
			JDropInfo drop = new JDropInfo();
			List<JMoneyInfo> money = new List<JMoneyInfo>();
			for (int i = 1; i <= 3; i++)
				if (row.Int("RewardType" + i) > 0)
					Rewards.Give(c.Account, (byte)row.Int("RewardType" + i), (short)row.Int("RewardID" + i), row.Int("RewardValue" + i), drop, money);
			c.Account.AchieveRewarded.Add(id);
			short type = (short)row.Int("AchievementType");
			if (TypesDone(c.Account)[type])
				c.Data.m_dictAchieveTypeCom[type] = true;

			c.Ack.Put(drop).Put(money).Put(false).Put((short)0).Put((short)-1);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// AchieveClientDecision_REQ -> OnAchieve_ClientDecision_ACK (JNetClient.WorldRaidHeltantAcks.cs): an achievement
		/// the client decides (AchieveTag: a shop bought out, a story chapter read) is reached.
		/// </summary>
		[Handler(EEventID.eAchieve_ClientDecision_REQ)]
		static JError AchieveClientDecision(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			Dictionary<string, string> row = Sheets.Find("Achievement", "AchievementID", id.ToString());
			if (row == null)
				return JError.eFRET_FAILED;
			short type = (short)row.Int("AchievementType");
			int count;
			c.Account.AchieveCounts.TryGetValue(type, out count);
			if (count < row.Int("Value"))
				Achieve(c, type, row.Int("ProgType") == CUMUL ? row.Int("Value") - count : row.Int("Value"));
			return JError.eFRET_OK;
		}
	}
}

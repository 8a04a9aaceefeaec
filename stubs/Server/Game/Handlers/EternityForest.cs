// Stand-in for the game server: Eternity Forest requests.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	/// <summary>
	/// The Eternity Forest of one day: one forest per hero of the Unit sheet (at most 7, the
	/// client's EternityForest_1..7 parties), numbered from 1, each guarded by that hero at grade 1.
	/// A forest's bots are keyed 1..UnitCnt of its grade (EternityForest sheet), all the forest's
	/// hero at the account level + ReviseLv (capped at the top unit level), as PageEternityForest.
	/// ChangeGrade levels them. Enemies' and heroes' HP carry over between fights of the day; a won
	/// forest gives its grade's rewards; all forests won give the StaticInfo all-clear reward once.
	/// A new day makes a new forest set (the client then clears its saved parties: isFirstEnter).
	/// </summary>
	static class EternityForest
	{
		/// <summary>EternityForestList_REQ -> OnEternityForestList_ACK (JNetClient.ForestFriendAcks.cs): the forests, the heroes' HP left, the all-clear reward taken, a new forest set.</summary>
		[Handler(EEventID.eEternityForestList_REQ)]
		static JError EternityForestList(Call c)
		{
			Account a = c.Account;
			Today(a);
			c.Ack.Put(a.EFForests)
				.Put(a.EFUnitHP)
				.Put(a.EFTotalReward)
				.Put(a.EFFirstEnter);
			a.EFFirstEnter = false;
			return JError.eFRET_OK;
		}

		/// <summary>EternityForestStart_REQ (byte forest) -> OnEternityForestStart_ACK (JNetClient.ForestFriendAcks.cs, no body): a forest not yet won.</summary>
		[Handler(EEventID.eEternityForestStart_REQ)]
		static JError EternityForestStart(Call c)
		{
			byte num = 0;
			c.Req.Get(ref num);
			JEternityForestInfo forest = Forest(c.Account, num);
			if (forest == null || forest.m_bIsVictory)
				return JError.eFRET_FAILED;
			return JError.eFRET_OK;
		}

		/// <summary>
		/// EternityForestFinish_REQ (the forest with its bots' HP and the win, the party's HP by
		/// unit UID) -> OnEternityForestFinish_ACK (JNetClient.ForestFriendAcks.cs): the win, the all-clear alarm,
		/// the gold total, the Eternity Forest point total. Sent after a win, and after a loss when
		/// the player keeps the damage done (PopupEternityForestChoice "save").
		/// </summary>
		[Handler(EEventID.eEternityForestFinish_REQ)]
		static JError EternityForestFinish(Call c)
		{
			JEternityForestInfo info = new JEternityForestInfo();
			Dictionary<long, float> partyHP = new Dictionary<long, float>();
			c.Req.Get(ref info).Get(ref partyHP);

			Account a = c.Account;
			JEternityForestInfo forest = Forest(a, info.m_byForestNum);
			if (forest == null || forest.m_bIsVictory)
				return JError.eFRET_FAILED;

			foreach (KeyValuePair<byte, JUnitHPInfo> bot in info.m_dicBotUnitHPInfo)
				if (forest.m_dicBotUnitHPInfo.ContainsKey(bot.Key))
					forest.m_dicBotUnitHPInfo[bot.Key].m_fHP = bot.Value.m_fHP;
			foreach (KeyValuePair<long, float> hp in partyHP)
				a.EFUnitHP[hp.Key] = hp.Value;

			if (info.m_bIsVictory)
			{
				forest.m_bIsVictory = true;
				foreach (JUnitHPInfo bot in forest.m_dicBotUnitHPInfo.Values)
					bot.m_fHP = 0f;
				Dictionary<string, string> row = Grade(forest.m_byGrade);
				for (int i = 1; row != null && i <= 3; i++)
					if (row.Int("RewardType" + i) > 0)
						Rewards.Give(a, (byte)row.Int("RewardType" + i), (short)row.Int("RewardID" + i), row.Int("RewardValue" + i), new JDropInfo(), null);
			}
			forest.m_byBotUnitCount = Alive(forest);
			Quests.Progress(c, JDict.EQuestGoalType.eDaily_EternityForest_play_count, 1);

			c.Ack.Put(info.m_bIsVictory)
				.Put(AllRewardReady(a))
				.Put(c.Data.m_nGold)
				.Put(c.Data.m_nEternityForestPoint);
			return JError.eFRET_OK;
		}

		/// <summary>EternityForestAllReward_REQ -> OnEternityForestAllReward_ACK (JNetClient.ForestFriendAcks.cs): once all forests are won, StaticInfo's all-clear gold and points; the gold and point totals.</summary>
		[Handler(EEventID.eEternityForestAllReward_REQ)]
		static JError EternityForestAllReward(Call c)
		{
			Account a = c.Account;
			if (!AllRewardReady(a))
				return JError.eFRET_FAILED;
			a.EFTotalReward = true;
			Rewards.Give(a, (byte)EMoneyType.eGold, 0, Units.Static("EternityForestAllClearRewardGold", 0), new JDropInfo(), null);
			Rewards.Give(a, (byte)EMoneyType.eEternityForestPoint, 0, Units.Static("EternityForestAllClearRewardPoint", 0), new JDropInfo(), null);
			c.Ack.Put(c.Data.m_nGold).Put(c.Data.m_nEternityForestPoint);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// EternityForestGradeChange_REQ (byte forest, byte grade) -> OnEternityForestGradeChange_ACK
		/// (JNetClient.ForestFriendAcks.cs reads them back as PageEternityForest.ChangeGrade's forest and grade):
		/// only up, and only before the forest's bots are hurt (EternityForestElt.ChangeGrade's
		/// rules); bots are added up to the grade's UnitCnt and all are levelled for it.
		/// </summary>
		[Handler(EEventID.eEternityForestGradeChange_REQ)]
		static JError EternityForestGradeChange(Call c)
		{
			byte num = 0, grade = 0;
			c.Req.Get(ref num).Get(ref grade);
			JEternityForestInfo forest = Forest(c.Account, num);
			if (forest == null || Grade(grade) == null || grade <= forest.m_byGrade)
				return JError.eFRET_FAILED;
			foreach (JUnitHPInfo bot in forest.m_dicBotUnitHPInfo.Values)
				if (bot.m_fHP < 1f)
					return JError.eFRET_FAILED;
			forest.m_byGrade = grade;
			Bots(c.Account, forest);
			c.Ack.Put(num).Put(grade);
			return JError.eFRET_OK;
		}

		/// <summary>The top bar's alarms (TopbarNewCheck): the all-clear reward waiting.</summary>
		public static JAlram Alarm(Account a)
		{
			JAlram alarm = new JAlram();
			alarm.m_bAlramEternityForestAllReward = a.EFForests != null && AllRewardReady(a);
			return alarm;
		}

		// ------------------------------------------------------------------ helpers

		static bool AllRewardReady(Account a)
		{
			if (a.EFTotalReward || a.EFForests == null || a.EFForests.Count == 0)
				return false;
			foreach (JEternityForestInfo f in a.EFForests.Values)
				if (!f.m_bIsVictory)
					return false;
			return true;
		}

		/// <summary>The account's forests of today (a new set on a new day).</summary>
		static void Today(Account a)
		{
			if (a.EFForests != null && a.EFDay == Ranking.DayStart)
				return;
			a.EFDay = Ranking.DayStart;
			a.EFForests = new Dictionary<byte, JEternityForestInfo>();
			a.EFUnitHP = new Dictionary<long, float>();
			a.EFTotalReward = false;
			a.EFFirstEnter = true;
			foreach (Dictionary<string, string> row in Sheets.Rows("Unit"))
			{
				if (a.EFForests.Count >= 7)
					break;
				JEternityForestInfo f = new JEternityForestInfo();
				f.m_byForestNum = (byte)(a.EFForests.Count + 1);
				f.m_byGrade = 1;
				f.m_siUnitID = (short)row.Int("UnitID");
				Bots(a, f);
				a.EFForests[f.m_byForestNum] = f;
			}
		}

		static JEternityForestInfo Forest(Account a, byte num)
		{
			Today(a);
			JEternityForestInfo f;
			return a.EFForests.TryGetValue(num, out f) ? f : null;
		}

		/// <summary>Fills the forest's bots up to its grade's UnitCnt (new ones at full HP) and levels them all for the grade.</summary>
		static void Bots(Account a, JEternityForestInfo f)
		{
			Dictionary<string, string> row = Grade(f.m_byGrade);
			int count = row != null ? row.Int("UnitCnt", 1) : 1;
			for (byte key = 1; key <= count; key++)
			{
				if (f.m_dicBotUnitHPInfo.ContainsKey(key))
					continue;
				JUnitHPInfo bot = new JUnitHPInfo(Units.NewUnit(a, f.m_siUnitID));
				bot.m_nUnitUID = key;
				bot.m_fHP = 1f;
				f.m_dicBotUnitHPInfo[key] = bot;
			}
			int top = BattleRewards.Level("UnitLevel", int.MaxValue);
			int lv = Math.Min(Units.AccountLevel(a) + (row != null ? row.Int("ReviseLv") : 0), top);
			foreach (JUnitHPInfo bot in f.m_dicBotUnitHPInfo.Values)
				bot.m_nUnitExp = Units.TotalExp("UnitLevel", lv) - 1;
			f.m_byBotUnitCount = Alive(f);
		}

		static byte Alive(JEternityForestInfo f)
		{
			byte n = 0;
			foreach (JUnitHPInfo bot in f.m_dicBotUnitHPInfo.Values)
				if (bot.m_fHP > 0f)
					n++;
			return n;
		}

		static Dictionary<string, string> Grade(byte grade)
		{
			return Sheets.Find("EternityForest", "Grade", grade.ToString());
		}
	}

	public partial class Account
	{
		/// <summary>The day of the account's Eternity Forest set (EternityForest handlers).</summary>
		public DateTime EFDay;
		/// <summary>Today's forests by number (null until first listed).</summary>
		public Dictionary<byte, JEternityForestInfo> EFForests;
		/// <summary>The heroes' HP rates left after today's forest fights, by unit UID (absent = full).</summary>
		public Dictionary<long, float> EFUnitHP = new Dictionary<long, float>();
		/// <summary>Today's all-clear reward taken.</summary>
		public bool EFTotalReward;
		/// <summary>The next list is the first of a new forest set.</summary>
		public bool EFFirstEnter;
	}
}

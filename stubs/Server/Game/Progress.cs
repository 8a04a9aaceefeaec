// Stand-in for the game server: what a player's actions move: quest goals, account event and carnival steps, achievements, roulette points and the micro-charge gauge.
using System;
using System.Collections.Generic;
using System.Linq;
using JClass;
using JDict;

namespace Server
{
	public partial class Account
	{
		/// <summary>Roulette points (xls.RouletteContentsScore: each content done gives its Score).</summary>
		public int RoulettePoint;
	}

	/// <summary>
	/// The handlers of the jobs report an action here (a dungeon cleared, a content played) with one
	/// call; what only shows in the account's state (levels, units and promotions held, cubic held
	/// and spent, gogi spent) is compared before and after every request (GameServer.Run).
	/// Quest goals are JDict.EQuestGoalType, event steps JDict.ELocalEvent, achievement types
	/// JDict.EAchieveType.
	/// </summary>
	public static class Progress
	{
		/// <summary>The account's state a request may change.</summary>
		public class State
		{
			public int Level, Units, UnitStep, EquipStep, Cubic, Gogi;
		}

		public static State Take(Account a)
		{
			if (a == null)
				return null;
			State s = new State { Level = Shop.Level(a), Units = a.Data.m_dictUnit.Count, Cubic = a.Data.m_nCubic, Gogi = a.Data.m_sGogi };
			foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
			{
				s.UnitStep = Math.Max(s.UnitStep, u.m_byUpgStep);
				foreach (JEquipmentInfo e in u.m_dictEquipment.Values)
					s.EquipStep = Math.Max(s.EquipStep, e.m_byUpgStep);
			}
			return s;
		}

		/// <summary>After a request that succeeded: what changed in the account's state moves its goals.</summary>
		public static void After(Call c, State before)
		{
			Account a = c.Account;
			State now = Take(a);
			if (before == null || now == null)
				return;
			if (now.Level > before.Level)
			{
				Quests.Progress(c, EQuestGoalType.eQuest_account_lv, now.Level);
				// A growth pack's quests (levels reached) run once it is bought.
				if (a.Data.m_bChargeGrowthPack) Quests.Progress(c, EQuestGoalType.eQuest_growth_pack, now.Level);
				if (a.Data.m_bChargeGrowthPack2) Quests.Progress(c, EQuestGoalType.eQuest_growth_pack2, now.Level);
				if (a.Data.m_bChargeGrowthPack3) Quests.Progress(c, EQuestGoalType.eQuest_growth_pack3, now.Level);
			}
			if (now.Units > before.Units)
			{
				Quests.Progress(c, EQuestGoalType.eQuest_keep_unit_count, now.Units);
				Events.Progress(a, (byte)ELocalEvent.eUnitGain, row => a.Data.m_dictUnit.Values.Any(u => u.m_sUnitID == row.Int("GoalValue1")) ? row.Int("GoalValue1") : 0);
			}
			if (now.Units > before.Units || now.UnitStep != before.UnitStep)
			{
				Quests.Progress(c, EQuestGoalType.eQuest_promotion_unit, now.UnitStep);
				Events.Progress(a, (byte)ELocalEvent.eUnitUpgStep, row => Count(a, row.Int("GoalValue2"), false));
			}
			if (now.EquipStep != before.EquipStep)
			{
				Quests.Progress(c, EQuestGoalType.eQuest_promotion_equip, now.EquipStep);
				Events.Progress(a, (byte)ELocalEvent.eEquipUpgStep, row => Count(a, row.Int("GoalValue2"), true));
			}
			if (now.Cubic > before.Cubic)
				Quests.Progress(c, EQuestGoalType.eQuest_cubic_charge, now.Cubic);
			if (now.Cubic < before.Cubic)
			{
				int spent = before.Cubic - now.Cubic;
				Quests.Progress(c, EQuestGoalType.eDaily_consume_cubic, spent);
				Quests.Achieve(c, (short)EAchieveType.eCubic_acc_consume_amount, spent);
				a.MicroAccrue += spent;
			}
			if (now.Gogi < before.Gogi)
				Quests.Achieve(c, (short)EAchieveType.eGogi_acc_consume_amount, before.Gogi - now.Gogi);
		}

		/// <summary>Units (or their equipment) at promotion step or above.</summary>
		static int Count(Account a, int step, bool equip)
		{
			int n = 0;
			foreach (JUnitInfo u in a.Data.m_dictUnit.Values)
				if (!equip)
					n += u.m_byUpgStep >= step ? 1 : 0;
				else
					foreach (JEquipmentInfo e in u.m_dictEquipment.Values)
						n += e.m_byUpgStep >= step ? 1 : 0;
			return n;
		}

		/// <summary>
		/// A dungeon (xls.Dungeon row) cleared runs times with stars: the daily clear counts (quest
		/// Value2 names the kind: 2 normal, 3 elite, 4 hell; 1 any), the dungeon and chapter reached
		/// (star goals count three-star clears), the event steps of the dungeon, the content's roulette points.
		/// </summary>
		public static void DungeonClear(Call c, Dictionary<string, string> dun, byte star, int runs)
		{
			int type = dun.Int("DunType"), id = dun.Int("DunID");
			int kind = type == 1 ? 2 : type == 2 ? 3 : 4;
			Quests.Progress(c, EQuestGoalType.eDaily_adv_dun_clear_count, runs, kind);
			if (type == 2)
				Quests.Progress(c, EQuestGoalType.eDaily_elite_dun_clear_count, runs);
			EQuestGoalType first = type == 1 ? EQuestGoalType.eQuest_adv_dun_clear : type == 2 ? EQuestGoalType.eQuest_elite_dun_clear : EQuestGoalType.eQuest_hell_dun_clear;
			int chapter = ChapterCleared(c.Account, dun, false);
			Quests.Progress(c, first, id);
			if (chapter > 0)
				Quests.Progress(c, first + 1, chapter);
			if (star >= 3)
			{
				Quests.Progress(c, first + 2, id);
				chapter = ChapterCleared(c.Account, dun, true);
				if (chapter > 0)
					Quests.Progress(c, first + 3, chapter);
			}
			if (type == 1)
				Events.Progress(c.Account, (byte)ELocalEvent.eDunClear, id);
			if (type == 2)
			{
				Events.Progress(c.Account, (byte)ELocalEvent.eEliteDunClear, id);
				Events.Progress(c.Account, (byte)ELocalEvent.eElitDunDefault, row => row.Int("GoalValue1") == id ? 1 : 0);
				Events.Progress(c.Account, (byte)ELocalEvent.eElitDunEvent, row => row.Int("GoalValue1") == id ? 1 : 0);
			}
			Roulette(c.Account, type == 1 ? EContentType.eAdventure : EContentType.eNone, runs);
		}

		/// <summary>The dungeon's chapter when every dungeon of its type in it is cleared (with three stars), else 0.</summary>
		static int ChapterCleared(Account a, Dictionary<string, string> dun, bool threeStars)
		{
			foreach (Dictionary<string, string> d in Sheets.FindAll("Dungeon", "ChapterID", dun.Str("ChapterID")))
			{
				if (d.Int("DunType") != dun.Int("DunType"))
					continue;
				short id = (short)d.Int("DunID");
				byte star;
				JDunLimitInfo limit;
				if (!a.Data.m_dictDunList.TryGetValue(id, out star) && (a.Data.m_dicEliteList.TryGetValue(id, out limit) || a.Data.m_dicHellList.TryGetValue(id, out limit)))
					star = limit.m_byStar;
				if (star < (threeStars ? 3 : 1))
					return 0;
			}
			return dun.Int("ChapterID");
		}

		/// <summary>A content played once: its daily quest goal and its roulette points.</summary>
		public static void Play(Call c, EContentType content, EQuestGoalType goal)
		{
			Quests.Progress(c, goal, 1);
			Roulette(c.Account, content, 1);
		}

		/// <summary>Roulette points for a content done times (its Score in xls.RouletteContentsScore, ContentsID = JClass.EContentType).</summary>
		static void Roulette(Account a, EContentType content, int times)
		{
			a.RoulettePoint += Sheets.Find("RouletteContentsScore", "ContentsID", ((int)content).ToString()).Int("Score") * times;
		}
	}
}

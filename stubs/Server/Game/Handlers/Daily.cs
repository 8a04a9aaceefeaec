// Stand-in for the game server: the daily counts of an account, which come back when the stand-in's day turns (Ranking.DayStart).
using System;
using System.Collections.Generic;
using JClass;

namespace Server
{
	public partial class Account
	{
		/// <summary>The stand-in day (Ranking.DayStart) the daily counts below Daily.Turn belong to.</summary>
		public DateTime CountDay;
	}

	/// <summary>
	/// At an account's first request of a new stand-in day (GameServer runs Turn before each
	/// request, the login runs it too): the free gold pulls, the elite and hell entries and their
	/// purchases, the plays of the arena, Lenus, Letti, boss and world raid (back to at least a
	/// day's plays) and their purchases, the Heltant plays (full), the purchases of gold, gogi,
	/// skill points and shop refreshes, the daily making limits and the daily quests start again.
	/// The guild, guild raid, Eternity Forest, attendance and lucky event keep their own day and
	/// compare it with Ranking.DayStart; the tower, labyrinth and abyss keep theirs.
	/// </summary>
	public static class Daily
	{
		public static void Turn(Account a)
		{
			if (a.CountDay == Ranking.DayStart)
				return;
			a.CountDay = Ranking.DayStart;
			JAccountInfo d = a.Data;
			d.m_byDailyFreeGoldPullCnt = 0;
			foreach (JDunLimitInfo e in d.m_dicEliteList.Values)
			{
				e.m_sRemainClearCount = Dungeon.DailyEntries(2);
				e.m_byInitCount = 0;
			}
			foreach (JDunLimitInfo e in d.m_dicHellList.Values)
			{
				e.m_sRemainClearCount = Dungeon.DailyEntries(12);
				e.m_byInitCount = 0;
			}
			a.ArenaPlays = Math.Max(a.ArenaPlays, Arena.DailyPlays);
			a.LenusPlays = Math.Max(a.LenusPlays, Lenus.DailyPlays);
			a.LettiPlays = Math.Max(a.LettiPlays, LettiArena.DailyPlays);
			a.RaidPlays = Math.Max(a.RaidPlays, Raid.DailyPlays);
			a.WorldRaidPlays = Math.Max(a.WorldRaidPlays, Raid.WorldRaidDailyPlays);
			a.LettiBuys = 0;
			a.WorldRaidBuys = 0;
			a.HDPlays = (short)Math.Max(a.HDPlays, Units.Static("HelDefMaxUserAttackCnt", 3));
			d.m_byBuyArenaPlayCnt = d.m_byBuyLenusPlayCnt = d.m_byBuyRaidPlayCnt = 0;
			d.m_byBuyGoldCnt = d.m_byBuyGogiCnt = d.m_byBuySkillPointCnt = 0;
			d.m_byBuyNormalShopCnt = d.m_byBuyLenusShopCnt = d.m_byBuyGuildShopCnt = d.m_byBuyArenaShopCnt = d.m_byBuyRestShopCnt = 0;
			d.m_byBuyBlackmarketShopCnt = d.m_byBuyGuildWarShopCnt = d.m_byBuyLettiShopCnt = d.m_byBuyHeltantDefShopCnt = d.m_byBuyEternityForestShopCnt = 0;
			foreach (short id in new List<short>(d.m_dictMakingTimesLimitInfo.Keys))
			{
				Dictionary<string, string> row = Sheets.Find("Making", "MakingUID", id.ToString());
				if (row != null && row.Int("TimesLimitType") == (int)JDict.MakingTimesLimitType.eDaily)
					d.m_dictMakingTimesLimitInfo.Remove(id);
			}
			if (a.Quests != null)
				foreach (JQuestInfo q in a.Quests.Values)
				{
					Dictionary<string, string> row = Sheets.Find("Quest", "QuestID", q.m_sQuestID.ToString());
					if (row != null && row.Bool("IsDailyQuest"))
					{
						q.m_nCurValue = 0;
						q.m_byStep = 1;
						q.m_byRewardStep = 0;
					}
				}
		}
	}
}

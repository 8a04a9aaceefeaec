// Stand-in for the game server: the rankings of the ranking center (ranking job).
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Ranking
	{
		const int TOP = 100;

		/// <summary>
		/// An account's value in a ranking (ERankingType names 84 on; the ids below are score and
		/// time rankings whose numbers the server keeps): arena, Heltant and Eternity Forest rank
		/// by their points, every other ranking by the account's exp.
		/// </summary>
		static long Value(Account a, short rankingID)
		{
			switch ((ERankingType)rankingID)
			{
				case ERankingType.eArena: return a.Data.m_nArenaPoint;
				case ERankingType.eHeltantDef: return a.Data.m_nHeltantDefPoint;
				case ERankingType.eEternityForest: return a.Data.m_nEternityForestPoint;
			}
			return a.Data.m_nExp;
		}

		/// <summary>
		/// RankingList_REQ -> OnRankingList_ACK (JNetClient.9.cs): the top 100 players with a
		/// nickname by rank (ties keep the older account first), the caller's rank (0 = unranked)
		/// and the time the ranking was last turned over (midnight).
		/// </summary>
		[Handler(EEventID.eRankingList_REQ)]
		static JError RankingList(Call c)
		{
			short id = 0;
			c.Req.Get(ref id);
			List<Account> list = new List<Account>();
			foreach (Account a in Accounts.All)
				if (a.Nick.Length > 0)
					list.Add(a);
			list.Sort((x, y) => Value(y, id) != Value(x, id) ? Value(y, id).CompareTo(Value(x, id)) : x.UID.CompareTo(y.UID));

			Dictionary<int, JAccountRankingInfo> ranks = new Dictionary<int, JAccountRankingInfo>();
			int mine = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == c.Account)
					mine = i + 1;
				if (i >= TOP)
					continue;
				ranks[i + 1] = new JAccountRankingInfo
				{
					m_nAccountUID = list[i].UID,
					m_strNick = list[i].Nick,
					m_nRank = i + 1,
					m_lValue = Value(list[i], id),
					m_sUnitID = list[i].Data.m_sUnitID,
					m_sAccountLevel = (short)Shop.Level(list[i]),
					m_byUnitInfoOpenState = list[i].Data.m_byUnitInfoOpenState,
				};
			}
			c.Ack.Put(ranks).Put(mine).Put(DateTime.Today.ToBinary());
			return JError.eFRET_OK;
		}
	}
}

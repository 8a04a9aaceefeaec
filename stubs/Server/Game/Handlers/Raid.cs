// Stand-in for the game server: boss raid and world raid requests (boss and world raid job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Raid
	{
		/// <summary>Plays of the boss raid a day.</summary>
		public const short DailyPlays = 3;

		/// <summary>
		/// BossList_REQ -> OnBossList_ACK (JNetClient.6.cs): empty party, no boss of the day listed,
		/// all plays left, open (-1), no world raid.
		/// </summary>
		[Handler(EEventID.eBossList_REQ)]
		static JError BossList(Call c)
		{
			c.Ack.Put(new JArenaTeamInfo())
				.Put(new List<short>())
				.Put(DailyPlays)
				.Put(c.Data.m_byBuyRaidPlayCnt)
				.Put(-1)
				.Put(-1)
				.Put(new JWorldRaidInfo())
				.Put(new JWorldRaidExtraInfo());
			return JError.eFRET_OK;
		}
	}
}

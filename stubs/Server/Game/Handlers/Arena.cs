// Stand-in for the game server: arena (colosseum) requests (arena job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Arena
	{
		/// <summary>Plays of the arena a day.</summary>
		public const short DailyPlays = 5;

		/// <summary>ArenaList_REQ -> OnArenaList_ACK (JNetClient.4.cs): no rank yet, no opponents listed, all plays left.</summary>
		[Handler(EEventID.eArenaList_REQ)]
		static JError ArenaList(Call c)
		{
			c.Ack.Put(new JArenaMyInfo())
				.Put(new List<JArenaOtherInfo>())
				.Put(DailyPlays)
				.Put(c.Data.m_byBuyArenaPlayCnt)
				.Put(c.Data.m_nArenaPoint);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: Heltant defence requests (Heltant defence job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class HeltantDef
	{
		/// <summary>
		/// HeltantDefList_REQ -> OnHeltantDefList_ACK (JNetClient.9.cs): no area, fresh player, no
		/// rank, no reward; play time left until midnight (in minutes, as the client reads it).
		/// </summary>
		[Handler(EEventID.eHeltantDefList_REQ)]
		static JError HeltantDefList(Call c)
		{
			c.Ack.Put(new List<JHeltantDefAreaInfo>())
				.Put(new JHeltantDefUserInfo())
				.Put(0)
				.Put(false)
				.Put(Dimension.SecondsToMidnight() / 60);
			return JError.eFRET_OK;
		}
	}
}

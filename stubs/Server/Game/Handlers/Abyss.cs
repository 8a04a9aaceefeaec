// Stand-in for the game server: abyss requests (dungeons job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Abyss
	{
		/// <summary>AbyssList_REQ -> OnAbyssList_ACK (JNetClient.5.cs): no unit hurt, no other player's abyss, no resets, no helper.</summary>
		[Handler(EEventID.eAbyssList_REQ)]
		static JError AbyssList(Call c)
		{
			c.Ack.Put(new Dictionary<long, float>())
				.Put(new Dictionary<byte, JAbyssInfo>())
				.Put(c.Data.m_nAbyssPoint)
				.Put((byte)0)
				.Put(new JHelperUnitInfo())
				.Put(false);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: dwarven mine (gathering and robbing) requests (gathering and mine job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class Mine
	{
		/// <summary>MineGatherStateGet_REQ -> OnMineGatherStateGet_ACK (JNetClient.4.cs): nothing gathering, no history reward.</summary>
		[Handler(EEventID.eMineGatherStateGet_REQ)]
		static JError MineGatherStateGet(Call c)
		{
			c.Ack.Put(new Dictionary<long, JMineGatherInfo>()).Put(false);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: Eternity Forest requests (Eternity Forest job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class EternityForest
	{
		/// <summary>EternityForestList_REQ -> OnEternityForestList_ACK (JNetClient.10.cs): no forest played, no unit hurt, no total reward.</summary>
		[Handler(EEventID.eEternityForestList_REQ)]
		static JError EternityForestList(Call c)
		{
			c.Ack.Put(new Dictionary<byte, JEternityForestInfo>())
				.Put(new Dictionary<long, float>())
				.Put(false)
				.Put(false);
			return JError.eFRET_OK;
		}
	}
}

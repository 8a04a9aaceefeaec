// Stand-in for the game server: Letti arena requests (Letti arena job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	static class LettiArena
	{
		/// <summary>LettiArena_List_REQ -> OnLettiArena_List_ACK (JNetClient.7.cs): fresh record, no enemy, no history.</summary>
		[Handler(EEventID.eLettiArena_List_REQ)]
		static JError LettiArenaList(Call c)
		{
			c.Ack.Put(new JLettiArenaInfo()).Put(new Dictionary<byte, JUnitInfo>()).Put(new List<JLettiHistory>());
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: dimension (random box / summoning) requests (units job).
using System;
using System.Collections.Generic;
using JEvtSys;

namespace Server
{
	static class Dimension
	{
		/// <summary>
		/// PremDimPullList_REQ -> OnPremDimPullList_ACK (JNetClient.6.cs): no premium unit (-1), no
		/// event, no ticket; the list is good until midnight (PageDimension asks again when it runs out).
		/// </summary>
		[Handler(EEventID.ePremDimPullList_REQ)]
		static JError PremDimPullList(Call c)
		{
			c.Ack.Put((short)-1).Put(new List<short>()).Put(false).Put(SecondsToMidnight()).Put((byte)0);
			return JError.eFRET_OK;
		}

		public static int SecondsToMidnight()
		{
			return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds + 1;
		}
	}
}

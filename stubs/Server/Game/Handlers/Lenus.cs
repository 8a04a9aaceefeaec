// Stand-in for the game server: Lenus PVP requests (Lenus PVP job; the match itself runs on PvpServer).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The Lenus team (unit UIDs) as LenusTeamSet_REQ set it.</summary>
		public List<long> LenusTeam = new List<long>();
		/// <summary>Rank, score, league and win streak in Lenus (PvpServer updates them at each finish).</summary>
		public JLenusMyRankInfo LenusRank = new JLenusMyRankInfo();
		/// <summary>Friendly-match record.</summary>
		public int FriendlyWin, FriendlyLose;
	}

	static class Lenus
	{
		/// <summary>Plays of Lenus a day.</summary>
		public const short DailyPlays = 5;

		/// <summary>
		/// LenusList_REQ -> OnLenusList_ACK (JNetClient.5.cs): the rank, all plays left, the saved
		/// team, open (-1), the friendly-match record, no hero of the day.
		/// </summary>
		[Handler(EEventID.eLenusList_REQ)]
		static JError LenusList(Call c)
		{
			c.Ack.Put(c.Account.LenusRank)
				.Put(c.Data.m_nLenusPoint)
				.Put(DailyPlays)
				.Put(c.Data.m_byBuyLenusPlayCnt)
				.Put(c.Account.LenusTeam)
				.Put(-1)
				.Put(c.Account.FriendlyWin)
				.Put(c.Account.FriendlyLose)
				.Put((short)0);
			return JError.eFRET_OK;
		}

		/// <summary>LenusTeamSet_REQ (unit UIDs) -> OnLenusTeamSet_ACK (JNetClient.5.cs): the team is kept and echoed.</summary>
		[Handler(EEventID.eLenusTeamSet_REQ)]
		static JError LenusTeamSet(Call c)
		{
			List<long> team = new List<long>();
			c.Req.Get(ref team);
			c.Account.LenusTeam = team;
			c.Ack.Put(team);
			return JError.eFRET_OK;
		}
	}
}

// Stand-in for the game server: guild requests and the guilds held in memory (guild job).
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace Server
{
	public partial class Account
	{
		/// <summary>The player's guild (-1 none); the chat and guild war servers group players by it.</summary>
		public int GuildUID = -1;
	}

	static class Guild
	{
		/// <summary>Every guild by UID, as GuildList_ACK sends it (name, points, members...).</summary>
		public static readonly Dictionary<int, JGuildInfo> Guilds = new Dictionary<int, JGuildInfo>();

		/// <summary>The guild of an account, null when none.</summary>
		public static JGuildInfo Of(Account a)
		{
			JGuildInfo g;
			return a.GuildUID != -1 && Guilds.TryGetValue(a.GuildUID, out g) ? g : null;
		}

		/// <summary>GuildList_REQ -> OnGuildList_ACK (JNetClient.4.cs): the player's guild, or none (UID -1); no guild is recommended.</summary>
		[Handler(EEventID.eGuildList_REQ)]
		static JError GuildList(Call c)
		{
			c.Ack.Put(Of(c.Account) ?? new JGuildInfo()).Put(new List<JGuildRecommendInfo>());
			return JError.eFRET_OK;
		}
	}
}

/*
 * Defines the numeric identifiers of the ChatS2C remote method set as RmiID constants numbered
 * 4001 through 4016, and collects all sixteen in one static array in the same order, so code can
 * refer to a single message by name or walk the whole set.
 */
namespace ChatS2C
{
	public class Common
	{
		/// <summary>
		/// Each value is cast from an integer to RmiID; C# inlines const values into code compiled
		/// against them, so changing a number requires recompiling every user.
		/// </summary>
		public const Nettention.Proud.RmiID Login_ACK = (Nettention.Proud.RmiID)4001;
		public const Nettention.Proud.RmiID Chat_ACK = (Nettention.Proud.RmiID)4002;
		public const Nettention.Proud.RmiID Chat_NOT = (Nettention.Proud.RmiID)4003;
		public const Nettention.Proud.RmiID ChatGuild_ACK = (Nettention.Proud.RmiID)4004;
		public const Nettention.Proud.RmiID ChatGuild_NOT = (Nettention.Proud.RmiID)4005;
		public const Nettention.Proud.RmiID GuildJoin_ACK = (Nettention.Proud.RmiID)4006;
		public const Nettention.Proud.RmiID GuildWithdrawal_ACK = (Nettention.Proud.RmiID)4007;
		public const Nettention.Proud.RmiID GuildDisperse_ACK = (Nettention.Proud.RmiID)4008;
		public const Nettention.Proud.RmiID GuildJoinAccept_NOT = (Nettention.Proud.RmiID)4009;
		public const Nettention.Proud.RmiID GuildKick_NOT = (Nettention.Proud.RmiID)4010;
		public const Nettention.Proud.RmiID ChatChannelChange_ACK = (Nettention.Proud.RmiID)4011;
		public const Nettention.Proud.RmiID ChatOperNotice_NOT = (Nettention.Proud.RmiID)4012;
		public const Nettention.Proud.RmiID ChatUserNotice_NOT = (Nettention.Proud.RmiID)4013;
		public const Nettention.Proud.RmiID ChatAchieve_ACK = (Nettention.Proud.RmiID)4014;
		public const Nettention.Proud.RmiID FriendPVP_ACK = (Nettention.Proud.RmiID)4015;
		public const Nettention.Proud.RmiID FriendPVP_NOT = (Nettention.Proud.RmiID)4016;

		/// <summary>
		/// Lists the constants in declaration order, from 4001 first to 4016 last; a new identifier
		/// must be added both as a constant and here to appear in this set.
		/// </summary>
		public static Nettention.Proud.RmiID[] RmiIDList = {
		ChatS2C.Common.Login_ACK,
		ChatS2C.Common.Chat_ACK,
		ChatS2C.Common.Chat_NOT,
		ChatS2C.Common.ChatGuild_ACK,
		ChatS2C.Common.ChatGuild_NOT,
		ChatS2C.Common.GuildJoin_ACK,
		ChatS2C.Common.GuildWithdrawal_ACK,
		ChatS2C.Common.GuildDisperse_ACK,
		ChatS2C.Common.GuildJoinAccept_NOT,
		ChatS2C.Common.GuildKick_NOT,
		ChatS2C.Common.ChatChannelChange_ACK,
		ChatS2C.Common.ChatOperNotice_NOT,
		ChatS2C.Common.ChatUserNotice_NOT,
		ChatS2C.Common.ChatAchieve_ACK,
		ChatS2C.Common.FriendPVP_ACK,
		ChatS2C.Common.FriendPVP_NOT,
		};
	}
}

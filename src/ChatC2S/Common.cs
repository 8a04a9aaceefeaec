/*
 * Declares the numeric RmiID for each ChatC2S call, from 5001 to 5013, as compile-time constants
 * and collects all thirteen in RmiIDList.
 */
using Nettention.Proud;

namespace ChatC2S
{
	public class Common
	{
		public const Nettention.Proud.RmiID Login_REQ = (Nettention.Proud.RmiID)5001;
		public const Nettention.Proud.RmiID Chat_REQ = (Nettention.Proud.RmiID)5002;
		public const Nettention.Proud.RmiID ChatGuild_REQ = (Nettention.Proud.RmiID)5003;
		public const Nettention.Proud.RmiID GuildJoin_REQ = (Nettention.Proud.RmiID)5004;
		public const Nettention.Proud.RmiID GuildJoinAccept_REQ = (Nettention.Proud.RmiID)5005;
		public const Nettention.Proud.RmiID GuildWithdrawal_REQ = (Nettention.Proud.RmiID)5006;
		public const Nettention.Proud.RmiID GuildKick_REQ = (Nettention.Proud.RmiID)5007;
		public const Nettention.Proud.RmiID GuildDisperse_REQ = (Nettention.Proud.RmiID)5008;
		public const Nettention.Proud.RmiID ChatChannelChange_REQ = (Nettention.Proud.RmiID)5009;

		public const Nettention.Proud.RmiID GuildChatRead_NOT = (Nettention.Proud.RmiID)5010;
		public const Nettention.Proud.RmiID Chat_Link_REQ = (Nettention.Proud.RmiID)5011;
		public const Nettention.Proud.RmiID ChatGuild_Link_REQ = (Nettention.Proud.RmiID)5012;

		public const Nettention.Proud.RmiID FriendMatch_REQ = (Nettention.Proud.RmiID)5013;

		/// <summary>
		/// RmiIDList is a static, non-readonly field, so every user shares the same writable array.
		/// It lists the constants in declaration order. A new constant appears in the list only if
		/// it is also added here.
		/// </summary>
		public static RmiID[] RmiIDList = new RmiID[]{
				Login_REQ,
			Chat_REQ,
			ChatGuild_REQ,
			GuildJoin_REQ,
			GuildJoinAccept_REQ,
			GuildWithdrawal_REQ,
			GuildKick_REQ,
			GuildDisperse_REQ,
			ChatChannelChange_REQ,
			GuildChatRead_NOT,
			Chat_Link_REQ,
			ChatGuild_Link_REQ,
			FriendMatch_REQ};
	}
}

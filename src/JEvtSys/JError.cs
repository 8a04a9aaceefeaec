namespace JEvtSys
{
	/// <summary>
	/// Result codes of the game protocols, sent as Int16 after the event id. Success is 0 under
	/// every name the code compares with (JNetClient.Dispatch: eSUCCESS, JNetRobot and the
	/// handlers: eFRET_OK, the boss RMI stub: PROTOCOL_RET_SUCCESS). The failure values are the
	/// ones the code names; their names double as string ids for the error text.
	/// </summary>
	public enum JError
	{
		eSUCCESS = 0,
		eFRET_OK = 0,
		PROTOCOL_RET_SUCCESS = 0,

		eFRET_FAILED = 1,
		eFRET_WRONG_AUTH_CODE,
		eFRET_ACCOUNT_BLOCK,
		eFRET_ACCOUNT_ALREADY_EXIST,
		eFRET_FRIEND_SEARCH_WRONG_NICK_LEN,
		eFRET_WORLD_RAID_DONATE_MAX,
		eFRET_WORLD_RAID_PLAY_TIME_NOT,
		eFRET_LOWER_JOKER_NOT_USE_EPIC,
		eFRER_NOT_PERMITTED_SERVER_OPERATING,
		eFRER_NOT_PERMITTED_SERVER_TRANSFER_BECAUSEOF_GUILD,
		PROTOCOL_RET_DUPLECONNECTION,
	}
}

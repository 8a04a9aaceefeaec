namespace JDefine
{
	/// <summary>
	/// Sizes of a raid: units in one player's party, players in a raid, and result rows (one per
	/// player, ranked first to third).
	/// </summary>
	public enum EBattleN
	{
		ePlayerUnitCnt = 3,
		eP2PMaxUserCnt = 3,
		eP2PMaxUnit = 3,
	}
}

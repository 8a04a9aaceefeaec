namespace JDefine
{
	/// <summary>
	/// Tabs of the party setup inventory; tab 0 lists the player's own units, eTower_Helper the
	/// helpers hired for the tower.
	/// </summary>
	public enum EPartyTabType
	{
		eTower_Helper = 1,
	}
}

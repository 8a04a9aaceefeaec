namespace Cache
{
	/// <summary>
	/// Money a reply hands to JAccountInfo.InsertMoney: the labyrinth pays labyrinth points, the
	/// guild dungeon and guild donation pay donation points.
	/// </summary>
	public enum EPayType
	{
		Labyrinth = (int)JClass.EMoneyType.eLabyrinthPoint,
		Dun_Guild = (int)JClass.EMoneyType.eUserDonatePoint,
	}
}

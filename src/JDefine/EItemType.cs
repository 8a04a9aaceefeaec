namespace JDefine
{
	/// <summary>
	/// Inventory item kinds as PageInven.RefreshItemList reads them (EMoneyType values).
	/// </summary>
	public enum EItemType
	{
		Item = (int)JClass.EMoneyType.eItem,
		ItemPiece = (int)JClass.EMoneyType.eItemPiece,
	}
}

/// <summary>
/// Gift kinds of gathering rewards; they are reward type bytes (the item is a consume item id).
/// </summary>
public enum EGiftTable
{
	Gold = JClass.EMoneyType.eGold,
	Cubic = JClass.EMoneyType.eCubic,
	Item = JClass.EMoneyType.eConsumeItem,
}

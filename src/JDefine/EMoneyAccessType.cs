namespace JDefine
{
	/// <summary>
	/// Money codes that are not account money: MatID_Coupon is the dungeon event's coupon count a
	/// finish reply carries. It is outside EMoneyType, so JAccountInfo.InsertMoney keeps nothing
	/// for it.
	/// </summary>
	public enum EMoneyAccessType
	{
		MatID_Coupon = 200,
	}
}

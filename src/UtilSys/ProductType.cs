namespace UtilSys
{
	/// <summary>
	/// Product types of shop rows (JDictShopInfo.m_byProductType), numbered like the reward
	/// types (ERandomBoxRewardType; 255 is a group box).
	/// </summary>
	public enum ProductType
	{
		UNIT = (int)JDict.ERandomBoxRewardType.eUnit,
	}
}

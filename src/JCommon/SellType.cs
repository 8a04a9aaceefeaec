namespace JCommon
{
	/// <summary>
	/// Costume sale kinds as DictMgrCommon weighs them: Gold is a costume always on sale for
	/// gold.
	/// </summary>
	public static class SellType
	{
		public const JDict.JDictCostumeInfo.ESellType Gold = JDict.JDictCostumeInfo.ESellType.eAlwaysSell;
	}
}

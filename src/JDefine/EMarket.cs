namespace JDefine
{
	/// <summary>
	/// Store codes of BundleHelper.GetMarketType: 2 pays through the ONE store (IapManager).
	/// </summary>
	public enum EMarket
	{
		ONE_STORE = 2,
	}
}

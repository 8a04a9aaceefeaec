namespace UtilSys
{
	/// <summary>
	/// Store codes BundleHelper.GetMarketType returns (1 Google Play, 2 ONE store, 10 China are
	/// the ones other code names by number).
	/// </summary>
	public static class MartketType
	{
		public const byte BAZAAR_CAFEBAZAAR = 11;
	}
}

/// <summary>
/// Store codes compared with BundleHelper.GetMarketType (a byte). The Amazon code is not in the
/// code; it only has to differ from the codes the code does use (1 this build's store, 2 ONE
/// store, 3 NHN TW, 10 China, 11 Cafe Bazaar).
/// </summary>
public static class BundleMarketType
{
	public const byte AmazonAppStore = 4;
}

/// <summary>
/// Store kinds as BundleHelper.GetMarketType reports them (1 = this build's store, 10 = China).
/// </summary>
public enum EMarketType
{
	eNHN_TW = 3,
}

namespace EventSys
{
	/// <summary>
	/// Curve of a key segment, read from the "alg" attribute: lin, inc, dec, bnc, set, dex, dexa.
	/// </summary>
	public enum Alg
	{
		Lin,
		Inc,
		Dec,
		Bnc,
		Set,
		Dex,
		DexA,
	}
}

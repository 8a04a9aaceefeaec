namespace EffectSys
{
	/// <summary>
	/// Player of a Trailer element (prefab slot 4): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildTrailer : EffChild
	{
	}
}

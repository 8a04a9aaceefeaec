namespace EffectSys
{
	/// <summary>
	/// Player of a Slash element (prefab slot 3): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildSlash : EffChild
	{
	}
}

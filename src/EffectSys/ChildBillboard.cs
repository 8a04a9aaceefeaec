namespace EffectSys
{
	/// <summary>
	/// Player of a Billboard element (prefab slot 1): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildBillboard : EffChild
	{
	}
}

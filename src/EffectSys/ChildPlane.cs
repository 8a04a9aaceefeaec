namespace EffectSys
{
	/// <summary>
	/// Player of a Plane element (prefab slot 0): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildPlane : EffChild
	{
	}
}

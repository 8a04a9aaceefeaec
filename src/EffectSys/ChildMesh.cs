namespace EffectSys
{
	/// <summary>
	/// Player of a Mesh element (prefab slot 5): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildMesh : EffChild
	{
	}
}

namespace EffectSys
{
	/// <summary>
	/// Player of a Particle element (prefab slot 2): it keeps the element's values like any EffChild and draws nothing.
	/// </summary>
	public class ChildParticle : EffChild
	{
	}
}

/// <summary>How an HP change shows on a unit's HP frame and body: none, healing, damage over time, or a hit.</summary>
public enum EPotEff
{
	None = 0,
	Heal,
	DotDmg,
	Damage,
}

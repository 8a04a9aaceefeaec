/// <summary>Kind of HP frame (UIUnitHPFrame): an ordinary unit frame, the raid boss bar, or a raid party member.</summary>
public enum EHPFrame
{
	Normal = 0,
	RaidBoss,
	RaidParty,
}

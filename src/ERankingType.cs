/// <summary>
/// Ranking kinds that RankingListElt formats by name; ids 1..27 are scores and 28..83 times, so
/// these follow them.
/// </summary>
public enum ERankingType
{
	eExp = 84,
	eTower,
	eActsTower,
	eArena,
	eHeltantDef,
	eWorldRaid,
	eEternityForest,
	eHellntDef_Time,
}

/// <summary>
/// Score kinds of an automatic battle run, stored as byte keys.
/// </summary>
public enum EScoreType
{
	eAreanScore = 1,
	eLenusScore,
	eLettiScore,
	eHeltantDefScore,
	eHeltantDefKillCnt,
	eHeltanDefCombine,
}

/// <summary>
/// How an achievement counts progress (ProgType column of the achieve table).
/// </summary>
public enum EAchieveProgType
{
	eNone = 0,
}

/// <summary>
/// Unit limits of a team battle: MAX_UNIT_COUNT units of a side stand on the field at once (the
/// Lenus party size); LettiArena keeps the rest of its party in reserve.
/// </summary>
public static class JUnit
{
	public const int MAX_UNIT_COUNT = 5;
}

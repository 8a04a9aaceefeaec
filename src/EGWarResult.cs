/// <summary>
/// Result of a guild war as the result message sends it.
/// </summary>
public enum EGWarResult
{
	eLose = 0,
	eWin,
	eDraw,
}

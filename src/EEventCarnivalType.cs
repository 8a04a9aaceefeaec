/// <summary>
/// Event kinds of the carnival list.
/// </summary>
public enum EEventCarnivalType
{
	eEvtCarnival = 1,
}

/// <summary>
/// Event kinds of the daily (relay) event list.
/// </summary>
public enum EEventType
{
	eEvtRelayAllClear = 1,
}

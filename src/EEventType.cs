/// <summary>
/// Event kinds of the daily (relay) event list.
/// </summary>
public enum EEventType
{
	eEvtRelayAllClear = 18,	// PageCarnivalReward reads these rows as type 18
}

namespace UtilSys
{
	/// <summary>
	/// Event ids of the event list (JEventInfo keys), as PageEventList.CheckEvent takes them.
	/// </summary>
	public enum EEvent : byte
	{
	}
}

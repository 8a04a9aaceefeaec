/// <summary>Whether a Heltant defence area is still open to play (Open) or its defence has ended (JHeltantDefAreaInfo.m_byAreaState).</summary>
public enum HeltantAreaState : byte
{
	Open = 0,
}

namespace JDict
{
    /// <summary>
    /// Guild war team, sent as a byte (user m_byTeam).
    /// </summary>
    public enum EGuildWarTeam
    {
        eRed = 0,
        eBlue = 1,
    }
}

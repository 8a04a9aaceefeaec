namespace JDict
{
    /// <summary>
    /// Guild war job of a user on the board, sent as a byte (user m_byJob).
    /// </summary>
    public enum EGuildWarJob
    {
        Team = 0,
        eSoldier,
        eScout,
        eScontact,
    }
}

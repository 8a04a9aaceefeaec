namespace JDict
{
    /// <summary>
    /// Guild war job of a user on the board, sent as a byte (user m_byJob), the values of EGWarJob:
    /// Team is the commander at the headquarters, who has no piece and selects tiles
    /// (JGuildWarManager.Click, job 3).
    /// </summary>
    public enum EGuildWarJob
    {
        eSoldier = 1,
        eScout,
        eScontact,
        Team = eScontact,
    }
}

namespace JDict
{
    /// <summary>
    /// Guild war team, sent as a byte (user and tile m_byTeam; 0 = a tile no team holds): team 1
    /// is red (its camp tile -9, GuildWarTile.SetTile), team 2 blue (-8).
    /// </summary>
    public enum EGuildWarTeam
    {
        eRed = 1,
        eBlue = 2,
    }
}

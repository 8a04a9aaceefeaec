namespace JDict
{
    /// <summary>
    /// Guild war position of a member (JGWarJobInfo, the lobby's job, the map user's m_byJob): 0 is
    /// no position and reads as a soldier (PageGuildWar._refresh_job); the guild war buffs name
    /// their job by these values (GuildWarBuff GWarJob: 21 soldier, 11 scout, 1-4 commander).
    /// </summary>
    public enum EGWarJob
    {
        eSoldier = 1,
        eScout,
        eCommander,
    }
}

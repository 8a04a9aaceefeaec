/// <summary>
/// Guild war constants.
/// </summary>
public static class GuildWar
{
    /// <summary>
    /// Jobs of a guild war user (JGuildWarUser.m_byJob).
    /// </summary>
    public static class USER_JOB_LIST
    {
        /// <summary>
        /// The guild master at the headquarters, who selects tiles (EGuildWarJob.Team).
        /// </summary>
        public const byte MASTER = (byte)JDict.EGuildWarJob.Team;
    }
}

namespace JDict
{
    /// <summary>
    /// Mail title kinds (PostTitleType column; sent as a byte). 0 is no title and 2 is the guild
    /// war title that carries its own text (PagePostList, PostElt).
    /// </summary>
    public enum EPostTitle
    {
        NONE = 0,
        eNone = NONE,
        eAchieve = 1,
        GUILD_WAR = 2,
        eGuildWar = GUILD_WAR,
        eQuest = 3,
        eMonthlyReward,
        eArena,
        eLenus,
        eLetti,
        eWorldRaidRank,
        eHeltantDefRank,
        eDailyRanking,
        eGuildRank,
    }
}

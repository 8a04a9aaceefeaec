namespace JClass
{
    /// <summary>
    /// Place where a pack advertisement can show (JPackAdInfo.m_byType).
    /// </summary>
    public enum EAdContentType
    {
        eContentsGate = 0,
        eAdventure,
        eAbyss,
        eGuildRaid,
        eLenus,
        eGreatMaze,
        eGuild,
        eArena,
        eRandomBox,
        eMine,
        eRaid,
        eTower,
        eShop,
        eMax,
    }
}

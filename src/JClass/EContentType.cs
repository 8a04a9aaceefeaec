namespace JClass
{
    /// <summary>
    /// Content (scene) kinds entered from the contents gate.
    /// </summary>
    public enum EContentType
    {
        eNone = 0,
        eAdventure,
        eAbyss,
        eRaid,
        eGuildRaid,
        eWorldRaid,
        eArena,
        eLenus,
        eLettiArena,
        eGreatMaze,
        eGuild,
        eMine,
        eTower,
        eHeltantDef,
        eEternityForest,
        eRandomBox,
        eShop,
        eMax,
    }
}

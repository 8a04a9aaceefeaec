namespace JDict
{
    /// <summary>
    /// Dungeon and content kinds. DunType cells of the dungeon table hold 1 (normal), 2 (elite)
    /// and 12 (hell), as DictDungeon.GetChapterRewardInfo reads them.
    /// </summary>
    public enum EDunType
    {
        eDunNone = 0,
        eDunNomal = 1,
        eDunElite = 2,
        eDunRaid = 3,
        eDunLabyrinth = 4,
        eTutorial = 5,
        eArena = 6,
        eAbyss = 7,
        eMineRob = 8,
        eRaid = 9,
        eTower = 10,
        eLenus = 11,
        eDunHell = 12,
        eLettiArena = 13,
        eSkirmish = 14,
        eGuildRaid = 15,
        eWorldRaid = 16,
        eHeltantDef = 17,
        eEternityForest = 18,
        eMax,
        eNone = 255,
    }
}

namespace JDict
{
    /// <summary>
    /// Help content keys (ContentType column of the help table). 15 (return bonus) and 16 (guild
    /// info) are set as numbers by their pages.
    /// </summary>
    public enum EHelpType
    {
        eTraining = 1,
        eArena,
        eLenus,
        eTower,
        eDwarf,
        eGuildBlackSmith,
        eGuildDonate,
        eGuildTribute,
        eGuildWar_Matching,
        eGuildWar,
        eRAID,
        eRAID_WORLD,
        eAbyss,
        eMakingItem,
        eLuckyEvent = 17,
        eHeltantDef,
        eLettiArena,
        eEternityForest,
        eGuildRaid,
        eTowerScore,
    }
}

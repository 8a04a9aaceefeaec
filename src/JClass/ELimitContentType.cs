namespace JClass
{
    /// <summary>
    /// Contents the server can switch on and off (JContentsOnOffInfo.m_byContentsID and the
    /// LimitContentType columns of the tables).
    /// </summary>
    public enum ELimitContentType
    {
        eNone = 0,
        eAdventure_General,
        eAdventure_Elite,
        eAdventure_Hell,
        eArena,
        eLenus,
        eGuild,
        eGuildGong,
        eGuildRaid,
        eGuildWar,
        eBossRaid_General,
        eBossRaid_World,
        eDimention,
        eMine,
        eTower,
        eSpirit,
        eHeltantDef,
        eEternityForest,
        eMax,
    }
}

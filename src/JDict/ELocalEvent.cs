namespace JDict
{
    /// <summary>
    /// Event kinds of the event table (EventType column).
    /// </summary>
    public enum ELocalEvent
    {
        eElitDunDefault = 1,
        eElitDunEvent,
        eUnitDefeat,
        eDunClear,
        eEliteDunClear,
        eUnitGain,
        eUnitUpgStep,
        eEquipUpgStep,
        eLenusLeague,
        eLocalNotice,
        eSevenDay,
        eLimitedPeriodChargeDailyCubic,
        eEventFinish,
    }
}

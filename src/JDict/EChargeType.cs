namespace JDict
{
    /// <summary>
    /// Kind of a charge product (m_byProductType; 0 = cubic, as Info.CHARGE_TYPE.NORMAL) or of a
    /// period pack (m_byPackType, 1 by default). The level-up and unit-collection packs are 3 and 4,
    /// the pack types PageMgr.CheckPeriodPackOpen asks for (ChargePeriodPackOpen_REQ(byPackType)).
    /// </summary>
    public enum EChargeType
    {
        CHARGE = 0,
        eAdvertisePack = 1,
        eLvLimitPack = 3,	// the condition PageMgr.CheckPeriodPackOpen sends after a level-up (4: a unit collected)
        eUnitCollectPack,
        CHAT,
        eMAX,
    }
}

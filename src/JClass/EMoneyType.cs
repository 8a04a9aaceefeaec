namespace JClass
{
    /// <summary>
    /// Kind of a reward, price or amount, sent as a byte (m_byRewardType). Item kinds share the
    /// numbers of JDict.ERandomBoxRewardType (DynamicSlot.SetRewardInfo reads one as the other)
    /// and the account moneys lie strictly between 51 and 70 (DynamicSlot's money range, eStart
    /// and eMoneyMax of JAccountInfo.GetCurAmount).
    /// </summary>
    public enum EMoneyType
    {
        eNone = 0,
        NONE = eNone,
        eUnitPiece = 2,
        eItem = 3,
        eItemPiece = 4,
        eConsumeItem = 5,
        eSpiritStone = 6,
        eEquipItemPiece,
        eKillCount,
        eStart = 51,
        eGold = 52,
        eCubic,
        eGogi,
        eExp,
        eArenaPoint,
        eGuildDonatePoint,
        eUserDonatePoint,
        eAbyssPoint,
        eLenusPoint,
        eLabyrinthPoint,
        eMineCandle,
        eRestPoint,
        eGuildWarPoint,
        eLettiMoney,
        eHeltantDefPoint,
        eEternityForestPoint,
        eVIPPoint,
        eMoneyMax = 70,
        eMaxMoney,
        eMax,
    }
}

namespace JDict
{
    /// <summary>
    /// Kind of a consume item (Type column of the consume item table). Type 1 is the sweep
    /// ticket, which the code tests by number (PageSelectZone, Info.GetSweepTicketCount).
    /// </summary>
    public enum EConsumeItemType
    {
        eNone = 0,
        eExp = 2,
        eTrainingStone,
        eTrainingTicket,
        eCustomizing,
        eRedMagicStone,
        eSmeltingStep,
        eSmeltingGrade,
        eUnitLowerJokerPiece,
        eUnitJokerPiece,
        eSTRBook,
        eDEXBook,
        eWISBook,
        eGoldGacha,
        eCubicGacha,
        ePremiumCubicGacha,
        eGoldGacha10,
        eCubicGacha10,
        ePremiumCubicGacha10,
        eFreeTraining,          // 20: PageTraining reads type 20 as the free training item
        eEquipPromotion,
        eServerTransfer,
        eChoiceReward,
        eAwakeStone,
        ePotion,
        eRandomBox,
        eAccountLvUp,
        eDecompose,
    }
}

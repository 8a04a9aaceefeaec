namespace JDict
{
    /// <summary>
    /// Achieve type ids (AchieveType column of the achieve table) that pages test by name.
    /// </summary>
    public enum EAchieveType
    {
        eGogi_acc_consume_amount = 1,
        eCubic_acc_consume_amount,
        eGame_connect_acc_count,
    }
}

namespace JDict
{
    /// <summary>
    /// Achieve type ids counted during battle (AchieveTag).
    /// </summary>
    public enum AchieveType
    {
        eThisNomalCombo = 101,
        eThisEliteCombo,
        eThisHellCombo,
        ePvpMaxCombo,
    }
}

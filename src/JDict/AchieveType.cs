namespace JDict
{
    /// <summary>
    /// Achieve type ids counted during battle (AchieveTag); 101, 102 are JDefine.JAchieveContents'.
    /// </summary>
    public enum AchieveType
    {
        eThisNomalCombo = 111,
        eThisEliteCombo,
        eThisHellCombo,
        ePvpMaxCombo,
    }
}

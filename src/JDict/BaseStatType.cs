namespace JDict
{
    /// <summary>
    /// Base stats, numbered from 1 without gaps: callers loop 1..Count.
    /// </summary>
    public enum BaseStatType
    {
        STR = 1,
        DEX,
        WIS,
        DUR,
    }
}

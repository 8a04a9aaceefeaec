namespace JDict
{
    /// <summary>
    /// Element kind of a help line (EltType column of the help table).
    /// </summary>
    public enum EHelpEltType
    {
        eTitle = 0,
        eSimpleText,
        eMultiText,
        eBlockText,
        eRankText,
        eRankReward,
        eRankList,
    }
}

namespace JDict
{
    /// <summary>
    /// Stage of the guild war as the guild war page shows it.
    /// </summary>
    public enum EGWarstate
    {
        eNone = 0,
        eMatching,
        ePrepareWar,
        eWar,
        eFinishWar,
    }
}

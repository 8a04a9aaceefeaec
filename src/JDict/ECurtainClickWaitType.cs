namespace JDict
{
    /// <summary>
    /// What a talk box curtain waits for before it lifts.
    /// </summary>
    public enum ECurtainClickWaitType
    {
        eDefault = 0,
        eWait1sec,
        eCharMove,
        eCharTag,
        eCharAttack,
        eCharAvoid,
        eCharSkill,
        eAutoBattle,
    }
}

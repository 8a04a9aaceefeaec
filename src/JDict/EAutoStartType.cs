namespace JDict
{
    /// <summary>
    /// Trigger of a talk box that starts by itself (the start row keeps it in its Param).
    /// </summary>
    public enum EAutoStartType
    {
        eEnterZone = 1,
        eChapterSelect,
        eDungeonStart,
        eDungeonClear,
        eDungeonReward,
        eAttackHit,
        eEndCinematic,
        eEnterEliteDungeon,
        eEnterAbyss,
        eSweepable,
        eBlitzEnemy,
    }
}

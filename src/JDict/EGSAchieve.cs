namespace JDict
{
    /// <summary>
    /// Game service achievement kinds (Type column of the GoogleService table).
    /// </summary>
    public enum EGSAchieve
    {
        eUnitCount = 1,
        eDimensionPull,
        eLenusPlay,
        eLabyrinthPlay,
        eAbyssPlay,
        eArenaPlay,
        eLenusGrade,
        eChapClear,
        eEliteChapClear,
    }
}

namespace JDict
{
    /// <summary>
    /// Help content keys set by dungeon pages; they share the key space of EHelpType.
    /// </summary>
    public enum EDunHelpType
    {
        eLabyrinth = 23,
    }
}

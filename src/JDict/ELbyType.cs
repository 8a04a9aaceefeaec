namespace JDict
{
    /// <summary>
    /// Labyrinth kind, read from the table as a byte (Dict.GetData). eMAX means no type chosen.
    /// </summary>
    public enum ELbyType
    {
        eA_Type = 1,
        eB_Type,
        eC_Type,
        eMAX,
        eNotSelected,
    }
}

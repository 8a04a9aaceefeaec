namespace JClass
{
    /// <summary>
    /// Who may see a player's units (m_byUnitInfoOpenState).
    /// </summary>
    public enum EUnitInfoOpenState
    {
        eAllOpen = 0,
        eGuildOpen,
        eClosed,
        EUIOS_FORBIDDEN,
    }
}

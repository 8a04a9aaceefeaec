namespace JDict
{
    /// <summary>
    /// Unit abilities, numbered from 1 without gaps: callers loop 1..Count and equipment effect
    /// indices are cast to it.
    /// </summary>
    public enum AbilityType
    {
        MaxHP = 1,
        Attack,
        PhysicDefence,
        MagicDefence,
        Critical,
        Dodge,
        Hit,
    }
}

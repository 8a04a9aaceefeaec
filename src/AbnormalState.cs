/// <summary>
/// Abnormal state a magic effect puts on its target (JDictMagicEffectInfo.m_eAbState). The values
/// index UnitBattle.abnormal (14 slots) and equal the MagicEffectEltType members of the same
/// names, which share them with the matching immunity slots.
/// </summary>
public enum AbnormalState
{
    None = 0,
    Freeze = 2,
    Electric = 3,
    Stone = 4,
    Paralysis = 5,
    Stun = 6,
    PoisonousDrug = 9,
    Attraction = 11,
    Sleep = 12,
    PerfectStun = 13,
}

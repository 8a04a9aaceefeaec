namespace JDict
{
    /// <summary>
    /// Indices into a unit's buff totals (JFloat[62], indexed by MagicEffectEltType), so each value is
    /// the matching effect kind. The two attack-rate kinds have no effect kind and stay at the
    /// unused slot 0.
    /// </summary>
    public enum EBaseAbility
    {
        eMaxHP = MagicEffectEltType.MaxHP,
        eCri = MagicEffectEltType.CriticalPoint,
        eCriDmg = MagicEffectEltType.AtkCritical,
        eDodge = MagicEffectEltType.DodgePoint,
        eHit = MagicEffectEltType.HitPoint,
        eAllAtk = MagicEffectEltType.AtkAll,
        ePAtk = MagicEffectEltType.AtkPhysic,
        eMAtk = MagicEffectEltType.AtkMagic,
        ePAtkRate = 0,
        eMAtkRate = 0,
    }
}

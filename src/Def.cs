/// <summary>
/// Definitions of the battle code.
/// </summary>
public static class Def
{
    /// <summary>
    /// Buff totals World.EventHit reads from UnitBattle.buffVal, which is indexed by the magic
    /// effect element type; each member is the element that holds that value.
    /// </summary>
    public enum ExtraBuffType
    {
        DmgTypeUp = (int)JDict.MagicEffectEltType.AtkAll,
        DmgPhysicUp = (int)JDict.MagicEffectEltType.AtkPhysic,
        DmgMagicUp = (int)JDict.MagicEffectEltType.AtkMagic,
        DmgNearUp = (int)JDict.MagicEffectEltType.AtkNear,
        DmgDistantUp = (int)JDict.MagicEffectEltType.AtkShoot,
        AttackUpOnCritical = (int)JDict.MagicEffectEltType.AtkCritical,
        DmgMagicItemIgnore = (int)JDict.MagicEffectEltType.DmgRecvChangeAll,
        DmgPhysicItemIgnore = (int)JDict.MagicEffectEltType.DmgRecvChangePhy,
        DmgMagicMagicIgnore = (int)JDict.MagicEffectEltType.DmgRecvChangeMag,
        DmgAbsorb = (int)JDict.MagicEffectEltType.DrainDmg,
        DmgContra = (int)JDict.MagicEffectEltType.ReflectDmg,
        Freeze = (int)JDict.MagicEffectEltType.StopMotion,
        TouchForceToZero = (int)JDict.MagicEffectEltType.Fortress,
        DmgImmune = (int)JDict.MagicEffectEltType.NoDamage,
        DmgAddByDef = (int)JDict.MagicEffectEltType.AtkAllRate,
        BuffAdd_Blind = (int)JDict.MagicEffectEltType.HitChangeHP,
        BuffAdd_Silence = (int)JDict.MagicEffectEltType.HitStopMotion,
    }
}

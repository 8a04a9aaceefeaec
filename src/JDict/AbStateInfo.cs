using UnityEngine;

namespace JDict
{
    /// <summary>
    /// Abnormal state a hit tries to put on its target: the state, the attacker's effect point and
    /// the immunity slot (buffVal index) that resists it. The static helpers give each state's
    /// name, colour, immunity slot and whether it takes control away.
    /// </summary>
    public class AbStateInfo
    {
        public AbnormalState m_type = AbnormalState.None;
        public float m_effPoint;
        public MagicEffectEltType m_immuneType = MagicEffectEltType.RegistAbnormal;

        public AbStateInfo()
        {
        }

        public AbStateInfo(AbnormalState type, float effPoint)
        {
            m_type = type;
            m_effPoint = effPoint;
            m_immuneType = getAbnormalImmuneType(type);
        }

        /// <summary>
        /// Display name, from the string table entry "ABNORMAL_" + state name.
        /// </summary>
        public static string getAbnormalStr(AbnormalState type)
        {
            return STR.Get("ABNORMAL_" + type.ToString());
        }

        public static Color getAbnormalCol(AbnormalState type)
        {
            switch (type)
            {
                case AbnormalState.Freeze: return new Color(0.5f, 0.85f, 1f, 1f);
                case AbnormalState.Electric: return new Color(1f, 1f, 0.4f, 1f);
                case AbnormalState.Stone: return new Color(0.6f, 0.6f, 0.6f, 1f);
                case AbnormalState.Paralysis: return new Color(1f, 0.85f, 0.3f, 1f);
                case AbnormalState.Stun:
                case AbnormalState.PerfectStun: return new Color(1f, 0.6f, 0.2f, 1f);
                case AbnormalState.PoisonousDrug: return new Color(0.5f, 1f, 0.3f, 1f);
                case AbnormalState.Attraction: return new Color(1f, 0.5f, 0.8f, 1f);
                case AbnormalState.Sleep: return new Color(0.7f, 0.6f, 1f, 1f);
            }
            return Color.white;
        }

        /// <summary>
        /// Immunity slot of each state; a state without its own immunity is resisted by the general
        /// abnormal resistance only.
        /// </summary>
        public static MagicEffectEltType getAbnormalImmuneType(AbnormalState type)
        {
            switch (type)
            {
                case AbnormalState.Freeze: return MagicEffectEltType.ImmuneFreeze;
                case AbnormalState.Electric: return MagicEffectEltType.ImmuneShocked;
                case AbnormalState.Stone: return MagicEffectEltType.ImmuneRope;
                case AbnormalState.Paralysis: return MagicEffectEltType.ImmuneParalyzed;
                case AbnormalState.Stun:
                case AbnormalState.PerfectStun: return MagicEffectEltType.ImmuneStun;
                case AbnormalState.PoisonousDrug: return MagicEffectEltType.ImmunePoison;
                case AbnormalState.Attraction: return MagicEffectEltType.ImmuneConfus;
                case AbnormalState.Sleep: return MagicEffectEltType.ImmuneFear;
            }
            return MagicEffectEltType.RegistAbnormal;
        }

        /// <summary>
        /// States that take control of the unit away (ControlImmune also resists them); poison and
        /// electric shock only hurt.
        /// </summary>
        public static bool IsAbnormalControls(AbnormalState type)
        {
            switch (type)
            {
                case AbnormalState.Freeze:
                case AbnormalState.Stone:
                case AbnormalState.Paralysis:
                case AbnormalState.Stun:
                case AbnormalState.PerfectStun:
                case AbnormalState.Attraction:
                case AbnormalState.Sleep:
                    return true;
            }
            return false;
        }
    }
}

using UtilSys;

namespace JDict
{
    /// <summary>
    /// One element of a magic effect: what it changes (a MagicEffectEltType), by how much at
    /// level 1 and how much more per level.
    /// </summary>
    public class JDictMagicEffectElt
    {
        public JByte m_byType = (byte)0;
        public JFloat m_fValue = 0f;
        public JFloat m_fGrowth = 0f;
        public string m_strDesc = string.Empty;

        public MagicEffectEltType m_eType { get { return (MagicEffectEltType)(byte)m_byType; } }

        public JDictMagicEffectElt()
        {
        }

        public JDictMagicEffectElt(JDictMagicEffectElt right)
        {
            m_byType = right.m_byType;
            m_fValue = right.m_fValue;
            m_fGrowth = right.m_fGrowth;
            m_strDesc = right.m_strDesc;
        }

        /// <summary>
        /// Value at a level (level 1 = m_fValue, each level above adds m_fGrowth), scaled by the
        /// unit grade's skill ratio like the rest of a unit's skills (UnitBattle, grade 1 = 1).
        /// </summary>
        public float GetLvValue(byte lv, byte grade)
        {
            float value = (float)m_fValue + (float)m_fGrowth * (lv > 1 ? lv - 1 : 0);
            JDictUnitGrade gradeInfo = Info.Unit.GetUnitGrade(grade);
            if (gradeInfo != null)
                value *= (float)gradeInfo.m_fSkillDamageRatio;
            return value;
        }
    }
}

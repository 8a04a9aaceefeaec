/*
 * Plain record for one unit level: total experience, effect points, average battle point, attack
 * and HP, and a recommended grade.
 */
using JDefine;
using UtilSys;

namespace JDict
{
    public class JDictUnitLevel
    {
        //-------------------------------------------------------
        public JInt m_nLevel;
        public JInt m_nTotalExp;
        public JInt m_nEffPoint;
        public JFloat m_fAvgBattlePoint;
        public JFloat m_fAvgAttack;
        public JFloat m_fAvgHP;
        public JByte m_byRecommendGrade;

        //-------------------------------------------------------
    }
}

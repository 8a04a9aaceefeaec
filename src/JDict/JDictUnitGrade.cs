/*
 * Plain record for one unit grade: per-step and total piece and gold costs, a return count, and
 * stat growth and skill damage ratios.
 */
using JDefine;
using UtilSys;

namespace JDict
{
    public class JDictUnitGrade
    {
        //-------------------------------------------------------
        public JByte m_byGrade;
        public int m_nReqPieceCnt;
        public int m_nTotReqPieceCnt;
        public int m_nReqGold;
        public int m_nTotReqGold;
        public int m_nCreateUnitRetunCnt;
        public JFloat m_fBaseStatGrowthRatio;
        public JFloat m_fSkillDamageRatio;
        //-------------------------------------------------------
    }
}

/*
 * Plain record of one awakening grade: piece, stone and gold costs, plus skill level and stat
 * bonuses.
 */
using JDefine;
using UtilSys;

namespace JDict
{
    public class JDictUnitAwaken
    {
        public JByte m_byGrade;
        public JInt m_nReqPieceCnt;
        public JInt m_nReqStoneCnt;
        public JInt m_nReqGold;

        public JByte m_byAddSkillLv;
        public JFloat m_fBonusStatRatio_Normal;
        public JFloat m_fBonusStatRatio_Epic;
    }

}

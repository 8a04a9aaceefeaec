/*
 * Describes one promotion step and works out its required level, adding a unit's extra requirement
 * when a unit is given.
 */
using UnityEngine;

using JDefine;
using UtilSys;

namespace JDict
{
    public class JDictUnitPromotion
    {
        //-------------------------------------------------------
        public JByte m_byUpgStep;
        public string m_strName;
        public byte m_byColorType;
        public byte m_byColorStep;
        public int m_nDemandLv;
        public int m_nDemandGold;
        public byte m_bySkillCnt;
        public JFloat m_fBaseStatRatio;
        public byte m_by3DModelStep;

        public JDictUnitPromotion()
        {
            m_byUpgStep = (byte)0;
            // -1 stays as the demand level and gold until they are assigned.
            m_nDemandLv = -1;
            m_nDemandGold = -1;
            m_bySkillCnt = 0;
            m_by3DModelStep = 0;
        }

        public int GetDemandLv(DictUnitInfo unitInfo)
        {
            // A null unit gives the base level. Otherwise the unit's extra is added, e.g. 30 plus
            // 5 gives 35.
            if(unitInfo == null)
            {
                return m_nDemandLv;
            }

            return m_nDemandLv + unitInfo.m_sAddPromotionReqLevel;
        }
        //-------------------------------------------------------
    }
}

/*
 * Holds one unit's static definition: names, skills, resources, ratios, growth stats and special
 * effects. It has little logic of its own. Small byte codes are read through bool properties:
 * pierce is code 1, and the immune code is split into 1, 2 and 3. Two lookups return fallbacks
 * rather than throwing: a growth stat that is absent gives 0, and an out-of-range special effect
 * index gives -1. An epic flag only counts for heroes.
 */
using System;
using System.Collections.Generic;

using JDefine;
using UnityEngine;
using UtilSys;

namespace JDict
{
    public class DictUnitInfo
    {
        public bool isHero = false;
        public JShort m_sUnitID = (short)-1;
        public string m_strNick = string.Empty;
        public string m_strName = string.Empty;
        public string m_strDesc = string.Empty;
        public JByte m_byPierceUnit = (byte)0;
        public JByte m_byImmuneUnit = (byte)0;
        public List<JShort> m_listSkill = new List<JShort>();
        public string m_strActionID = string.Empty;
        public string m_strResource = string.Empty;
        public string m_strBodyType = string.Empty;
        public string m_strIcon = string.Empty;
        public byte m_byCreateGrade = 1;

        public JByte m_bySpecialStat = (byte)0;

        /// <summary>
        /// Growth value per base stat type, keyed by the type's byte value.
        /// </summary>
        public Dictionary<JByte, JFloat> m_dicGrowthStat = new Dictionary<JByte, JFloat>();

        public float m_fCooltimeRatio = 1.0f;
        public float m_fAnormalReduce = 1.0f;
        public bool isHeroTypeMon = false;
        public JByte m_byWoman = (byte)0;
        public float m_fMineRatio = 1.0f;
        public List<JShort> m_listSpecialEff = new List<JShort>();
        public bool m_bEpicHero = false;
        public bool m_bConcentrate = false;
        public SkillAttrType m_norAttrType;
        public JFloat m_fTaginSkillEnergy = (float)0.0f;
        public JFloat m_fTagoutSkillEnergy = (float)0.0f;
        public SkillRangeType m_norRangeType;
        public bool m_bNearestAttack = false;
        public ActionUnitInfo m_jActionInfo = new ActionUnitInfo();
        public float m_fDistForWorldGUI = 0;
        
        public short m_sAddPromotionReqLevel = 0;

        //-------------------------------------------------------
        public bool m_bPierceUnit
        {
            // Only a code of exactly 1 counts. Any other nonzero value reads as false.
            get { return m_byPierceUnit == (byte)1; }
        }

        //-------------------------------------------------------
        public bool m_bImmuneUnit
        {
            // The three immune properties are mutually exclusive, since each tests a different
            // value of the same byte.
            get { return m_byImmuneUnit == (byte)1; }
        }

        //-------------------------------------------------------
        public bool m_bPImmuneUnit
        {
            get { return m_byImmuneUnit == (byte)2; }
        }

        //-------------------------------------------------------
        public bool m_bMImmuneUnit
        {
            get { return m_byImmuneUnit == (byte)3; }
        }

        //-------------------------------------------------------
        public bool m_bWoman
        {
            // Unlike the immune codes, any nonzero value counts here.
            get { return m_byWoman != (byte)0; }
        }

        //-------------------------------------------------------
        public float GetGrowthStat(BaseStatType type)
        {
            if (m_dicGrowthStat.ContainsKey((byte)type) == false)
                return 0;

            return (float)m_dicGrowthStat[(byte)type];
        }

        //-------------------------------------------------------
        public short GetSpecialEff(int idx)
        {
            // Negative or too-large indexes return -1 instead of throwing.
            if (idx < 0 || idx >= m_listSpecialEff.Count)
                return -1;

            return (short)m_listSpecialEff[idx];
        }

        public bool isEpicHero
        {
            // m_bEpicHero has no effect unless isHero is also set.
            get { return isHero && m_bEpicHero; }
        }
    }
}

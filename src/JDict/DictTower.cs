/*
 * Holds tower data records for floors, buffs and helper units, with no loading logic here. Floor
 * fields use UtilSys wrapper types. The battle type is exposed as an enum and as a party type, and
 * the score maxima are read through m_jMaxScoreInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using JClass;


namespace JDict
{
    public class JDictTowerFloorInfo
    {
        public UtilSys.JByte m_byFloor;
        public UtilSys.JByte m_byBattleType;
        /// <summary>
        /// Converts through byte both ways, so the stored wrapper and the enum always describe the
        /// same value.
        /// </summary>
        public ETwrFloorType m_eBattleType
        {
            get { return (ETwrFloorType)(byte)m_byBattleType; }
            set { m_byBattleType = (byte)value; }
        }

        public string m_strFloorName;
        public string m_strMapName;
        public UtilSys.JShort m_sBaseRewardCnt;
        public UtilSys.JShort m_sRandomBoxID;
        public UtilSys.JFloat m_fAbilityRatio;
        public UtilSys.JFloat m_fCooltimeRatio;
        public UtilSys.JShort m_sEnemyBuffID;
        public UtilSys.JShort m_sFiledEffID1;
        public UtilSys.JShort m_sFiledEffID2;

        public JScoreInfo m_jMaxScoreInfo;

        /// <summary>
        /// Each score property reads m_jMaxScoreInfo, which is set nowhere in this class.
        /// </summary>
        public int m_nBaseScore { get { return m_jMaxScoreInfo.m_nBaseScore; } }
        public int m_nClearScore { get { return m_jMaxScoreInfo.m_nClearScore; } }
        public int m_nHPScoreMax { get { return m_jMaxScoreInfo.m_nHPScore; } }
        public int m_nTimeScoreMax { get { return m_jMaxScoreInfo.m_nTimeScore; } }
        public int m_nDamageScoreMax { get { return m_jMaxScoreInfo.m_nDamageScore; } }
        public int m_nTotalScoreMax { get { return m_jMaxScoreInfo.m_nTotalScore; } }

        public int GetMaxScore(int index)
        {
            return m_jMaxScoreInfo.GetScore(index);
        }

		/// <summary>
		/// Adv, Abyss, Mine and Arena map to their tower party types; any other floor type falls
		/// back to TWR_Battle.
		/// </summary>
		public PartyType floorPartyType
        {
            get
            {
                switch(m_eBattleType)
                {
					case ETwrFloorType.Adv: return PartyType.TWR_Battle;
					case ETwrFloorType.Abyss: return PartyType.TWR_Abyss;
					case ETwrFloorType.Mine: return PartyType.TWR_Mine;
					case ETwrFloorType.Arena: return PartyType.TWR_Arena_1;
                }
                return PartyType.TWR_Battle;
            }
        }

        public UtilSys.JShort m_sFloorLevel;
        public UtilSys.JByte m_sEnemyGrade;
        public List<UtilSys.JShort> m_listEnemyIDs = new List<UtilSys.JShort>();
        public UtilSys.JShort m_sBossID;             //! 보스던전 보스ID. 보스던젼 때문에 int16 처리
    }
    //------------------------------------------------------------------------------
    public class JDictTowerBuffInfo
    {
        public short m_sID = 0;
        public bool m_bIsShopBuff = false;
        public bool m_bIsHealBuff = false;
        public float m_fHealRatio = 0.0f;
        public string m_strName;
        public short m_sMagicEffID = 0;
        public string m_strIcon;
        public string m_strShopIcon;
        public int m_nBasePrice = 0;

        /// <summary>
        /// Returns m_nBasePrice for every floor; byFloor does not affect the result.
        /// </summary>
        public int GetPrice(byte byFloor)
        {
            return m_nBasePrice;
        }
    }

    public class JDictTowerHelperInfo
    {
        /// <summary>
        /// Defaults of -1 mark the unit and price as unset until assigned.
        /// </summary>
        public short m_sUnitID = -1;
        public bool m_bIsUseEnable = false;
        public int m_nBasePrice = -1;
    }


}

/*
 * Holds client-side data for the Eternity Forest: one forest's number, grade, count of surviving
 * boss units, a representative boss unit, each boss unit's HP keyed by a byte, and the clear flag,
 * plus a small record pairing one of the player's unit UIDs with its HP.
 */
using System.Collections.Generic;


namespace JClass
{
    // 클라이언트가 본 영원의 숲 정보(임시)
    public class JEternityForestInfo
    {
        public byte m_byForestNum;                   // 숲 번호
        public byte m_byGrade;                       // 난이도
        public byte m_byBotUnitCount;                // 보스 몬스터 생존 유닛 수
        public short m_siUnitID;                     // 대표 보스유닛 아이디
        public Dictionary<byte, JUnitHPInfo> m_dicBotUnitHPInfo;  // 보스 몬스터의 체력(순서대로)
        public bool m_bIsVictory;                    // 클리어 여부

        public JEternityForestInfo()
        {
            m_byForestNum = 0;
            m_byGrade = 0;
            m_byBotUnitCount = 0;
            m_siUnitID = 0;
            // Created empty so callers can add HP entries without a null check.
            m_dicBotUnitHPInfo = new Dictionary<byte, JUnitHPInfo>();
            m_bIsVictory = false;
        }

        /// <summary>
        /// Copies the scalar fields but assigns the same dictionary reference, so HP entries
        /// changed through either object are seen by both.
        /// </summary>
        public JEternityForestInfo(JEternityForestInfo _info)
        {
            m_byForestNum = _info.m_byForestNum;
            m_byGrade = _info.m_byGrade;
            m_byBotUnitCount = _info.m_byBotUnitCount;
            m_siUnitID = _info.m_siUnitID;
            m_dicBotUnitHPInfo = _info.m_dicBotUnitHPInfo;
            m_bIsVictory = _info.m_bIsVictory;
        }
    }

    public class JEternityForestMyUnitInfo
    {
        public long m_nUnitUID;
        public float m_fHP;

        public JEternityForestMyUnitInfo()
        {
            m_nUnitUID = -1;
            m_fHP = 0f;
        }
    }
}

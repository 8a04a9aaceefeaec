/*
 * Holds one tower helper unit: its DB UID, unit ID, level, grade, employed flag and HP, with -1 or
 * zero as the unset defaults.
 */
namespace JClass
{
    public class JTowerHelperInfo
    {
        //유닛 DB UID
        public long m_nUnitUID;

        //유닛 ID
        public short m_sUnitID;

        //유닛 레벨
        public short m_sUnitLv;

        //성급
        public byte m_byGrade;

        //고용되었는가 
        public bool m_bIsEmploy;

        //HP
        public float m_fHP;


        public JTowerHelperInfo()
        {
            m_nUnitUID = -1;
            m_sUnitID = -1;
            m_sUnitLv = -1;
            m_byGrade = 0;
            m_bIsEmploy = false;
            m_fHP = 0.0f;
        }


    }
}

/*
 * Holds one equipment entry's index, level, upgrade step, smelting step and grade as UtilSys.JByte
 * fields and its enchant level as a UtilSys.JShort, each set to zero by the constructor, with no
 * behaviour of its own.
 */
namespace JClass
{
    // 장비 구조체(인포)
    public class JEquipmentInfo
    {
        // 고유 인덱스(장비 테이블인덱스)
        public UtilSys.JByte m_byIdx;
        public UtilSys.JByte m_byLv;
        // 강화 단계.
        public UtilSys.JByte m_byUpgStep;
        // 제련 단계.
        public UtilSys.JByte m_bySmeltingStep;

        public UtilSys.JByte m_bySmeltingGrade;
        public UtilSys.JShort m_sEnchantLevel;        

        // 생성자
        public JEquipmentInfo()
        {
            m_byIdx = 0;
            m_byLv = 0;
            m_byUpgStep = 0;
            m_bySmeltingStep = 0;
            m_bySmeltingGrade = 0;
            m_sEnchantLevel = 0;
        }

    };
}

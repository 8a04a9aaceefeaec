/*
 * Holds a unit's full state on top of the minimal info: equipment, skill levels, training,
 * transcendence, costumes, battle score and ability book. The default constructor and the one
 * taking minimal info call Init, which gives every collection a new empty instance, while the copy
 * constructor takes the source's collection references directly.
 */
using System.Collections.Generic;
using UtilSys;

namespace JClass {
    public class JUnitInfo : JUnitMinInfo {
        public Dictionary<byte, JEquipmentInfo> m_dictEquipment;
        public List<JByte> m_listSkillLv;
        public byte m_byTrainingStep;
        public Dictionary<JByte, JShort> m_dictTrainingStatVal;
        public List<JByte> m_listTranscendLv;

        public JShort m_sCostumeID;
        public List<JShort> m_listCostumeID;

        public int m_iBattleScore;
        public Dictionary<JByte, JShort> m_dictAbilityBook;

        public JUnitInfo() {
            Init();
        }

        /// <summary>
        /// Copies only the base identity and progression fields, then Init gives fresh empty
        /// collections and sets the costume ID to -1.
        /// </summary>
        public JUnitInfo(JUnitMinInfo _right) {
            this.m_nUnitUID = _right.m_nUnitUID;
            this.m_sUnitID = _right.m_sUnitID;
            m_nUnitExp = _right.m_nUnitExp;
            m_byUnitGrade = _right.m_byUnitGrade;
            m_byUpgStep = _right.m_byUpgStep;
            m_byAwakenGrade = _right.m_byAwakenGrade;

            Init();
        }

        /// <summary>
        /// Init is not called, so both objects share the same dictionary and list instances and a
        /// change through one is seen through the other.
        /// </summary>
        public JUnitInfo(JUnitInfo _right) {
            this.m_nUnitUID = _right.m_nUnitUID;
            this.m_sUnitID = _right.m_sUnitID;
            m_nUnitExp = _right.m_nUnitExp;
            m_byUnitGrade = _right.m_byUnitGrade;
            m_byUpgStep = _right.m_byUpgStep;
            m_byAwakenGrade = _right.m_byAwakenGrade;
            m_dictEquipment = _right.m_dictEquipment;
            m_listSkillLv = _right.m_listSkillLv;
            m_byTrainingStep = _right.m_byTrainingStep;
            m_dictTrainingStatVal = _right.m_dictTrainingStatVal;
            m_listTranscendLv = _right.m_listTranscendLv;
            m_sCostumeID = _right.m_sCostumeID;
            m_listCostumeID = _right.m_listCostumeID;
            m_iBattleScore = _right.m_iBattleScore;
            m_dictAbilityBook = _right.m_dictAbilityBook;
        }

        void Init() {
            m_dictEquipment = new Dictionary<byte, JEquipmentInfo>();

            m_listSkillLv = new List<JByte>();

            m_byTrainingStep = 0;
            m_dictTrainingStatVal = new Dictionary<JByte, JShort>();

            m_listTranscendLv = new List<JByte>();

            m_sCostumeID = (short)-1;
            m_listCostumeID = new List<JShort>();

            m_iBattleScore = 0;
            m_dictAbilityBook = new Dictionary<JByte, JShort>();
        }

        /// <summary>
        /// A negative index or UID returns the UID unchanged; otherwise the index fills bits from
        /// 48 up, e.g. UID 5 with index 2 gives 562949953421317.
        /// </summary>
        public long GetNetCharUID(short sDBIdx) {
            if (sDBIdx < 0 || m_nUnitUID < 0)
                return m_nUnitUID;
            return (m_nUnitUID | ((long)sDBIdx << 48));
        }

        /// <summary>
        /// Appends without clearing, so repeated calls keep earlier entries and duplicates; a null
        /// list throws on the foreach.
        /// </summary>
        public void SetCostumeList(List<short> listCostume) {
            foreach (short sCostumeID in listCostume)
                m_listCostumeID.Add(sCostumeID);
        }

    }	//end class
}	//end namespace 

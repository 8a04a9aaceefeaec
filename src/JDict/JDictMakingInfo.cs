using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// One crafting recipe: the materials it takes, what it makes and with what chance, and how
    /// often it may be made (MakingTimesLimitType).
    /// </summary>
    public class JDictMakingInfo
    {
        public short m_sMakingUID = -1;
        public byte m_byCategory = 0;
        public List<JClass.JRewardInfo> m_listDemand = new List<JClass.JRewardInfo>();
        public JClass.JRewardInfo jResult = new JClass.JRewardInfo();
        public float m_fProb = 1f;
        public byte m_byTimesLimitType = 0;
        public short m_sTimesLimit = 0;
    }
}

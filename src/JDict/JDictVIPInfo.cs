using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// One VIP step: how many times each refresh purchase (ERefreshBuyType) may be bought a day,
    /// and the other benefits of the step.
    /// </summary>
    public class JDictVIPInfo
    {
        public byte m_byVIPStep = 0;
        public int m_nFreeSweep = 0;
        public bool m_bDimPremiumPull = false;
        public bool m_bTenSweep = false;
        public float m_fAbyssRewardRate = 1f;
        public Dictionary<byte, byte> m_dictBuyCnt = new Dictionary<byte, byte>();
        public byte m_byBuyRaidPlayCnt = 0;
        public byte m_byBuyLenusPlayCnt = 0;
        public JDictVIPProductInfo m_jLimitProductInfo = new JDictVIPProductInfo();

        public byte GetBuyCount(ERefreshBuyType type)
        {
            byte cnt;
            m_dictBuyCnt.TryGetValue((byte)type, out cnt);
            return cnt;
        }
    }
}

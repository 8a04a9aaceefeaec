/*
 * Holds two parallel sets of daily-pack charge data, each a flag, an integer value and a byte
 * remaining count, all set to false or zero when constructed.
 */
using UnityEngine;

namespace JClass{
    public class JChargeDailyPackInfo
    {
        public bool m_bChargeValue1;
        public bool m_bChargeValue2;
        
        public int m_nChargeValue1;
        public int m_nChargeValue2;

        public byte m_byRemainCount1;
        public byte m_byRemainCount2;

        public JChargeDailyPackInfo()
        {
            m_bChargeValue1 = false;
            m_bChargeValue2 = false;

            m_nChargeValue1 = 0;
            m_nChargeValue2 = 0;

            m_byRemainCount1 = 0;
            m_byRemainCount2 = 0;
        }
    }
}

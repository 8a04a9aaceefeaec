/*
 * Describes a micro-charge event: its product list, jackpot probability, cost per play, and play
 * and accrual counters from which remaining currency and remaining plays are derived.
 */
using System.Collections.Generic;


namespace JClass
{
    public class JMicroChargeProductInfo
    {
        public byte m_byProductType;
        public short m_sProductID;
        public int m_nProductValue;
        public bool m_bIsJackPot;
        
        public JMicroChargeProductInfo()
        {
            m_byProductType = 0;
            m_sProductID = -1;
            m_nProductValue = 0;
            m_bIsJackPot = false;
        }
    }

    public class JMicroChargeEventInfo
    {
        public int m_nEventUID;
        public int m_nRemainSec;
        public float m_fJackpotProb;
        public int m_nCost;
        public List<JMicroChargeProductInfo> m_listProduct;
        public int m_nTimes;
        public int m_nAccrueCubic;

        public JMicroChargeEventInfo()
        {
            m_nEventUID = -1;
            m_nRemainSec = 0;
            m_fJackpotProb = 0;
            m_nCost = 100;
            m_nTimes = -1;
            m_nAccrueCubic = -1;

            m_listProduct = new List<JMicroChargeProductInfo>();
        }

        /// <summary>
        /// Accrued amount minus cost times plays, e.g. accrued 350, cost 100, times 2 gives 150;
        /// with the constructor defaults (-1, 100, -1) it gives -1 + 100 = 99.
        /// </summary>
        public int m_nRemainCubic { get { return m_nAccrueCubic - (m_nCost * m_nTimes); } }
        /// <summary>
        /// Integer division truncates toward zero, so a remainder of 150 at cost 100 gives 1 play
        /// and 99 gives 0; a cost of 0 throws DivideByZeroException.
        /// </summary>
        public int m_nRemainTimes { get { return m_nRemainCubic / m_nCost; } }
    }
}

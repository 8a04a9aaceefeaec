using System;

namespace JClass
{
    //코스튬 판매 정보
    public class JCostumeSellInfo
    {
        public short m_sCostumeID;
        public DateTime m_dtStartTime;  // 패킷 날린 시간, 패킷결과 성공으로 왔을때 초기화
        public int m_nRemainSec;        // 서버로부터 받은 남은 시간
        public bool m_bIsAlwaysSell;     // 상시 판매
        public byte m_bySellMoneyType;
        public int m_nSellPrice;
        public float m_fDiscountRate;

        float _client_time_expire;      // 클라의 만료시간

        /// <summary>
        /// Defaults make an unconfigured costume count as always on sale, with a -1 price and no
        /// discount (rate 1.0).
        /// </summary>
        public JCostumeSellInfo()
        {
            m_sCostumeID = -1;
            m_dtStartTime = DateTime.Now;
            m_nRemainSec = -1;
            m_bIsAlwaysSell = true;
            m_bySellMoneyType = 53;
            m_nSellPrice = -1;
            m_fDiscountRate = 1.00f;
        }

        /// <summary>
        /// An item is on sale when it is permanent, or while the server-reported remaining seconds
        /// are still positive. A timed item with 0 or -1 seconds left is not on sale.
        /// </summary>
        public bool onSell
        {
            get { return m_bIsAlwaysSell || m_nRemainSec > 0; }
        }

        /// <summary>
        /// Rounds up so a fractional discount never lowers the price by an extra unit. For example,
        /// 999 * 0.85 = 849.15 becomes 850. The product is computed in float. A -1 price with rate
        /// 1.0 gives -1.
        /// </summary>
        public int GetDiscountPrice()
        {
            return (int)Math.Ceiling(m_nSellPrice * m_fDiscountRate);
        }

        /// <summary> 클라이언트가 시간경과체크에 사용하는 만료시간 </summary>
        public float timeExpireOnClient
        {
            get { return _client_time_expire; }
            // Stores the given base time plus the remaining seconds. Setting 100 with 30 seconds
            // left stores 130. Set m_nRemainSec before this, or the expiry uses the old value.
            set { _client_time_expire = value + m_nRemainSec; }
        }
    }
}

/*
 * Holds one period-based charge pack as the client sees it: product ID, whether it was bought,
 * time left after purchase and an image URL, with the pack type kept as a raw byte and read back
 * as an enum.
 */
namespace JClass
{
    public class JChargePeriodPack
    {
        public string m_strProductID;
        public bool m_bIsBuy;               // 구매 여부
        public int m_nRemainTime;           // 구매후 남은 시간
        public byte m_byPackType;
        public string m_strImgURL;

        public JChargePeriodPack()
        {
            m_strProductID = string.Empty;
            m_bIsBuy = false;               // 구매 여부
            m_nRemainTime = -1;             // 구매후 남은 시간
            m_byPackType = 1;
            m_strImgURL = string.Empty;
        }

        /// <summary>
        /// Casts the stored byte straight to JDict.EChargeType with no range check, so a byte
        /// outside the enum's defined values yields an undefined enum value.
        /// </summary>
        public JDict.EChargeType m_ePackType
        {
            get {
                return (JDict.EChargeType)m_byPackType;
            }
        }

        /// <summary>
        /// Builds one debug line from the product ID, a "(BUY)" tag only when bought, the remaining
        /// time passed through Info.TimeToString_HHMMSS, and the image URL.
        /// </summary>
        public string ToString()
        {
            return (m_strProductID + (m_bIsBuy ? "(BUY) " : " ") + "remain: " + Info.TimeToString_HHMMSS(m_nRemainTime) + ", url:" + m_strImgURL);
        }
    }
}

namespace JClass
{
    public class JLimitRandomBoxInfo
    {
        public short m_sConsumeItemID;
        public int m_nRemainSec;        // 리프레시까지 남은 시간 (리프레시 하지 않으면 강제 종료된 시간)
        public short m_sLimitBuyCount;  // 상자뽑기 진행 가능한 횟수(n/5)
        public short m_sCurBuyCount;    // 현재 상자 뽑기 진행 횟수(n/5)
        public byte m_byBuyType;        // 상자 뽑은 유형 (서버:TB_CubicRandomBox Table Index)

        /// <summary>
        /// Counts start at 0 and the item ID at -1 until the server sends box data.
        /// </summary>
        public JLimitRandomBoxInfo()
        {
            m_sConsumeItemID = -1;
            m_nRemainSec = 0;
            m_sLimitBuyCount = 0;
            m_sCurBuyCount = 0;
            m_byBuyType = 0;
        }
    }
}

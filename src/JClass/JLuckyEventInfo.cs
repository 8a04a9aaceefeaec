/*
 * Holds a lucky event's UID, remaining seconds, current step and a list of results, each naming a
 * player and the cubics they got.
 */
using System.Collections.Generic;

namespace JClass
{
    public class JLuckyEventResultInfo
    {
        public string m_strNick;
        public short m_sGetCubic;

        public JLuckyEventResultInfo()
        {
            m_strNick = string.Empty;
            m_sGetCubic = 0;
        }
    }

    public class JLuckyEventInfo
    {
        public int m_nLuckyEventUID;
        public int m_nRemainSec;        // 체크 받자마자 바로 감소처리
        public byte m_byCurStep;        // 이벤트 3~6단계
        public List<JLuckyEventResultInfo> m_listResult;

        public JLuckyEventInfo()
        {
            m_nLuckyEventUID = -1;
            m_nRemainSec = 0;
            m_byCurStep = 0;
            // The result list starts empty and is filled by callers.
            m_listResult = new List<JLuckyEventResultInfo>();
        }
    }
}

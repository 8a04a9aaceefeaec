/*
 * Describes one member's guild tribute request (account, nickname, unit, level and requested
 * items), with a lookup by item index and a count of unfinished items; also holds a plain account
 * ranking row.
 */
using System.Collections.Generic;

namespace JClass
{
    public class JGuildTributeReqInfo
    {
        public int m_nAccountUID;
        public string m_strNick;

        public short m_sUserUnitID;
        public int m_nAccountLv;

        public List<JGuildTributeItem> m_listReqItems;

        public JGuildTributeReqInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;

            m_sUserUnitID = -1;
            m_nAccountLv = 0;

            m_listReqItems = new List<JGuildTributeItem>();
        }

        /// <summary>
        /// Linear scan that returns the first item whose m_byIdx matches, or null if none does;
        /// with duplicate indices the earlier item in the list wins.
        /// </summary>
        public JGuildTributeItem GetReqItem(byte byIdx)
        {
            foreach(var item in m_listReqItems)
            {
                if(item.m_byIdx == byIdx)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// 공헌 신청한 물품중 남은 개수
        /// </summary>
        /// <returns></returns>
        public short GetRemainCount()
        {
            // Counts items whose isComplete is false, e.g. three items with one complete gives 2;
            // an empty list gives 0.
            short remain = 0;

            for (int i = 0; i < m_listReqItems.Count; i++)
            {
                if (!m_listReqItems[i].isComplete)
                    remain++;
            }

            return remain;
        }
    }

    /// <summary>
    /// Has no constructor, so m_strNick starts null rather than empty and all numbers start at 0.
    /// </summary>
    public class JAccountRankingInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public int m_nRank;
        public long m_lValue;               // 차지하는 딜량, 차지하는 힘, 실종 길드전 계정 점수

        public short m_sUnitID;
        public short m_sAccountLevel;
        public byte m_byUnitInfoOpenState;  // 0: close, 1: open
    }
}

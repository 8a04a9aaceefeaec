using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// VIP steps (xls.VIP, one row per step) and the cubic price of each refresh purchase by how
    /// many were bought before (xls.VIPRefreshPrice).
    /// </summary>
    public class DictVIP : Dict
    {
        public Dictionary<byte, JDictVIPInfo> m_dictVIPStepInfo = new Dictionary<byte, JDictVIPInfo>();
        // refresh type -> price of the purchase after n earlier ones, index n
        private Dictionary<byte, List<int>> m_dictRefreshPrice = new Dictionary<byte, List<int>>();
        private int m_nPriceRows = 0;

        protected override int GetNumElement()
        {
            return m_dictVIPStepInfo.Count + m_nPriceRows;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.VIP");
            listFileName.Add("xls.VIPRefreshPrice");

            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            foreach (Dictionary<string, string> row in dicRowData[0])
            {
                JDictVIPInfo info = new JDictVIPInfo();
                GetData(row, "VIPStep", ref info.m_byVIPStep);
                GetData(row, "FreeSweep", ref info.m_nFreeSweep);
                GetData(row, "DimPremiumPull", ref info.m_bDimPremiumPull);
                GetData(row, "TenSweep", ref info.m_bTenSweep);
                GetData(row, "AbyssRewardRate", ref info.m_fAbyssRewardRate);
                // BuyCnt<n>: daily purchases of refresh type n (ERefreshBuyType).
                for (byte type = 1; type < (byte)ERefreshBuyType.eMax; ++type)
                {
                    byte cnt = 0;
                    if (GetData(row, "BuyCnt" + type, ref cnt))
                        info.m_dictBuyCnt[type] = cnt;
                }
                info.m_byBuyRaidPlayCnt = info.GetBuyCount(ERefreshBuyType.eBuyRaidPlayCnt);
                info.m_byBuyLenusPlayCnt = info.GetBuyCount(ERefreshBuyType.eBuyLenusPlayCnt);

                GetData(row, "OriginalCubic", ref info.m_jLimitProductInfo.m_nOriginalCubic);
                for (int i = 1; ; ++i)
                {
                    byte type = 0;
                    if (!GetData(row, "ItemType" + i, ref type))
                        break;
                    short id = -1;
                    int cnt = 0;
                    GetData(row, "ItemID" + i, ref id);
                    GetData(row, "ItemCnt" + i, ref cnt);
                    info.m_jLimitProductInfo.m_listItem.Add(new JClass.JRewardInfo(type, id, cnt));
                }

                m_dictVIPStepInfo.Add(info.m_byVIPStep, info);
                if (YieldTick())
                    yield return null;
            }

            // One row per (Type, Count): the price of a purchase after Count earlier ones. Rows
            // of one type are read in file order and must count up from 0.
            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                byte type = 0;
                int price = 0;
                GetData(row, "Type", ref type);
                GetData(row, "Price", ref price);
                List<int> list;
                if (!m_dictRefreshPrice.TryGetValue(type, out list))
                {
                    list = new List<int>();
                    m_dictRefreshPrice.Add(type, list);
                }
                list.Add(price);
                m_nPriceRows++;
                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        public JDictVIPInfo GetVIPInfo(byte step)
        {
            JDictVIPInfo info;
            m_dictVIPStepInfo.TryGetValue(step, out info);
            return info;
        }

        public byte GetMaxVIPLevel()
        {
            byte max = 0;
            foreach (byte step in m_dictVIPStepInfo.Keys)
                if (step > max)
                    max = step;
            return max;
        }

        /// <summary>
        /// Cubic price of buying type once more after buyCnt purchases today; past the last row
        /// the last price holds.
        /// </summary>
        public int GetVIPRefreshPrice(byte type, byte buyCnt)
        {
            List<int> list;
            if (!m_dictRefreshPrice.TryGetValue(type, out list) || list.Count == 0)
                return 0;
            return list[System.Math.Min(buyCnt, list.Count - 1)];
        }

        /// <summary>
        /// Cubic price of the purchases from index buyCnt to index lastCnt (both included; the
        /// caller passes the last purchase's index, e.g. 0 for the first purchase of the day).
        /// </summary>
        public int GetVIPRefreshTotalPrice(byte type, byte buyCnt, byte lastCnt)
        {
            int total = 0;
            for (int i = buyCnt; i <= lastCnt; ++i)
                total += GetVIPRefreshPrice(type, (byte)i);
            return total;
        }
    }
}

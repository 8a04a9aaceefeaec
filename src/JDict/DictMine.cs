/*
 * Loads two mining tables from row data: a search cost per level, and a cubic reward per whole
 * gathering hour. While loading it records the largest hour seen. GetGatherRewardCubic uses that
 * value to clamp longer requests to the last row.
 */
using System.Collections.Generic;
using JClass;

namespace JDict
{
    public class DictMine : Dict
    {
        /// <summary>
        /// Search cost keyed by the "Lv" column, holding the "Cost" column; filled by LoadData and
        /// read by GetSearchCost.
        /// </summary>
        public Dictionary<byte, int> m_dictSearchCost = new Dictionary<byte, int>();
        public Dictionary<byte, int> m_dictGatherRewardCubic = new Dictionary<byte, int>();
        /// <summary>
        /// Starts at 12 and is only ever raised by rows with a larger "TimeHour", so a table whose
        /// hours all stay below 12 still caps requests at 12.
        /// </summary>
        protected byte m_byMaxGatherTime = 12;

        public DictMine()
        {
        }

        protected override int GetNumElement()
        {
            // Counts the rows of both tables together.
            return m_dictSearchCost.Count + m_dictGatherRewardCubic.Count;
        }

        protected override System.Collections.IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();

            listFileName.Add("xls.MineRobSearchCost");
            listFileName.Add("xls.MineGatherRewardCubic");

            // When the row data can't be gathered the coroutine ends with success left unset.
            if( !GetDictRowData(listFileName, ref dicRowData) )
                yield break;

            foreach( var iter in dicRowData[0] )
            {
                byte byLv = 0;
                int nCost = 0;

                GetData(iter, "Lv", ref byLv);
                GetData(iter, "Cost", ref nCost);

                // Dictionary.Add throws on a level that appears twice.
                m_dictSearchCost.Add(byLv, nCost);

                if( YieldTick() ) yield return null;
            }
            foreach( var iter in dicRowData[1] )
            {
                byte byHour = 0;
                int nRewardCubic = 0;

                GetData(iter, "TimeHour", ref byHour);
                GetData(iter, "RewardCubic", ref nRewardCubic);

                m_dictGatherRewardCubic.Add(byHour, nRewardCubic);

                if( byHour > m_byMaxGatherTime )
                    m_byMaxGatherTime = byHour;

                if( YieldTick() ) yield return null;
            }

            success = true;
        }

        public int GetSearchCost(byte byLv)
        {
            int nCost = 0;
            if( m_dictSearchCost.TryGetValue(byLv, out nCost) )
                return nCost;

            return 0;
        }

        /// <summary>
        /// An hour of 0 or less gives 0. With a maximum of 12, a request for 30 is clamped and
        /// reads the row for hour 12. An hour with no row also gives 0, since there is no
        /// interpolation between rows.
        /// </summary>
        public int GetGatherRewardCubic(int nTime)
        {
            if( nTime <= 0 )
                return 0;

            if( nTime > m_byMaxGatherTime )
                nTime = m_byMaxGatherTime;

            int nRewardCubic = 0;
            // The cast keeps the value, because nTime now lies between 1 and a byte-sized maximum.
            if( !m_dictGatherRewardCubic.TryGetValue((byte)nTime, out nRewardCubic) )
                return 0;

            return nRewardCubic;
        }
    }
}

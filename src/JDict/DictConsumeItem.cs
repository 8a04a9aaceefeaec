/*
 * Loads consumable item rows from one data sheet into a dictionary keyed by item ID and answers
 * queries against it. LoadData is an enumerator that runs once: it fetches the rows through
 * GetDictRowData, builds one JDictConsumeItemInfo per row, pauses whenever Dict.YieldTick asks,
 * and sets success only after every row is stored. The lookup methods read by ID and return null,
 * 0 or false for an unknown ID. GetConsumeItemListByType and GetDimCouponItemID instead scan every
 * entry for a matching type byte.
 */
namespace JDict
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class DictConsumeItem : Dict
    {
        /// <summary>
        /// Filled only by LoadData; Add throws on a duplicate item ID, which ends loading before
        /// success is set.
        /// </summary>
        public Dictionary<short, JDictConsumeItemInfo> m_dictConsumeItemInfo = new Dictionary<short, JDictConsumeItemInfo>();

        public DictConsumeItem()
        {
            this.m_listTextFileName.Add("Text_ConsumeItem_loc_Kor");
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing.
        /// </summary>
        public JDictConsumeItemInfo GetConsumeItem(short sConsumeItemID)
        {
            JDictConsumeItemInfo item;
            if (!this.m_dictConsumeItemInfo.TryGetValue(sConsumeItemID, out item))
            {
                return null;
            }
            return item;
        }

        /// <summary>
        /// Returns 0 for an unknown ID, so a missing item cannot be told apart from one whose grade
        /// is 0.
        /// </summary>
        public byte GetConsumeGrade(short sID)
        {
            JDictConsumeItemInfo jInfo;
            if (!this.m_dictConsumeItemInfo.TryGetValue(sID, out jInfo))
            {
                return 0;
            }
            return jInfo.m_byGrade;
        }

        /// <summary>
        /// Scans every entry and returns a new list, which is empty when nothing matches; its order
        /// follows the dictionary's enumeration.
        /// </summary>
        public List<JDictConsumeItemInfo> GetConsumeItemListByType(EConsumeItemType type)
        {
            List<JDictConsumeItemInfo> list = new List<JDictConsumeItemInfo>();
            foreach (JDictConsumeItemInfo info in this.m_dictConsumeItemInfo.Values)
            {
                if (info.m_byType == (byte)type)
                {
                    list.Add(info);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns 0 for an unknown ID, the same as an item whose value is 0.
        /// </summary>
        public int GetConsumeValue(short sID)
        {
            JDictConsumeItemInfo info;
            if (!this.m_dictConsumeItemInfo.TryGetValue(sID, out info))
            {
                return 0;
            }
            return info.m_nValue;
        }

        /// <summary>
        /// Casts the pull index to a dimension type, maps that type to a consume item type byte,
        /// and returns the first item of that type; an unmapped index returns false and leaves
        /// jInfo as it was.
        /// </summary>
        public bool GetDimCouponItemID(byte byPullIdx, ref JDictConsumeItemInfo jInfo)
        {
            JDictDimensionInfo.Type type = (JDictDimensionInfo.Type)byPullIdx;
            byte num = 0;
            // Both ten-pull variants share a byte: eCashTen and eCashTenFirst give 9, and
            // eCashPremiumTen and eCashPremiumTenFirst give 0x11 (17).
            switch (type)
            {
                case JDictDimensionInfo.Type.eGoldOne:
                    num = 6;
                    break;

                case JDictDimensionInfo.Type.eGoldTen:
                    num = 7;
                    break;

                case JDictDimensionInfo.Type.eCashOne:
                    num = 8;
                    break;

                case JDictDimensionInfo.Type.eCashTen:
                case JDictDimensionInfo.Type.eCashTenFirst:
                    num = 9;
                    break;

                case JDictDimensionInfo.Type.eCashPremiumOne:
                    num = 0x10;
                    break;

                case JDictDimensionInfo.Type.eCashPremiumTen:
                case JDictDimensionInfo.Type.eCashPremiumTenFirst:
                    num = 0x11;
                    break;

                default:
                    return false;
            }
            // If several items share the type, the first one in enumeration order wins; if none
            // has it, the method returns false and jInfo is unchanged.
            foreach (KeyValuePair<short, JDictConsumeItemInfo> pair in this.m_dictConsumeItemInfo)
            {
                if (pair.Value.m_byType == num)
                {
                    jInfo = pair.Value;
                    return true;
                }
            }
            return false;
        }

        public bool GetValueByConsumeItemID(short sConsumeItemID, ref JDictConsumeItemInfo jInfo)
        {
            // TryGetValue writes through jInfo even on a miss, so the caller's variable becomes
            // null when it returns false.
            if (!this.m_dictConsumeItemInfo.TryGetValue(sConsumeItemID, out jInfo))
            {
                return false;
            }
            return true;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.ConsumeItem");
            if (!base.GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }
            foreach (Dictionary<string, string> dictionary in dicRowData[0])
            {
                JDictConsumeItemInfo info = new JDictConsumeItemInfo();
                base.GetData(dictionary, "ConsumeItemID", ref info.m_sConsumeItemID);
                base.GetData(dictionary, "Value", ref info.m_nValue);
                base.GetData(dictionary, "Type", ref info.m_byType);
                base.GetData(dictionary, "Name", ref info.m_strName, true);
                base.GetData(dictionary, "Icon", ref info.m_strIcon, false);
                base.GetData(dictionary, "Desc", ref info.m_strDesc, true);
                // Collapses doubled quote characters in the description, so two quote marks in a
                // row become one.
                info.m_strDesc = info.m_strDesc.Replace("\"\"", "\"");
                base.GetData(dictionary, "Grade", ref info.m_byGrade);
                base.GetData(dictionary, "SellPrice", ref info.m_nSellPrice);
                base.GetData(dictionary, "CubicPrice", ref info.m_nCubicPrice);
                base.GetData(dictionary, "CubicBuyReqLevel", ref info.m_nCubicBuyReqLevel);
                this.m_dictConsumeItemInfo.Add(info.m_sConsumeItemID, info);
                // Hands control back to whoever drives the enumerator, so a large sheet is
                // processed across several resumptions.
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            // Reached only after every row was added; an early yield break or an exception leaves
            // success unset.
            this.success = true;
        }

        protected override int GetNumElement()
        {
            return this.m_dictConsumeItemInfo.Count;
        }
    }
}

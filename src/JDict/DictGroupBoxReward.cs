/*
 * Loads one sheet of group boxes, each with up to ten reward slots read from RewardType and
 * RewardID with suffixes 1 to 10. The slot scan stops at the first slot of type 4 or type 3. That
 * slot marks the box as using world raid material and supplies its donate point from the matching
 * RewardCount column. GetGroupBoxReward returns the reward list stored for one box.
 */
namespace JDict
{
    using System.Collections;
    using System.Collections.Generic;
    using UtilSys;

    public class DictGroupBoxReward : Dict
    {
        public Dictionary<JShort, JDictGroupBoxInfo> m_dictGroupBoxInfo = new Dictionary<JShort, JDictGroupBoxInfo>();

        /// <summary>
        /// Returns null for an unknown box; otherwise returns the stored list itself.
        /// </summary>
        public List<JDictGroupBoxRewardInfo> GetGroupBoxReward(short sGroupBoxID)
        {
            JDictGroupBoxInfo info;
            if (!this.m_dictGroupBoxInfo.TryGetValue((JShort)sGroupBoxID, out info))
            {
                return null;
            }
            return info.m_listGroupBoxRewardInfo;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.GroupBoxReward");
            // If the rows cannot be fetched, the enumerator ends without setting success.
            if (base.GetDictRowData(listFileName, ref dicRowData))
            {
                foreach (Dictionary<string, string> dictionary in dicRowData[0])
                {
                    JDictGroupBoxInfo item2 = new JDictGroupBoxInfo();
                    base.GetData(dictionary, "GroupID", ref item2.m_sGroupBoxID);
                    byte index = 1;
                    while (index <= 10)
                    {
                        JDictGroupBoxRewardInfo item = new JDictGroupBoxRewardInfo();
                        base.GetData(dictionary, "RewardType" + index.ToString(), ref item.m_byRewardType);
                        base.GetData(dictionary, "RewardID" + index.ToString(), ref item.m_sRewardID);
                        bool flag = false;
                        // A type 4 slot, or a type 3 slot, ends the scan; the flag is still false
                        // at this point, since setting it always breaks the loop. For example,
                        // with slot types 1, 1, 4 the list gets two entries, the donate point
                        // comes from RewardCount3, and slots 4 to 10 are never read.
                        if (item.m_byRewardType == 4)
                        {
                            flag = true;
                        }
                        else if ((item.m_byRewardType == 3) && !item2.m_bUseWorldRaidMaterial)
                        {
                            flag = true;
                        }
                        if (flag)
                        {
                            item2.m_bUseWorldRaidMaterial = true;
                            base.GetData(dictionary, "RewardCount" + index.ToString(), ref item2.m_nWorldRaidDonatePoint);
                            break;
                        }
                        // Every slot before the stopping slot is kept whatever its type, so a row
                        // with no type 3 or 4 slot yields all ten entries.
                        item2.m_listGroupBoxRewardInfo.Add(item);
                        index = (byte) (index + 1);
                    }
                    // Add throws on a duplicate group ID, which stops loading before success is
                    // set.
                    this.m_dictGroupBoxInfo.Add(item2.m_sGroupBoxID, item2);
                    if (Dict.YieldTick())
                    {
                        yield return null;
                    }
                }
                this.success = true;
            }
        }

        protected override int GetNumElement()
        {
            return this.m_dictGroupBoxInfo.Count;
        }
    }

    public class JDictGroupBoxRewardInfo
    {
        public byte m_byRewardType;
        public short m_sRewardID;

        public JDictGroupBoxRewardInfo()
        {
            this.m_byRewardType = 0;
            this.m_sRewardID = -1;
        }
    }

    /// <summary>
    /// One box row: its reward slots, whether it uses world raid material, and the donate point
    /// read with it; ID -1 and point 0 until loaded.
    /// </summary>
    public class JDictGroupBoxInfo
    {
        public short m_sGroupBoxID;
        public List<JDictGroupBoxRewardInfo> m_listGroupBoxRewardInfo;
        public bool m_bUseWorldRaidMaterial;
        public int m_nWorldRaidDonatePoint;

        public JDictGroupBoxInfo()
        {
            this.m_sGroupBoxID = -1;
            this.m_listGroupBoxRewardInfo = new List<JDictGroupBoxRewardInfo>();
            this.m_bUseWorldRaidMaterial = false;
            this.m_nWorldRaidDonatePoint = 0;
        }
    }
}

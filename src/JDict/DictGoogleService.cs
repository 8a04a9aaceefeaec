/*
 * Loads two sheets. Achievement rows from the first are kept in a flat list and also grouped by
 * their type byte. The second supplies a single leaderboard ID. GetInfo returns the group for one
 * type.
 */
namespace JDict
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class DictGoogleService : Dict
    {
        /// <summary>
        /// Each list keeps its rows in sheet order; a type appears as a key only if at least one
        /// row had it.
        /// </summary>
        public Dictionary<byte, List<JDictGSInfo>> dicGSInfo = new Dictionary<byte, List<JDictGSInfo>>();
        public List<JDictGSInfo> listGSInfo = new List<JDictGSInfo>();
        public string strLeaderBoardID = string.Empty;

        public List<JDictGSInfo> GetInfo(byte byType)
        {
            List<JDictGSInfo> list;
            // Returns null for a type with no rows.
            this.dicGSInfo.TryGetValue(byType, out list);
            return list;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.GoogleAchieve");
            listFileName.Add("xls.GoogleLeaderBoard");
            if (!base.GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }
            foreach (Dictionary<string, string> dictionary in dicRowData[0])
            {
                JDictGSInfo info = new JDictGSInfo();
                base.GetData(dictionary, "Step", ref info.m_bStep);
                base.GetData(dictionary, "Type", ref info.m_byType);
                base.GetData(dictionary, "Value", ref info.m_nGoalVal);
                base.GetData(dictionary, "AchieveID", ref info.m_strID, false);
                // Creates the group list the first time a type is seen and appends to it after
                // that.
                if (this.dicGSInfo.ContainsKey(info.m_byType))
                {
                    this.dicGSInfo[info.m_byType].Add(info);
                }
                else
                {
                    List<JDictGSInfo> list = new List<JDictGSInfo>();
                    list.Add(info);
                    this.dicGSInfo.Add(info.m_byType, list);
                }
                this.listGSInfo.Add(info);
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            foreach (Dictionary<string, string> dictionary2 in dicRowData[1])
            {
                // Each row overwrites strLeaderBoardID, so only the last row's value remains.
                base.GetData(dictionary2, "LeaderBoardID", ref this.strLeaderBoardID, false);
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            this.success = true;
        }

        protected override int GetNumElement()
        {
            // The extra 1 counts the leaderboard ID as a single element, however many rows its
            // sheet has.
            return (this.listGSInfo.Count + 1);
        }
    }

    public class JDictGSInfo
    {
        public bool m_bStep;
        public byte m_byType;
        public int m_nGoalVal;
        public string m_strID;

        public JDictGSInfo()
        {
            this.m_bStep = false;
            this.m_byType = 0;
            // A goal value of -1 stays unless the Value column supplies one.
            this.m_nGoalVal = -1;
            this.m_strID = string.Empty;
        }
    }
}

/*
 * Loads the crafting and decomposition sheets in one coroutine and answers lookups. Recipes go
 * into a dictionary keyed by MakingUID. Each recipe collects its materials from numbered columns.
 * Decomposition rows are kept in file order in a list. GetRandomBoxID scans that list, preferring
 * a row for the exact item id and falling back to the first row for the item's grade.
 */
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// Crafting recipes (xls.Making) and decomposition boxes (xls.Decompose).
    /// </summary>
    public class DictMaking : Dict
    {
        /// <summary>
        /// Public so callers may read the recipes directly; GetMakingInfo is the null-returning
        /// lookup.
        /// </summary>
        public Dictionary<short, JDictMakingInfo> m_dictMakingInfo = new Dictionary<short, JDictMakingInfo>();
        /// <summary>
        /// A list rather than a dictionary, because one type can have both per-item rows and
        /// per-grade rows. File order decides which grade row wins.
        /// </summary>
        private List<JDictDecomposeInfo> m_listDecompose = new List<JDictDecomposeInfo>();

        protected override int GetNumElement()
        {
            return m_dictMakingInfo.Count + m_listDecompose.Count;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Making");
            listFileName.Add("xls.Decompose");

            // Index 0 of the row lists is the Making sheet and index 1 is the Decompose sheet,
            // following listFileName.
            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            foreach (Dictionary<string, string> row in dicRowData[0])
            {
                JDictMakingInfo info = new JDictMakingInfo();
                GetData(row, "MakingUID", ref info.m_sMakingUID);
                GetData(row, "Category", ref info.m_byCategory);
                // The crafted result is stored as a reward: its type, id and count.
                GetData(row, "ResultType", ref info.jResult.m_byRewardType);
                GetData(row, "ResultID", ref info.jResult.m_sRewardID);
                GetData(row, "ResultCnt", ref info.jResult.m_nRewardValue);
                GetData(row, "Prob", ref info.m_fProb);
                GetData(row, "TimesLimitType", ref info.m_byTimesLimitType);
                GetData(row, "TimesLimit", ref info.m_sTimesLimit);
                // Materials: DemandType1, DemandID1, DemandCnt1, ... up to the first missing type.
                for (int i = 1; ; ++i)
                {
                    byte type = 0;
                    if (!GetData(row, "DemandType" + i, ref type))
                        break;
                    // Each material is stored as a reward entry, with type, id and count taken
                    // from the same numbered column set.
                    JClass.JRewardInfo demand = new JClass.JRewardInfo();
                    demand.m_byRewardType = type;
                    GetData(row, "DemandID" + i, ref demand.m_sRewardID);
                    GetData(row, "DemandCnt" + i, ref demand.m_nRewardValue);
                    info.m_listDemand.Add(demand);
                }

                // A repeated MakingUID makes Dictionary.Add throw, ending the load before success
                // is set.
                m_dictMakingInfo.Add(info.m_sMakingUID, info);
                if (YieldTick())
                    yield return null;
            }

            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                JDictDecomposeInfo info = new JDictDecomposeInfo();
                GetData(row, "Type", ref info.m_byType);
                GetData(row, "ItemID", ref info.m_sItemID);
                GetData(row, "Grade", ref info.m_byGrade);
                GetData(row, "RandomBoxID", ref info.m_sRandomBoxID);
                // Rows are appended in sheet order, which GetRandomBoxID relies on for its grade
                // fallback.
                m_listDecompose.Add(info);
                if (YieldTick())
                    yield return null;
            }

            // success is set only after both sheets are fully read.
            success = true;
        }

        public JDictMakingInfo GetMakingInfo(short sMakingUID)
        {
            JDictMakingInfo info;
            m_dictMakingInfo.TryGetValue(sMakingUID, out info);
            return info;
        }

        /// <summary>
        /// Finds the decomposition of a thing of this reward type: a row for its id first, else
        /// the row for its grade (item id -1).
        /// </summary>
        public bool GetRandomBoxID(byte byType, short sItemID, byte byGrade, ref JDictDecomposeInfo info)
        {
            // With rows (type 1, item 500) and (type 1, item -1, grade 3), item 500 returns the
            // first row and item 700 of grade 3 returns the second. An exact id match later in the
            // list still beats an earlier grade row, because the scan runs to the end.
            JDictDecomposeInfo byGradeInfo = null;
            foreach (JDictDecomposeInfo row in m_listDecompose)
            {
                if (row.m_byType != byType)
                    continue;
                // A query for item id -1 itself matches the first id -1 row of that type here,
                // whatever its grade.
                if (row.m_sItemID == sItemID)
                {
                    info = row;
                    return true;
                }
                // The null check keeps the first matching grade row, so later rows of the same
                // type and grade are ignored.
                if (row.m_sItemID == -1 && row.m_byGrade == byGrade && byGradeInfo == null)
                    byGradeInfo = row;
            }
            // On failure, info is left exactly as the caller passed it.
            if (byGradeInfo == null)
                return false;
            info = byGradeInfo;
            return true;
        }
    }
}

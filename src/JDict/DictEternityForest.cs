/*
 * Loads one sheet of grade rows into a dictionary keyed by grade. Each row also gets three reward
 * entries, read from the columns RewardType, RewardID and RewardValue with suffixes 1 to 3. The
 * queries return a grade's info, look up a reward value by money type within a grade, or report
 * how many grades were loaded.
 */
namespace JDict
{
    using System.Collections;
    using System.Collections.Generic;
    using UtilSys;

    public class DictEternityForest : Dict
    {
        public Dictionary<byte, JDictEternityForestInfo> m_dictEternityForest = new Dictionary<byte, JDictEternityForestInfo>();

        /// <summary>
        /// Returns null for a grade that is not loaded.
        /// </summary>
        public JDictEternityForestInfo GetEternityForestInfo(byte byGrade)
        {
            JDictEternityForestInfo info;
            this.m_dictEternityForest.TryGetValue(byGrade, out info);
            return info;
        }

        /// <summary>
        /// The grade must be loaded, because the indexer throws KeyNotFoundException otherwise. The
        /// method returns the value of the first reward whose type equals byMoneyType, or 0 when
        /// none does.
        /// </summary>
        public int GetEternityForestReward(byte byMoneyType, byte byGrade)
        {
            foreach (JClass.JRewardInfo info in this.m_dictEternityForest[byGrade].m_listRewardInfo)
            {
                if (info.m_byRewardType == byMoneyType)
                {
                    return info.m_nRewardValue;
                }
            }
            return 0;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.EternityForest");
            if (!base.GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }
            foreach (Dictionary<string, string> dictionary in dicRowData[0])
            {
                JDictEternityForestInfo info = new JDictEternityForestInfo();
                base.GetData(dictionary, "Grade", ref info.m_byGrade);
                base.GetData(dictionary, "Name", ref info.m_strName, false);
                base.GetData(dictionary, "ReviseLv", ref info.m_sReviseLv);
                base.GetData(dictionary, "UnitCnt", ref info.m_byUnitCnt);
                base.GetData(dictionary, "BuffID", ref info.m_sBuffID);
                base.GetData(dictionary, "AttackRatio", ref info.m_fAtkRatio);
                base.GetData(dictionary, "HPRatio", ref info.m_fMaxHPRatio);
                base.GetData(dictionary, "CooltimeRatio", ref info.m_fCooltimeRatio);
                base.GetData(dictionary, "AppearCooltime", ref info.m_fAppearCooltime);
                // Always adds three reward entries per grade, one for each suffix from 1 to 3.
                byte idx = 1;
                while (idx <= 3)
                {
                    JClass.JRewardInfo item = new JClass.JRewardInfo();
                    base.GetData(dictionary, "RewardType" + idx.ToString(), ref item.m_byRewardType);
                    base.GetData(dictionary, "RewardID" + idx.ToString(), ref item.m_sRewardID);
                    base.GetData(dictionary, "RewardValue" + idx.ToString(), ref item.m_nRewardValue);
                    info.m_listRewardInfo.Add(item);
                    idx = (byte) (idx + 1);
                }
                // Add throws on a duplicate grade, which stops loading before success is set.
                this.m_dictEternityForest.Add(info.m_byGrade, info);
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            this.success = true;
        }

        protected override int GetNumElement()
        {
            return this.m_dictEternityForest.Count;
        }

        /// <summary>
        /// Returns the number of loaded grades, not the largest grade value: grades 1 to 5 give 5,
        /// but grades 1, 2 and 4 give 3.
        /// </summary>
        public byte GetEternityForestMaxGrade()
        {
            return (byte) this.m_dictEternityForest.Count;
        }
    }

    public class JDictEternityForestInfo
    {
        public byte m_byGrade;
        public string m_strName;
        public short m_sReviseLv;
        public byte m_byUnitCnt;
        public JShort m_sBuffID;
        public float m_fAtkRatio;
        public float m_fMaxHPRatio;
        public float m_fCooltimeRatio;
        public float m_fAppearCooltime;
        public List<JClass.JRewardInfo> m_listRewardInfo;

        /// <summary>
        /// The buff ID starts at -1, and the reward list starts empty until LoadData fills it.
        /// </summary>
        public JDictEternityForestInfo()
        {
            this.m_byGrade = 0;
            this.m_strName = string.Empty;
            this.m_sReviseLv = 0;
            this.m_byUnitCnt = 0;
            this.m_sBuffID = (JShort)(short)(-1);
            this.m_fAtkRatio = 0f;
            this.m_fMaxHPRatio = 0f;
            this.m_fCooltimeRatio = 0f;
            this.m_fAppearCooltime = 0f;
            this.m_listRewardInfo = new List<JClass.JRewardInfo>();
        }
    }
}
